namespace Gtk {

	/// <summary>
	/// GTK's editable-text interface; Gtk.Entry is the class GetObject wraps for it.
	/// </summary>
	public interface Editable {
	}
}
