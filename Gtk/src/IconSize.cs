/*
 * Icon sizes, numbered 0 (Invalid) to 6 (Dialog) in declaration order.
 */
namespace Gtk {

	public enum IconSize {
		Invalid,
		Menu,
		SmallToolbar,
		LargeToolbar,
		Button,
		Dnd,
		Dialog,
	}
}
