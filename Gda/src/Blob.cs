namespace Gda {
	using System.Runtime.InteropServices;

	/// <summary>
	/// A binary large object, handed to the connection that creates it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Blob {
	}
}
