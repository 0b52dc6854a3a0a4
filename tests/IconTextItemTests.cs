/*
 * Tests IconTextItem on a Gnome canvas shown in its own window; xUnit builds a new canvas for each
 * test. Edit starts editing, sets the entry's text natively and stops, either accepting or
 * discarding. Type sends key events to the canvas and then handles pending GTK events. The tests
 * check that keys are routed to the editor, the order in which the item's signals fire, that
 * subclass class handlers run and chain, and that handlers can be removed and added again.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Gnome;
using Xunit;

public class IconTextItemTests {

	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern void gtk_entry_set_text (IntPtr entry, string text);
	[DllImport ("libgtk-x11-2.0.so.0")]
	static extern bool gtk_test_widget_send_key (IntPtr widget, uint keyval, int modifiers);

	Canvas canvas;

	public IconTextItemTests ()
	{
		Gui.Init ();
		canvas = new Canvas ();
		Gui.Show (canvas.Handle);
	}

	static void Edit (IconTextItem item, string text, bool accept)
	{
		item.StartEditing ();
		// Editable is an Entry only between StartEditing and StopEditing, so this must run in
		// between.
		gtk_entry_set_text (((GLib.Object) item.Editable).Handle, text);
		item.StopEditing (accept);
	}

	void Type (params uint[] keyvals)
	{
		// A char literal converts to its code, which for plain ASCII letters and digits is also
		// the GDK keyval.
		foreach (uint keyval in keyvals)
			Assert.True (gtk_test_widget_send_key (canvas.Handle, keyval, 0));
		Gui.Iterate ();
	}

	/// <summary>
	/// GDK keyvals for Return and Escape, which accept or cancel the edit.
	/// </summary>
	const uint Return = 0xff0d, Escape = 0xff1b;

	[Fact]
	public void KeysTypedOnTheCanvasWhileEditingGoToTheEditor ()
	{
		IconTextItem item = new IconTextItem (canvas.Root);
		item.Configure (10, 10, 120, "Sans 12", "draft", true, false);
		item.Select (true);
		int widths = 0, stopped = 0;
		item.WidthChanged += (o, a) => widths++;
		item.EditingStopped += (o, a) => stopped++;

		item.StartEditing ();
		// The typed keys go to the entry, not to Text, until Return accepts them. Appending "ed
		// v2" to "draft" then gives "drafted v2".
		Type ('e', 'd', ' ', 'v', '2');
		Assert.Equal ("draft", item.Text);
		Assert.True (widths > 0, "what is typed is laid out");
		Type (Return);
		Assert.Equal ("drafted v2", item.Text);
		Assert.Equal (1, stopped);
		Assert.Null (item.Editable);

		item.StartEditing ();
		// Escape throws the typed x away, but EditingStopped still fires, so stopped reaches 2.
		Type ('x', Escape);
		Assert.Equal ("drafted v2", item.Text);
		Assert.Equal (2, stopped);
		Assert.Null (item.Editable);
	}

	[Fact]
	public void ItemOnCanvasConfiguresSelectsAndEdits ()
	{
		IconTextItem item = new IconTextItem (canvas.Root);
		List<string> events = new List<string> ();
		item.WidthChanged += (o, a) => events.Add ("width");
		item.HeightChanged += (o, a) => events.Add ("height");
		item.SelectionStarted += (o, a) => events.Add ("selected");
		item.SelectionStopped += (o, a) => events.Add ("unselected");
		item.EditingStarted += (o, a) => events.Add ("editing");
		item.EditingStopped += (o, a) => { Assert.Same (item, o); events.Add ("edited"); };
		bool refuse = false;
		// Setting RetVal to true refuses the new text, as the refused edit below shows.
		item.TextChanged += (o, a) => { events.Add ("text " + item.Text); a.RetVal = refuse; };

		item.Configure (10, 10, 120, "Sans 12", "report.txt", true, false);
		Assert.Equal ("report.txt", item.Text);
		// Configure emits width then height but not text changed.
		Assert.Equal (new[] { "width", "height" }, events);
		Gui.Iterate ();

		events.Clear ();
		item.Select (true);
		// Selecting an item that is already selected emits nothing, so only one selected event is
		// seen.
		item.Select (true);
		item.Select (false);
		Assert.Equal (new[] { "selected", "unselected" }, events);

		events.Clear ();
		Assert.Null (item.Editable);
		item.StartEditing ();
		Assert.IsType<Gtk.Entry> (item.Editable);
		gtk_entry_set_text (((GLib.Object) item.Editable).Handle, "a much longer name for the report.txt");
		item.StopEditing (true);
		Assert.Equal ("a much longer name for the report.txt", item.Text);
		Assert.Null (item.Editable);
		// On accept the new text is laid out first (width, height), then text changed is asked,
		// and edited comes last.
		Assert.Equal (new[] { "editing", "width", "height", "text a much longer name for the report.txt", "edited" }, events);

		refuse = true;
		Edit (item, "refused", true);
		Assert.Equal ("a much longer name for the report.txt", item.Text);
		Edit (item, "dropped", false);
		Assert.Equal ("a much longer name for the report.txt", item.Text);
	}

	class TrackedItem : IconTextItem {
		public int Stopped, Changed;

		static TrackedItem ()
		{
			// Registering a subtype and overriding both class handlers makes OnEditingStopped and
			// OnTextChanged run for this class.
			GLib.GType gtype = RegisterGType (typeof (TrackedItem));
			OverrideEditingStopped (gtype);
			OverrideTextChanged (gtype);
		}

		public TrackedItem (CanvasGroup group) : base (group) {}

		protected override void OnEditingStopped ()
		{
			Stopped++;
			base.OnEditingStopped ();
		}

		protected override bool OnTextChanged ()
		{
			Changed++;
			// True refuses the change, so "no" is refused without asking the parent handler.
			return Text == "no" || base.OnTextChanged ();
		}
	}

	[Fact]
	public void SubclassOverridesRunAndChainToTheParentHandler ()
	{
		TrackedItem item = new TrackedItem (canvas.Root);
		// The first word of the instance is its class pointer, and the class's first word is its
		// GType, which must differ from IconTextItem's.
		Assert.NotEqual (IconTextItem.GType.Val, Marshal.ReadIntPtr (Marshal.ReadIntPtr (item.Handle)));
		item.Configure (0, 0, 80, "Sans 10", "yes", true, false);
		int handled = 0, refs = Marshal.ReadInt32 (item.Handle, IntPtr.Size);
		item.TextChanged += (o, a) => handled++;

		// The subclass refuses "no", so Text stays "yes"; "maybe" then passes. Both edits reach
		// the connected handler, which makes handled, Changed and Stopped all 2.
		Edit (item, "no", true);
		Assert.Equal ("yes", item.Text);
		Edit (item, "maybe", true);
		Assert.Equal ("maybe", item.Text);
		Assert.Equal (2, item.Changed);
		// a handler runs before the class handler that refuses "no"
		Assert.Equal (2, handled);
		Assert.Equal (2, item.Stopped);
		Assert.Equal (refs, Marshal.ReadInt32 (item.Handle, IntPtr.Size));
		// the parent's editing_stopped handler put the editor away
		Assert.Null (item.Editable);
	}

	[Fact]
	public void LastHandlerRemovedDisconnectsAndALaterOneConnectsAfresh ()
	{
		IconTextItem item = new IconTextItem (canvas.Root);
		item.Configure (0, 0, 80, "Sans 10", "x", true, false);
		int first = 0, second = 0;
		EventHandler one = (o, a) => first++;
		EventHandler two = (o, a) => second++;

		item.SelectionStarted += one;
		item.SelectionStarted += two;
		// Trace: the first Select counts both handlers, the next selection counts only two, the
		// third counts nothing, and the last counts only one, so each counter ends at 2.
		item.Select (true);
		item.SelectionStarted -= one;
		item.Select (false);
		item.Select (true);
		item.SelectionStarted -= two;
		item.Select (false);
		item.Select (true);
		item.SelectionStarted += one;
		item.Select (false);
		item.Select (true);
		Assert.Equal (2, first);
		Assert.Equal (2, second);
	}
}
