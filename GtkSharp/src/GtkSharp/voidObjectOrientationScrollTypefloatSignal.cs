/*
 * Forwards a GLib signal that carries an orientation, a scroll type and a float to a managed
 * handler. Each wrapper connects the class-wide static callback and tags the connection with its
 * own key. On emission, the callback resolves that key to the wrapper, converts the raw values
 * into typed arguments and calls the handler with the wrapper's object as sender. Dispose must run
 * to unregister the key and disconnect from GLib.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	internal delegate void voidObjectOrientationScrollTypefloatDelegate (nint arg0, int arg1, int arg2, float arg3, int key);

	internal class voidObjectOrientationScrollTypefloatSignal : SignalCallback {

		static voidObjectOrientationScrollTypefloatDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectOrientationScrollTypefloatDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectOrientationScrollTypefloatSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			// The delegate is created lazily the first time the class is constructed. Later
			// wrappers reuse it until Dispose clears it.
			if (_Delegate == null)
				_Delegate = new voidObjectOrientationScrollTypefloatDelegate(voidObjectOrientationScrollTypefloatCallback);
			_raw = raw;
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectOrientationScrollTypefloatCallback(nint arg0, int arg1, int arg2, float arg3, int key)
		{
			if (!_Instances.Contains(key)) {
				throw new Exception ("Unexpected signal key " + key);
			}
			voidObjectOrientationScrollTypefloatSignal vos = (voidObjectOrientationScrollTypefloatSignal) _Instances [key];
			// _argstype must derive from SignalArgs and have a public parameterless constructor.
			// Otherwise Activator.CreateInstance or the cast throws.
			SignalArgs args = (SignalArgs) System.Activator.CreateInstance(vos._argstype);
			args.Args = new object[3];
			// The native ints are cast to the Gtk enum types so handlers see typed values. The
			// float is stored boxed in the last slot.
			args.Args[0] = (Gtk.Orientation) arg1;
			args.Args[1] = (Gtk.ScrollType) arg2;
			args.Args[2] = arg3;
			vos._handler.DynamicInvoke(new object[]{vos._obj, args});
		}

		protected override void Dispose (bool disposing)
		{
			_Instances.Remove (_key);
			if (_Instances.Count == 0) {
				_Delegate = null;
			}

			// Checking the connection first means a handler that GLib no longer has is not
			// disconnected a second time.
			if (g_signal_handler_is_connected (_raw, _HandlerID)) {
				g_signal_handler_disconnect (_raw, _HandlerID);
			}
			base.Dispose (disposing);
		}
	}
}
