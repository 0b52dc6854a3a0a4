/*
 * Passes a GLib signal that carries a string and an int to a managed handler. Every wrapper
 * connects the same static callback with its own key as user data. On emission, the callback
 * resolves the key through _Instances, fills a SignalArgs of the wrapper's type and invokes the
 * handler dynamically with the wrapper's object as sender. Dispose removes the key, clears the
 * shared delegate once no instances remain, and disconnects.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	internal delegate void voidObjectstringintDelegate (nint arg0, string arg1, int arg2, int key);

	internal class voidObjectstringintSignal : SignalCallback {

		static voidObjectstringintDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectstringintDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectstringintSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			if (_Delegate == null)
				_Delegate = new voidObjectstringintDelegate(voidObjectstringintCallback);
			_raw = raw;
			// The returned handler ID is kept so Dispose can check and disconnect this exact
			// connection.
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectstringintCallback(nint arg0, string arg1, int arg2, int key)
		{
			if (!_Instances.Contains(key)) {
				throw new Exception ("Unexpected signal key " + key);
			}
			voidObjectstringintSignal vos = (voidObjectstringintSignal) _Instances [key];
			SignalArgs args = (SignalArgs) System.Activator.CreateInstance(vos._argstype);
			// The values keep the signal's order. For example, arguments ("x", 3) give Args =
			// {"x", 3}, with the int boxed.
			args.Args = new object[2];
			args.Args[0] = arg1;
			args.Args[1] = arg2;
			vos._handler.DynamicInvoke(new object[]{vos._obj, args});
		}

		protected override void Dispose (bool disposing)
		{
			_Instances.Remove (_key);
			// The shared delegate is cleared only when the collection is empty. Until then other
			// wrappers still depend on it.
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
