/*
 * Wraps a native server provider. The parameterless constructor creates one and registers this
 * wrapper through Raw, and the IntPtr constructor lets GetObject wrap an existing handle.
 */
namespace Gda {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The provider that does a connection's work: SQLite here.
	/// </summary>
	public class ServerProvider : GLib.Object {

		public ServerProvider (IntPtr raw) : base (raw) {}

		[DllImport("gda-2")]
		static extern IntPtr gda_server_provider_new ();

		public ServerProvider ()
		{
			Raw = gda_server_provider_new ();
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_server_provider_get_type ();

		/// <summary>
		/// Because it is declared on this class, the wrapper table maps this native type to
		/// ServerProvider.
		/// </summary>
		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gda_server_provider_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
