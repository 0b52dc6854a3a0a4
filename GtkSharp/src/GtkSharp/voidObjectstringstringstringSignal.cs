/*
 * Routes a GLib signal that carries three strings to a managed handler. The constructor hooks the
 * class's single static callback to the native instance, with this wrapper's key as user data.
 * When the signal fires, the callback looks up the wrapper by key. It copies the three strings in
 * order into a new SignalArgs of the wrapper's argument type and invokes the stored handler.
 * Dispose must follow to unregister the key and disconnect from GLib.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	internal delegate void voidObjectstringstringstringDelegate (nint arg0, string arg1, string arg2, string arg3, int key);

	internal class voidObjectstringstringstringSignal : SignalCallback {

		static voidObjectstringstringstringDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectstringstringstringDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectstringstringstringSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			if (_Delegate == null)
				_Delegate = new voidObjectstringstringstringDelegate(voidObjectstringstringstringCallback);
			_raw = raw;
			// The key is the only per-wrapper value GLib stores. The callback and delegate are
			// shared across the class.
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectstringstringstringCallback(nint arg0, string arg1, string arg2, string arg3, int key)
		{
			if (!_Instances.Contains(key)) {
				// A missing key stops dispatch with an exception instead of calling an unrelated
				// wrapper.
				throw new Exception ("Unexpected signal key " + key);
			}
			voidObjectstringstringstringSignal vos = (voidObjectstringstringstringSignal) _Instances [key];
			SignalArgs args = (SignalArgs) System.Activator.CreateInstance(vos._argstype);
			// The array has three slots, one per string, in signal order. For example, ("a", "b",
			// "c") becomes Args[0]="a", Args[1]="b", Args[2]="c".
			args.Args = new object[3];
			args.Args[0] = arg1;
			args.Args[1] = arg2;
			args.Args[2] = arg3;
			vos._handler.DynamicInvoke(new object[]{vos._obj, args});
		}

		protected override void Dispose (bool disposing)
		{
			_Instances.Remove (_key);
			if (_Instances.Count == 0) {
				_Delegate = null;
			}

			// This check skips the disconnect call for a handler ID that GLib no longer reports as
			// connected.
			if (g_signal_handler_is_connected (_raw, _HandlerID)) {
				g_signal_handler_disconnect (_raw, _HandlerID);
			}
			base.Dispose (disposing);
		}
	}
}
