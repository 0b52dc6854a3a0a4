/*
 * Cursor skip sizes for a move: one unit, a word, a page or all.
 */
namespace Gtk {

	public enum HTMLCursorSkipType {
		One,
		Word,
		Page,
		All,
	}
}
