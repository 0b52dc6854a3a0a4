namespace Gtk {

	/// <summary>
	/// The first of GtkHTML's editing commands.
	/// </summary>
	public enum HTMLCommandType {
		Undo,
		Redo,
		Copy,
		CopyAndDisableSelection,
		Cut,
		Paste,
	}
}
