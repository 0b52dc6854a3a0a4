/*
 * Save scopes, numbered 0 (Global), 1 (Local) and 2 (Both).
 */
namespace Gnome {

	public enum SaveStyle {
		Global,
		Local,
		Both,
	}
}
