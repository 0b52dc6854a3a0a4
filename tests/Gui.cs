using System;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// What the host program does for the parts: GTK is initialised once, and widgets are shown in a
/// window of their own.
/// </summary>
static class Gui {

	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern bool gtk_init_check (IntPtr argc, IntPtr argv);
	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern IntPtr gtk_window_new (int type);
	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern void gtk_container_add (IntPtr container, IntPtr widget);
	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern void gtk_widget_show_all (IntPtr widget);
	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern bool gtk_events_pending ();
	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern bool gtk_main_iteration_do (bool blocking);
	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern void gtk_widget_size_request (IntPtr widget, out Requisition req);

	public struct Requisition { public int Width, Height; }

	static bool ready;

	public static void Init ()
	{
		if (!ready)
			Assert.True (ready = gtk_init_check (IntPtr.Zero, IntPtr.Zero), "no display: run under xvfb-run");
	}

	/// <summary>
	/// Shows widget in a new top-level window and lets GTK draw it.
	/// </summary>
	public static IntPtr Show (IntPtr widget)
	{
		Init ();
		IntPtr window = gtk_window_new (0);
		gtk_container_add (window, widget);
		gtk_widget_show_all (window);
		Iterate ();
		return window;
	}

	public static void Iterate ()
	{
		while (gtk_events_pending ())
			gtk_main_iteration_do (false);
	}

	public static Requisition SizeOf (IntPtr widget)
	{
		Requisition req;
		gtk_widget_size_request (widget, out req);
		return req;
	}
}
