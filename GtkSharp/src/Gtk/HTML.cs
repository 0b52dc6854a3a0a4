namespace Gtk {
	using System;

	/// <summary>
	/// The GtkHTML widget: it only wraps a native object, since GtkHTML is not in Debian.
	/// </summary>
	public class HTML : GLib.Object {
		public HTML (IntPtr raw) : base (raw) {}
	}
}
