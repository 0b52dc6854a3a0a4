namespace Gnome {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native GnomeCanvasGroup, an item holding other items.
	/// </summary>
	public class CanvasGroup : Gnome.CanvasItem {

		public CanvasGroup (IntPtr raw) : base (raw) {}

		[DllImport("gnomecanvas-2")]
		static extern IntPtr gnome_canvas_group_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gnome_canvas_group_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
