/*
 * Wraps a native client object. One constructor wraps an existing handle, the other creates a
 * fresh native client, and GType reports the client's native type.
 */
namespace Gda {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The client a connection belongs to.
	/// </summary>
	public class Client : GLib.Object {

		/// <summary>
		/// GetObject finds this constructor by reflection when it wraps a handle whose native type
		/// maps to Client.
		/// </summary>
		public Client (IntPtr raw) : base (raw) {}

		[DllImport("gda-2")]
		static extern IntPtr gda_client_new ();

		public Client ()
		{
			Raw = gda_client_new ();
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_client_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gda_client_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
