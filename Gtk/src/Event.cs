namespace Gdk {
	using System;

	/// <summary>
	/// A native GdkEvent, valid while the signal that carries it is emitted.
	/// </summary>
	public class Event {

		IntPtr raw;

		public Event (IntPtr raw)
		{
			this.raw = raw;
		}

		public IntPtr Handle {
			get {
				return raw;
			}
		}
	}
}
