/*
 * Receives saved string data along with a native engine pointer, and returns a bool.
 */
namespace Gtk {
	using System;

	public delegate bool HTMLSaveReceiverFn (IntPtr engine, string data);
}
