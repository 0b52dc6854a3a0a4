namespace Gnome {
	using System;

	/// <summary>
	/// A native print context, handed to print callbacks.
	/// </summary>
	public class PrintContext : GLib.Object {
		public PrintContext (IntPtr raw) : base (raw) {}
	}
}
