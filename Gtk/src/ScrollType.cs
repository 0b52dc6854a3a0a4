/*
 * Scroll kinds, numbered 0 (None) to 15 (End) in declaration order.
 */
namespace Gtk {

	public enum ScrollType {
		None,
		Jump,
		StepBackward,
		StepForward,
		PageBackward,
		PageForward,
		StepUp,
		StepDown,
		PageUp,
		PageDown,
		StepLeft,
		StepRight,
		PageLeft,
		PageRight,
		Start,
		End,
	}
}
