/*
 * Orientations: Horizontal is 0 and Vertical is 1.
 */
namespace Gtk {

	public enum Orientation {
		Horizontal,
		Vertical,
	}
}
