/*
 * Checks that GetObject returns the live wrapper for a handle and null for zero. After Dispose it
 * wraps the same handle in a new plain GLib.Object.
 */
using System;
using Xunit;

public class RuntimeTests {

	class Plain : GLib.Object {
		public Plain () : base (GLib.Object.GType) {}
	}

	[Fact]
	public void GetObjectFindsTheLiveWrapperElseWrapsByGType ()
	{
		Plain plain = new Plain ();
		IntPtr handle = plain.Handle;
		Assert.Same (plain, GLib.Object.GetObject (handle));
		Assert.Null (GLib.Object.GetObject (IntPtr.Zero));

		// Disposing drops the wrapper the lookup found, so the next lookup builds a new one.
		plain.Dispose ();
		GLib.Object again = GLib.Object.GetObject (handle);
		Assert.NotSame (plain, again);
		Assert.Equal (typeof (GLib.Object), again.GetType ());
		Assert.Equal (handle, again.Handle);
	}
}
