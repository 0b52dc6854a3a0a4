/*
 * Runs SQL from the command line against a database file first and prints each result as
 * pipe-joined rows. It then builds a GTK window itself through direct native calls, with a
 * vertical box holding a GrayBar and a canvas with one selected IconTextItem. The program runs the
 * GTK main loop until the window is destroyed.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The example host: it does the host program's part itself (GTK, the window, the main loop) and
/// shows the parts' classes at work.
/// </summary>
static class Program {

	/// <summary>
	/// The same library name serves the DllImport attributes and the NativeLibrary.Load call that
	/// looks up gtk_main_quit.
	/// </summary>
	const string Gtk = "libgtk-x11-2.0.so.0";

	[DllImport (Gtk)]
	static extern void gtk_init (IntPtr argc, IntPtr argv);
	[DllImport (Gtk)]
	static extern IntPtr gtk_window_new (int type);
	[DllImport (Gtk)]
	static extern void gtk_window_set_title (IntPtr window, string title);
	[DllImport (Gtk)]
	static extern IntPtr gtk_vbox_new (bool homogeneous, int spacing);
	[DllImport (Gtk)]
	static extern void gtk_box_pack_start (IntPtr box, IntPtr child, bool expand, bool fill, uint padding);
	[DllImport (Gtk)]
	static extern void gtk_widget_set_size_request (IntPtr widget, int width, int height);
	[DllImport (Gtk)]
	static extern void gtk_container_add (IntPtr container, IntPtr widget);
	[DllImport (Gtk)]
	static extern void gtk_widget_show_all (IntPtr widget);
	[DllImport (Gtk)]
	static extern void gtk_main ();
	[DllImport ("libgobject-2.0.so.0")]
	static extern uint g_signal_connect_data (IntPtr obj, string name, IntPtr handler, IntPtr data, IntPtr destroy, int flags);

	/// <summary>
	/// Runs each SQL text against the database file and prints each result.
	/// </summary>
	static void RunSql (string file, string[] texts)
	{
		// User name and password are null; only the file path picks the database.
		Gda.Connection cnc = new Gda.Connection (new Gda.Client (), new Gda.ServerProvider (), file, null, null, Gda.ConnectionOptions.None);
		// Each failing statement raises Error, so failures are printed and the loop goes on to the
		// next text.
		cnc.Error += (o, e) => {
			for (int i = 0; i < e.ErrorList.Count; i++)
				Console.WriteLine ("error: " + ((Gda.Error) e.ErrorList [i]).Description);
		};
		foreach (string text in texts) {
			Console.WriteLine ("> " + text);
			GLib.List results = cnc.ExecuteCommand (new Gda.Command (text), new Gda.ParameterList ());
			for (int m = 0; m < results.Count; m++) {
				Gda.DataModel model = (Gda.DataModel) results [m];
				// Results without columns have nothing to print, so no header line is written for
				// them.
				if (model.NColumns == 0)
					continue;
				// One array is filled with the titles first and then refilled for each row, so
				// every line has exactly NColumns cells.
				string[] cells = new string [model.NColumns];
				for (int col = 0; col < cells.Length; col++)
					cells [col] = model.GetColumnTitle (col);
				Console.WriteLine (string.Join (" | ", cells));
				for (int row = 0; row < model.NRows; row++) {
					for (int col = 0; col < cells.Length; col++)
						cells [col] = model.GetValueAt (col, row) ?? "NULL";
					Console.WriteLine (string.Join (" | ", cells));
				}
			}
		}
		cnc.Close ();
	}

	/// <summary>
	/// Usage: Example [database-file SQL...]
	/// </summary>
	static void Main (string[] args)
	{
		// With only a file argument, args[1..] is empty, so the connection opens and closes
		// without running any SQL.
		if (args.Length > 0)
			RunSql (args [0], args [1..]);
		gtk_init (IntPtr.Zero, IntPtr.Zero);
		IntPtr window = gtk_window_new (0);
		gtk_window_set_title (window, "Example");
		// The raw address of gtk_main_quit is connected as the destroy handler, so closing the
		// window ends gtk_main. Without it, the process would keep running after the window is
		// gone.
		IntPtr quit = NativeLibrary.GetExport (NativeLibrary.Load (Gtk), "gtk_main_quit");
		g_signal_connect_data (window, "destroy", quit, IntPtr.Zero, IntPtr.Zero, 0);
		IntPtr box = gtk_vbox_new (false, 0);
		gtk_container_add (window, box);

		GnomeDb.GrayBar bar = new GnomeDb.GrayBar ("Customers");
		bar.SetIconFromStock ("gtk-dialog-info", global::Gtk.IconSize.LargeToolbar);
		gtk_box_pack_start (box, bar.Handle, false, false, 0);

		Gnome.Canvas canvas = new Gnome.Canvas ();
		// The canvas is given a fixed requested size of 320 by 140.
		gtk_widget_set_size_request (canvas.Handle, 320, 140);
		Gnome.IconTextItem item = new Gnome.IconTextItem (canvas.Root);
		item.Configure (0, 20, 120, "Sans 12", "quarterly report.txt", true, false);
		item.Select (true);
		gtk_box_pack_start (box, canvas.Handle, true, true, 0);

		gtk_widget_show_all (window);
		gtk_main ();
	}
}
