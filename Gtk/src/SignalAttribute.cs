namespace GLib {
	using System;

	/// <summary>
	/// Names the native signal behind an event.
	/// </summary>
	[AttributeUsage (AttributeTargets.Event)]
	public sealed class SignalAttribute : Attribute {

		string cname;

		public SignalAttribute (string cname)
		{
			this.cname = cname;
		}

		public string CName {
			get {
				return cname;
			}
		}
	}
}
