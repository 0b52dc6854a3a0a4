/*
 * Routes a GLib signal that carries the emitting instance and one object pointer to a managed
 * handler. The constructor connects a static callback shared by the whole class and stores the
 * handler ID that GLib returns. When the signal fires, GLib passes the wrapper's key back to the
 * callback. The callback uses that key to find the wrapper in _Instances, wraps the pointer in
 * SignalArgs and invokes the stored handler. Dispose removes the key and then disconnects.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	internal delegate void voidObjectObjectDelegate (nint arg0, nint arg1, int key);

	internal class voidObjectObjectSignal : SignalCallback {

		/// <summary>
		/// One delegate serves every instance of this class. Holding it in a static field keeps it
		/// referenced while native code holds only a function pointer to it.
		/// </summary>
		static voidObjectObjectDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectObjectDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectObjectSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			if (_Delegate == null)
				_Delegate = new voidObjectObjectDelegate(voidObjectObjectCallback);
			_raw = raw;
			// _key is passed as the signal's user data, so GLib returns it as the callback's last
			// argument and identifies which wrapper should receive the call.
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectObjectCallback(nint arg0, nint arg1, int key)
		{
			if (!_Instances.Contains(key)) {
				throw new Exception ("Unexpected signal key " + key);
			}
			// The emitting instance pointer arg0 is not forwarded. The handler receives the
			// wrapper's _obj as sender instead.
			voidObjectObjectSignal vos = (voidObjectObjectSignal) _Instances [key];
			SignalArgs args = (SignalArgs) System.Activator.CreateInstance(vos._argstype);
			args.Args = new object[1];
			// A null pointer becomes a null argument and is never passed to GetObject.
			if (arg1 == IntPtr.Zero) {
				args.Args[0] = null;
			} else {
				args.Args[0] = GLib.Object.GetObject(arg1, false);
			}
			vos._handler.DynamicInvoke(new object[]{vos._obj, args});
		}

		protected override void Dispose (bool disposing)
		{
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
