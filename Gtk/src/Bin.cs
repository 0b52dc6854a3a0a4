namespace Gtk {
	using System;

	/// <summary>
	/// A native GtkBin: a widget holding one child.
	/// </summary>
	public class Bin : GLib.Object {
		protected Bin (GLib.GType gtype) : base (gtype) {}
		public Bin (IntPtr raw) : base (raw) {}
		protected Bin () : base () {}
	}
}
