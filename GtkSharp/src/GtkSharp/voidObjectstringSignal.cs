/*
 * Delivers a GLib signal that carries one string to a managed handler. The constructor connects
 * the class's shared static callback, passing the wrapper's key so GLib returns it on every
 * emission. The callback maps the key back to the wrapper through _Instances. It then builds the
 * wrapper's SignalArgs type, stores the string and invokes the handler with the wrapper's object
 * as sender. Dispose removes the key and disconnects.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	internal delegate void voidObjectstringDelegate (nint arg0, string arg1, int key);

	internal class voidObjectstringSignal : SignalCallback {

		static voidObjectstringDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectstringDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectstringSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			// The delegate is created only when none exists, so every wrapper of this class
			// connects the same callback.
			if (_Delegate == null)
				_Delegate = new voidObjectstringDelegate(voidObjectstringCallback);
			_raw = raw;
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectstringCallback(nint arg0, string arg1, int key)
		{
			if (!_Instances.Contains(key)) {
				throw new Exception ("Unexpected signal key " + key);
			}
			voidObjectstringSignal vos = (voidObjectstringSignal) _Instances [key];
			SignalArgs args = (SignalArgs) System.Activator.CreateInstance(vos._argstype);
			// There is one slot because the signal carries a single string after the instance. A
			// null native string arrives here as null.
			args.Args = new object[1];
			args.Args[0] = arg1;
			vos._handler.DynamicInvoke(new object[]{vos._obj, args});
		}

		protected override void Dispose (bool disposing)
		{
			_Instances.Remove (_key);
			if (_Instances.Count == 0) {
				_Delegate = null;
			}

			if (g_signal_handler_is_connected (_raw, _HandlerID)) {
				// Disconnect uses the same instance pointer and handler ID that were recorded at
				// connect time.
				g_signal_handler_disconnect (_raw, _HandlerID);
			}
			base.Dispose (disposing);
		}
	}
}
