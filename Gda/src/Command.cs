/*
 * Wraps a native command built from SQL text. The string constructor creates the native object and
 * registers this wrapper through Raw, and GType exposes the native type.
 */
namespace Gda {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A command: its SQL text, one or more statements.
	/// </summary>
	public class Command : GLib.Object {

		public Command (IntPtr raw) : base (raw) {}

		[DllImport("gda-2")]
		static extern IntPtr gda_command_new (string text);

		public Command (string text)
		{
			Raw = gda_command_new (text);
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_command_get_type ();

		/// <summary>
		/// Being declared on this class, this property lets the wrapper table map the native
		/// command type back to Command.
		/// </summary>
		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gda_command_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
