namespace Gtk {
	using System.Runtime.InteropServices;

	/// <summary>
	/// A GtkHTML stream, handed by reference to its callbacks; its fields stay native.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct HTMLStream {
	}
}
