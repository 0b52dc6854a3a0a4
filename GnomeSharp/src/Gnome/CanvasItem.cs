namespace Gnome {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native GnomeCanvasItem.
	/// </summary>
	public class CanvasItem : GLib.Object {

		protected CanvasItem (GLib.GType gtype) : base (gtype) {}
		public CanvasItem (IntPtr raw) : base (raw) {}
		protected CanvasItem () {}

		[DllImport("gnomecanvas-2")]
		static extern IntPtr gnome_canvas_item_new (IntPtr parent, IntPtr type, IntPtr first_arg_name);

		/// <summary>
		/// Creates a native item of type in group; a managed subclass gets an item of its own
		/// GType, a child of type.
		/// </summary>
		public CanvasItem (Gnome.CanvasGroup group, GLib.GType type)
		{
			Raw = gnome_canvas_item_new (group.Handle, LookupGType (type).Val, IntPtr.Zero);
		}

		[DllImport("gnomecanvas-2")]
		static extern IntPtr gnome_canvas_item_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gnome_canvas_item_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
