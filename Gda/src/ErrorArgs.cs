namespace Gda {

	/// <summary>
	/// The errors a connection reports, a list of Gda.Error.
	/// </summary>
	public class ErrorArgs : GtkSharp.SignalArgs {
		public GLib.List ErrorList {
			get {
				return (GLib.List) Args [0];
			}
		}
	}
}
