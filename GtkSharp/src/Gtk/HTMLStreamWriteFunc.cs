/*
 * Callback handing an HTMLStream a string buffer together with an int size.
 */
namespace Gtk {

	public delegate void HTMLStreamWriteFunc (Gtk.HTMLStream stream, string buffer, int size);
}
