namespace GLib {
	using System;

	/// <summary>
	/// A native GType value.
	/// </summary>
	public struct GType {

		IntPtr val;

		public GType (IntPtr val)
		{
			this.val = val;
		}

		public IntPtr Val {
			get {
				return val;
			}
		}

		// The fundamental type ids are fixed by GLib: G_TYPE_MAKE_FUNDAMENTAL (n) is n << 2.
		public static readonly GType Boolean = new GType ((IntPtr) (5 << 2));
		public static readonly GType Pointer = new GType ((IntPtr) (17 << 2));
	}
}
