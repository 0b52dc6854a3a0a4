/*
 * Paragraph alignment values in GtkHTML: Left, Right or Center.
 */
namespace Gtk {

	public enum HTMLParagraphAlignment {
		Left,
		Right,
		Center,
	}
}
