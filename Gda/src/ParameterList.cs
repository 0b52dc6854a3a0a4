/*
 * Wraps a native parameter list. The parameterless constructor creates an empty native list and
 * registers this wrapper, and the IntPtr one wraps an existing handle.
 */
namespace Gda {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The parameters handed to a command with it.
	/// </summary>
	public class ParameterList : GLib.Object {

		public ParameterList (IntPtr raw) : base (raw) {}

		[DllImport("gda-2")]
		static extern IntPtr gda_parameter_list_new ();

		public ParameterList ()
		{
			Raw = gda_parameter_list_new ();
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_parameter_list_get_type ();

		/// <summary>
		/// Because it is declared here, the wrapper table maps the native type back to
		/// ParameterList.
		/// </summary>
		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gda_parameter_list_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
