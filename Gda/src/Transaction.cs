namespace Gda {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A named transaction, begun, committed or rolled back through a connection.
	/// </summary>
	public class Transaction : GLib.Object {

		public Transaction (IntPtr raw) : base (raw) {}

		[DllImport("gda-2")]
		static extern IntPtr gda_transaction_new (string name);

		public Transaction (string name)
		{
			Raw = gda_transaction_new (name);
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_transaction_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gda_transaction_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
