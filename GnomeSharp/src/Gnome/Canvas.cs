/*
 * Wraps a native GnomeCanvas and exposes its root group, which is the parent that new canvas items
 * are created in.
 */
namespace Gnome {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native GnomeCanvas widget; its root group takes the items.
	/// </summary>
	public class Canvas : GLib.Object {

		public Canvas (IntPtr raw) : base (raw) {}

		[DllImport("gnomecanvas-2")]
		static extern IntPtr gnome_canvas_new ();

		public Canvas ()
		{
			Raw = gnome_canvas_new ();
		}

		[DllImport("gnomecanvas-2")]
		static extern IntPtr gnome_canvas_root (IntPtr raw);

		public Gnome.CanvasGroup Root {
			get {
				IntPtr raw_ret = gnome_canvas_root (Handle);
				// GetObject reuses the group's live wrapper if one exists, or else builds one of
				// the class mapped to the group's native type. The cast requires that class to be
				// CanvasGroup or a subclass. The wrapper is not owned, so disposing it releases no
				// reference.
				Gnome.CanvasGroup ret = (Gnome.CanvasGroup) GLib.Object.GetObject (raw_ret);
				return ret;
			}
		}

		[DllImport("gnomecanvas-2")]
		static extern IntPtr gnome_canvas_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gnome_canvas_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
