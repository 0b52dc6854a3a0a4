/*
 * Interaction levels, numbered 0 (None), 1 (Errors) and 2 (Any).
 */
namespace Gnome {

	public enum InteractStyle {
		None,
		Errors,
		Any,
	}
}
