/*
 * Callback given an HTML widget, a print context and an x, y, width and height rectangle.
 */
namespace Gtk {

	public delegate void HTMLPrintCallback (Gtk.HTML html, Gnome.PrintContext print_context, double x, double y, double width, double height);
}
