/*
 * Wraps a native error. It is created from a description or wrapped from an existing handle, and
 * its text is read back through Description as a managed copy.
 */
namespace Gda {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// An error a connection reports, with its description.
	/// </summary>
	public class Error : GLib.Object {

		public Error (IntPtr raw) : base (raw) {}

		[DllImport("gda-2")]
		static extern IntPtr gda_error_new (string description);

		public Error (string description)
		{
			Raw = gda_error_new (description);
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_error_get_description (IntPtr raw);

		/// <summary>
		/// Each read calls native code on Handle. Handle becomes zero once the wrapper is disposed
		/// or the native object is finalized.
		/// </summary>
		public string Description {
			get {
				IntPtr raw_ret = gda_error_get_description (Handle);
				string ret = Marshal.PtrToStringAnsi (raw_ret);
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_error_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gda_error_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
