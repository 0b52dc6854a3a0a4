/*
 * Tests GrayBar inside a real GTK window. Gui.Init runs for each test, and sizes come from GTK
 * size requests. The icon tests check that hiding the icon shrinks the bar and showing it restores
 * the bar, that an icon loaded from a file is used, and that a hidden icon stays hidden through
 * show-all.
 */
using System;
using System.IO;
using GnomeDb;
using Xunit;

public class GrayBarTests {

	public GrayBarTests ()
	{
		// xUnit calls this once per test, but Gui.Init only initialises GTK the first time.
		Gui.Init ();
	}

	[Fact]
	public void BarShowsTextAndIcons ()
	{
		GrayBar bar = new GrayBar ("Customers");
		Gui.Show (bar.Handle);
		Assert.Equal ("Customers", bar.Text);
		bar.Text = "Orders";
		Assert.Equal ("Orders", bar.Text);

		bar.SetIconFromStock ("gtk-dialog-info", Gtk.IconSize.Dialog);
		Assert.True (bar.ShowIcon);
		int shown = Gui.SizeOf (bar.Handle).Width;
		bar.ShowIcon = false;
		Assert.False (bar.ShowIcon);
		// A Dialog-size stock icon is 48 pixels wide, so hiding it must take at least that much
		// off the requested width.
		Assert.True (Gui.SizeOf (bar.Handle).Width <= shown - 48);
		bar.ShowIcon = true;
		Assert.Equal (shown, Gui.SizeOf (bar.Handle).Width);

		string file = Path.Combine (Path.GetTempPath (), "graybar-icon.xpm");
		// Writes a one-colour XPM image 2 pixels wide and 80 rows tall, so a bar height of 80 or
		// more shows that the file's icon is in use.
		File.WriteAllText (file, "/* XPM */\nstatic char *icon[] = {\n\"2 80 1 1\",\n\". c #000000\",\n" + string.Concat (System.Linq.Enumerable.Repeat ("\"..\",\n", 80)) + "};\n");
		bar.IconFromFile = file;
		Assert.True (Gui.SizeOf (bar.Handle).Height >= 80);
	}

	[Fact]
	public void HiddenIconStaysHiddenWhenTheWindowShowsAll ()
	{
		GrayBar bar = new GrayBar ("Orders");
		bar.SetIconFromStock ("gtk-dialog-info", Gtk.IconSize.Dialog);
		bar.ShowIcon = false;
		Gui.Show (bar.Handle);
		// The bar was hidden before show-all, and a height under 48 shows that the window's
		// show-all did not reveal the icon again.
		Assert.True (Gui.SizeOf (bar.Handle).Height < 48);
	}
}
