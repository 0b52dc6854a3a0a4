/*
 * Wraps a native result model and reads it through native calls on Handle: column and row counts,
 * column titles, and each cell as text. Titles and cells come back as native char pointers and are
 * copied into managed strings, so a zero pointer yields null.
 */
namespace Gda {
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The result of a statement: named columns and rows of values, read as text (null for SQL
	/// NULL).
	/// </summary>
	public class DataModel : GLib.Object {

		public DataModel (IntPtr raw) : base (raw) {}

		[DllImport("gda-2")]
		static extern int gda_data_model_get_n_columns (IntPtr raw);

		/// <summary>
		/// Each read is a native call, so cache the count before looping over columns.
		/// </summary>
		public int NColumns {
			get {
				int raw_ret = gda_data_model_get_n_columns (Handle);
				int ret = raw_ret;
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern int gda_data_model_get_n_rows (IntPtr raw);

		public int NRows {
			get {
				int raw_ret = gda_data_model_get_n_rows (Handle);
				int ret = raw_ret;
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_data_model_get_column_title (IntPtr raw, int col);

		public string GetColumnTitle (int col) {
			IntPtr raw_ret = gda_data_model_get_column_title (Handle, col);
			// PtrToStringAnsi decodes the bytes with the platform's ANSI rules rather than as
			// explicit UTF-8.
			string ret = Marshal.PtrToStringAnsi (raw_ret);
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_data_model_get_value_at (IntPtr raw, int col, int row);

		/// <summary>
		/// The column comes first, then the row: GetValueAt (2, 0) reads the third column of the
		/// first row.
		/// </summary>
		public string GetValueAt (int col, int row) {
			IntPtr raw_ret = gda_data_model_get_value_at (Handle, col, row);
			string ret = Marshal.PtrToStringAnsi (raw_ret);
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_data_model_get_type ();

		public static new GLib.GType GType {
			get {
				IntPtr raw_ret = gda_data_model_get_type ();
				GLib.GType ret = new GLib.GType (raw_ret);
				return ret;
			}
		}
	}
}
