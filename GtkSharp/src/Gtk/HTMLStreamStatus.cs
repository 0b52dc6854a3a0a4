/*
 * Two stream outcomes, Ok or Error, handed to HTMLStreamCloseFunc callbacks.
 */
namespace Gtk {

	public enum HTMLStreamStatus {
		Ok,
		Error,
	}
}
