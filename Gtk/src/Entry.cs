/*
 * Wraps a native GtkEntry. Its declared GType makes GetObject build an Entry for handles of that
 * native type, or of a subtype that has no wrapper class of its own.
 */
namespace Gtk {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native GtkEntry, an Editable.
	/// </summary>
	public class Entry : GLib.Object, Editable {
		public Entry (IntPtr raw) : base (raw) {}

		[DllImport("gtk-x11-2.0")]
		static extern IntPtr gtk_entry_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gtk_entry_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
