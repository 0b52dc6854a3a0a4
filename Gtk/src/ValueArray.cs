namespace GLib {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native GValueArray: the values lie one after another, as a signal's instance and
	/// parameters do.
	/// </summary>
	public class ValueArray : IDisposable {

		IntPtr handle;

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_value_array_new (uint n_prealloced);

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_value_array_append (IntPtr array, IntPtr value);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_value_array_free (IntPtr array);

		public ValueArray (uint n_prealloced)
		{
			handle = g_value_array_new (n_prealloced);
		}

		/// <summary>
		/// Appends a copy of val.
		/// </summary>
		public void Append (GLib.Value val)
		{
			g_value_array_append (handle, val.Handle);
		}

		/// <summary>
		/// Frees the array and releases what its copies hold.
		/// </summary>
		public void Dispose ()
		{
			g_value_array_free (handle);
			handle = IntPtr.Zero;
		}

		/// <summary>
		/// The first of the values: GValueArray holds a guint count, then the pointer to them.
		/// </summary>
		public IntPtr ArrayPtr {
			get {
				return Marshal.ReadIntPtr (handle, IntPtr.Size);
			}
		}
	}
}
