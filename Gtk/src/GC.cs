namespace Gdk {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Wraps a native GdkGC. Because GType is declared here, the wrapper table maps that native
	/// type to this class.
	/// </summary>
	public class GC : GLib.Object {
		public GC (IntPtr raw) : base (raw) {}

		[DllImport("gdk-x11-2.0")]
		static extern IntPtr gdk_gc_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gdk_gc_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
