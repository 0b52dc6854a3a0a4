namespace GLibSharp {
	using System;
	using System.Runtime.InteropServices;

	public class Marshaller {

		[DllImport("libglib-2.0-0.dll")]
		static extern IntPtr g_strdup ([MarshalAs (UnmanagedType.LPUTF8Str)] string str);

		/// <summary>
		/// Copies str into memory from g_malloc, which the native side owns; null gives a zero
		/// pointer.
		/// </summary>
		public static IntPtr StringToPtrGStrdup (string str)
		{
			return str == null ? IntPtr.Zero : g_strdup (str);
		}
	}
}
