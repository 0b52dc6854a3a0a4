namespace Gnome {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// GnomeCanvasBuf's layout: the RGB buffer, the rectangle it covers (x0, y0, x1, y1), its
	/// rowstride, the background colour and the is_bg and is_buf bits.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct CanvasBuf {
		public IntPtr Buf;
		public int X0;
		public int Y0;
		public int X1;
		public int Y1;
		public int BufRowstride;
		public uint BgColor;
		uint flags;

		public bool IsBg {
			get {
				return (flags & 1) != 0;
			}
		}

		public bool IsBuf {
			get {
				return (flags & 2) != 0;
			}
		}
	}
}
