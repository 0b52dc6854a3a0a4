namespace GLib {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// A native GList of GObjects, read without being copied.
	/// </summary>
	public class List {

		IntPtr handle;

		[DllImport("libglib-2.0-0.dll")]
		static extern uint g_list_length (IntPtr list);

		[DllImport("libglib-2.0-0.dll")]
		static extern IntPtr g_list_nth_data (IntPtr list, uint n);

		public List (IntPtr raw)
		{
			handle = raw;
		}

		public IntPtr Handle {
			get {
				return handle;
			}
		}

		public int Count {
			get {
				return (int) g_list_length (handle);
			}
		}

		/// <summary>
		/// The wrapper of the object at index.
		/// </summary>
		public object this [int index] {
			get {
				if (index < 0 || index >= Count)
					throw new ArgumentOutOfRangeException ("index");
				return GLib.Object.GetObject (g_list_nth_data (handle, (uint) index));
			}
		}
	}
}
