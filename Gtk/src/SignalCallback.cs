namespace GtkSharp {
	using System;
	using System.Collections;

	/// <summary>
	/// Base of the signal classes: each instance is one native connection, registered under its
	/// key so that the static native callback can find it again.
	/// </summary>
	public abstract class SignalCallback : IDisposable {

		protected static Hashtable _Instances = Hashtable.Synchronized (new Hashtable ());
		static int _NextKey;

		protected int _key;
		protected GLib.Object _obj;
		protected Delegate _handler;
		protected Type _argstype;

		protected SignalCallback (GLib.Object obj, Delegate eh, Type argstype)
		{
			_key = System.Threading.Interlocked.Increment (ref _NextKey);
			_obj = obj;
			_handler = eh;
			_argstype = argstype;
			_Instances [_key] = this;
		}

		public void AddDelegate (Delegate d)
		{
			_handler = Delegate.Combine (_handler, d);
		}

		public void RemoveDelegate (Delegate d)
		{
			_handler = Delegate.Remove (_handler, d);
		}

		public void Dispose ()
		{
			Dispose (true);
			GC.SuppressFinalize (this);
		}

		protected virtual void Dispose (bool disposing)
		{
			_obj = null;
			_handler = null;
			_argstype = null;
		}
	}
}
