/*
 * Focus-move directions, numbered 0 (TabForward) to 5 (Right).
 */
namespace Gtk {

	public enum DirectionType {
		TabForward,
		TabBackward,
		Up,
		Down,
		Left,
		Right,
	}
}
