/*
 * Connects a GLib signal whose only argument is the emitting instance to a managed EventHandler.
 * The constructor registers the shared static callback with this wrapper's key as user data. The
 * callback finds the wrapper by that key and calls the handler directly. Dispose unregisters the
 * key and disconnects the handler.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	internal delegate void voidObjectDelegate (nint arg0, int key);

	internal class voidObjectSignal : SignalCallback {

		static voidObjectDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			if (_Delegate == null)
				_Delegate = new voidObjectDelegate(voidObjectCallback);
			_raw = raw;
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectCallback(nint arg0, int key)
		{
			if (!_Instances.Contains(key)) {
				// A key missing from _Instances means no wrapper is registered to receive the
				// call, so the callback throws.
				throw new Exception ("Unexpected signal key " + key);
			}
			voidObjectSignal vos = (voidObjectSignal) _Instances [key];
			// The stored handler must be an EventHandler, or this cast throws
			// InvalidCastException. No SignalArgs is built here, and each emission gets a new
			// EventArgs.
			EventHandler handler = (EventHandler) vos._handler;
			handler(vos._obj, new EventArgs());
		}

		protected override void Dispose (bool disposing)
		{
			_Instances.Remove (_key);
			// Once _Instances is empty the shared delegate reference is dropped. The next
			// constructor call recreates it.
			if (_Instances.Count == 0) {
				_Delegate = null;
			}

			if (g_signal_handler_is_connected (_raw, _HandlerID)) {
				g_signal_handler_disconnect (_raw, _HandlerID);
			}
			base.Dispose (disposing);
		}
	}
}
