/*
 * Delivers a GLib signal that carries one unsigned integer to a managed handler. Construction
 * connects the static callback shared by the class and records the handler ID. On emission, the
 * callback uses the returned key to find the wrapper. It boxes the value into a SignalArgs of the
 * wrapper's type and invokes the handler with the wrapper's object as sender. Dispose unregisters
 * the key and disconnects.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	internal delegate void voidObjectuintDelegate (nint arg0, uint arg1, int key);

	internal class voidObjectuintSignal : SignalCallback {

		static voidObjectuintDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectuintDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectuintSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			if (_Delegate == null)
				_Delegate = new voidObjectuintDelegate(voidObjectuintCallback);
			_raw = raw;
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectuintCallback(nint arg0, uint arg1, int key)
		{
			if (!_Instances.Contains(key)) {
				throw new Exception ("Unexpected signal key " + key);
			}
			voidObjectuintSignal vos = (voidObjectuintSignal) _Instances [key];
			SignalArgs args = (SignalArgs) System.Activator.CreateInstance(vos._argstype);
			args.Args = new object[1];
			// The value is boxed as uint, so a handler reading Args[0] must unbox it as uint.
			// Unboxing it as int throws InvalidCastException.
			args.Args[0] = arg1;
			vos._handler.DynamicInvoke(new object[]{vos._obj, args});
		}

		protected override void Dispose (bool disposing)
		{
			// The key is removed first, so the callback no longer maps this key to a wrapper while
			// the rest of Dispose runs.
			_Instances.Remove (_key);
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
