namespace GLib {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native GValue, held in memory of its own so that Handle can be handed to native calls.
	/// </summary>
	public class Value : IDisposable {

		IntPtr handle;

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_value_init (IntPtr value, IntPtr gtype);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_value_set_object (IntPtr value, IntPtr obj);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_value_set_pointer (IntPtr value, IntPtr ptr);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_value_unset (IntPtr value);

		[DllImport("libgobject-2.0-0.dll")]
		static extern bool g_value_get_boolean (IntPtr value);

		// A GValue is a GType and two 8-byte data slots.
		const int GValueSize = 24;

		public Value (GType gtype)
		{
			handle = Marshal.AllocHGlobal (GValueSize);
			for (int i = 0; i < GValueSize; i += 8)
				Marshal.WriteInt64 (handle, i, 0);
			g_value_init (handle, gtype.Val);
		}

		public Value (GLib.Object obj) : this (GLib.Object.GType)
		{
			g_value_set_object (handle, obj.Handle);
		}

		/// <summary>
		/// A GLib.Object is held as an object, a GLib.List as a pointer to its first link.
		/// </summary>
		public Value (object obj) : this (obj is GLib.Object ? GLib.Object.GType : GType.Pointer)
		{
			if (obj is GLib.Object o)
				g_value_set_object (handle, o.Handle);
			else if (obj is GLib.List list)
				g_value_set_pointer (handle, list.Handle);
			else
				throw new ArgumentException ("No GValue for " + obj.GetType ());
		}

		public IntPtr Handle {
			get {
				return handle;
			}
		}

		/// <summary>
		/// Releases what the value holds, such as its reference to an object, and its memory.
		/// </summary>
		public void Dispose ()
		{
			g_value_unset (handle);
			Marshal.FreeHGlobal (handle);
			handle = IntPtr.Zero;
		}

		public static explicit operator bool (Value val)
		{
			return g_value_get_boolean (val.Handle);
		}
	}
}
