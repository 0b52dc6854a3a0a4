/*
 * Callback that takes an HTMLStream and its HTMLStreamStatus, Ok or Error.
 */
namespace Gtk {

	public delegate void HTMLStreamCloseFunc (Gtk.HTMLStream stream, Gtk.HTMLStreamStatus status);
}
