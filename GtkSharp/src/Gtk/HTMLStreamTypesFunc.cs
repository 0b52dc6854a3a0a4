/*
 * Callback that takes an HTMLStream by value and returns a string.
 */
namespace Gtk {

	public delegate string HTMLStreamTypesFunc (Gtk.HTMLStream stream);
}
