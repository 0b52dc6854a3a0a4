namespace GtkSharp {
	using System;

	/// <summary>
	/// A signal's arguments, in native order, and the value its handler returns.
	/// </summary>
	public class SignalArgs : EventArgs {

		object _ret;
		object[] _args;

		public object RetVal {
			get {
				return _ret;
			}
			set {
				_ret = value;
			}
		}

		public object[] Args {
			get {
				return _args;
			}
			set {
				_args = value;
			}
		}
	}
}
