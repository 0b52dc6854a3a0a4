namespace Gdk {
	using System.Runtime.InteropServices;

	/// <summary>
	/// GdkColor's layout: the pixel value, then 16-bit red, green and blue.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Color {
		public uint Pixel;
		public ushort Red;
		public ushort Green;
		public ushort Blue;
	}
}
