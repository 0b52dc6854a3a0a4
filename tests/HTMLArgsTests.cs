/*
 * Tests the HTML signal-argument classes without emitting signals. Filled sets Args directly with
 * the values a signal would put there, and the test reads them back through the typed properties.
 * Numbers are cast to enums by member order, so 2 is Center, 8 is Pre and 1 is Word.
 */
using System;
using System.Runtime.InteropServices;
using Gtk;
using Xunit;

public class HTMLArgsTests {

	[DllImport ("libgdk-x11-2.0.so.0")]
	static extern IntPtr gdk_pixmap_new (IntPtr drawable, int width, int height, int depth);
	[DllImport ("libgdk-x11-2.0.so.0")]
	static extern IntPtr gdk_gc_new (IntPtr drawable);

	/// <summary>
	/// Any SignalArgs type with a public parameterless constructor can be filled this way.
	/// </summary>
	static T Filled<T> (params object[] args) where T : GtkSharp.SignalArgs, new ()
	{
		T ret = new T ();
		ret.Args = args;
		return ret;
	}

	[Fact]
	public void ArgsHandBackTypedWhatTheirSignalClassPutsInArgs ()
	{
		Gui.Init ();
		// Gtk must be initialised before the native Gdk objects further down are created.
		Assert.Equal (HTMLParagraphAlignment.Center, Filled<CurrentParagraphAlignmentChangedArgs> ((HTMLParagraphAlignment) 2).NewAlignment);
		Assert.Equal (4u, Filled<CurrentParagraphIndentationChangedArgs> (4u).NewIndentation);
		Assert.Equal (HTMLParagraphStyle.Pre, Filled<CurrentParagraphStyleChangedArgs> ((HTMLParagraphStyle) 8).NewStyle);

		CursorMoveArgs move = Filled<CursorMoveArgs> ((DirectionType) 4, (HTMLCursorSkipType) 1);
		Assert.Equal (DirectionType.Left, move.DirType);
		Assert.Equal (HTMLCursorSkipType.Word, move.Skip);

		// the signal class wraps the native pixmap and GC with GetObject
		IntPtr pixmap = gdk_pixmap_new (IntPtr.Zero, 4, 4, 24);
		// A 4 by 4 pixmap with depth 24 and a GC made on it are wrapped as GLib objects, then
		// placed in Args as positions 2 and 3.
		DrawGdkArgs draw = Filled<DrawGdkArgs> (GLib.Object.GetObject (pixmap, false), GLib.Object.GetObject (gdk_gc_new (pixmap), false), 3, 7);
		Assert.Equal (pixmap, draw.Arg2.Handle);
		Assert.IsType<Gdk.GC> (draw.Arg3);
		Assert.Equal (3, draw.Arg4);
		Assert.Equal (7, draw.Arg5);

		// A zero handle is enough here, because only the wrapper's identity is checked.
		Gnome.PrintContext context = new Gnome.PrintContext (IntPtr.Zero);
		Assert.Same (context, Filled<DrawPrintArgs> (context).Arg2);
	}
}
