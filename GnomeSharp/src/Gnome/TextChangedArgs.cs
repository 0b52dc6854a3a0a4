namespace Gnome {

	/// <summary>
	/// Set RetVal to true to refuse the new text.
	/// </summary>
	public class TextChangedArgs : GtkSharp.SignalArgs {
	}
}
