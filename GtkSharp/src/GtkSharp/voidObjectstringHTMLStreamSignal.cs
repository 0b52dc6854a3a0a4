/*
 * Bridges a GLib signal that carries a string and an HTMLStream passed by reference to a managed
 * handler. Construction connects one static callback per class with the wrapper's key as user
 * data. Each emission looks up the wrapper by that key. It then packs the string and the stream
 * into a SignalArgs of the wrapper's chosen type and invokes the stored handler dynamically.
 * Dispose reverses the registration.
 */
namespace GtkSharp {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// arg2 is declared ref, so native code passes a pointer that is marshalled into the HTMLStream
	/// parameter.
	/// </summary>
	internal delegate void voidObjectstringHTMLStreamDelegate (nint arg0, string arg1, ref Gtk.HTMLStream arg2, int key);

	internal class voidObjectstringHTMLStreamSignal : SignalCallback {

		static voidObjectstringHTMLStreamDelegate _Delegate;
		nint _raw;
		uint _HandlerID;

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern uint g_signal_connect_data(nint obj, string name, voidObjectstringHTMLStreamDelegate cb, int key, nint p, int flags);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern void g_signal_handler_disconnect(nint instance, uint handler);

		[DllImport("libgobject-2.0-0.dll", CharSet = CharSet.Ansi)]
		static extern bool g_signal_handler_is_connected(nint instance, uint handler);

		public voidObjectstringHTMLStreamSignal(GLib.Object obj, nint raw, string name, System.Delegate eh, System.Type argstype): base(obj, eh, argstype) {

			if (_Delegate == null)
				_Delegate = new voidObjectstringHTMLStreamDelegate(voidObjectstringHTMLStreamCallback);
			_raw = raw;
			// The connection uses the static _Delegate rather than a per-instance one. Only the
			// key distinguishes wrappers when the callback runs.
			_HandlerID = g_signal_connect_data(raw, name, _Delegate, _key, IntPtr.Zero, 1);

		}

		static void voidObjectstringHTMLStreamCallback(nint arg0, string arg1, ref Gtk.HTMLStream arg2, int key)
		{
			if (!_Instances.Contains(key)) {
				throw new Exception ("Unexpected signal key " + key);
			}
			voidObjectstringHTMLStreamSignal vos = (voidObjectstringHTMLStreamSignal) _Instances [key];
			SignalArgs args = (SignalArgs) System.Activator.CreateInstance(vos._argstype);
			// There are two slots because the signal carries two values after the emitting
			// instance: the string, then the stream.
			args.Args = new object[2];
			args.Args[0] = arg1;
			args.Args[1] = arg2;
			// DynamicInvoke takes the sender and the args as an object array. An exception thrown
			// by the handler surfaces wrapped in TargetInvocationException.
			vos._handler.DynamicInvoke(new object[]{vos._obj, args});
		}

		protected override void Dispose (bool disposing)
		{
			// The key is removed before disconnecting, so the key no longer maps to this wrapper
			// once Dispose begins.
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
