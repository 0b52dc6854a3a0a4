/*
 * GtkHTML paragraph styles: Normal, H1 to H6, Address, Pre and four Item kinds.
 */
namespace Gtk {

	public enum HTMLParagraphStyle {
		Normal,
		H1,
		H2,
		H3,
		H4,
		H5,
		H6,
		Address,
		Pre,
		Itemdotted,
		Itemroman,
		Itemdigit,
		Itemalpha,
	}
}
