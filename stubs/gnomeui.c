/* Stand-in for libgnomeui 2 (no longer in Debian): the icon text item, GnomeIconTextItem, a real
 * GnomeCanvasItem subclass on Debian's libgnomecanvas2. It lays out its text with Pango, wrapped
 * to its width, draws it (highlighted while selected), and edits it through a GtkEntry that takes
 * the keys typed on the canvas. Only the functions that Gnome.IconTextItem imports are here. */
#include <string.h>
#include <gdk/gdkkeysyms.h>
#include <libgnomecanvas/libgnomecanvas.h>

typedef struct {
	GnomeCanvasItem item;
	int x, y, width;
	char *fontname;
	char *text;
	gboolean is_editable, selected, focused;
	GtkWidget *entry;	/* the editor, while editing */
	PangoLayout *layout;
	int text_width, text_height;
} GnomeIconTextItem;

typedef struct {
	GnomeCanvasItemClass parent_class;
	void (*editing_started) (GnomeIconTextItem *iti);
	void (*editing_stopped) (GnomeIconTextItem *iti);
	void (*selection_started) (GnomeIconTextItem *iti);
	void (*selection_stopped) (GnomeIconTextItem *iti);
	void (*width_changed) (GnomeIconTextItem *iti);
	void (*height_changed) (GnomeIconTextItem *iti);
	gboolean (*text_changed) (GnomeIconTextItem *iti);
} GnomeIconTextItemClass;

enum { TEXT_CHANGED, EDITING_STARTED, EDITING_STOPPED, SELECTION_STARTED, SELECTION_STOPPED,
       WIDTH_CHANGED, HEIGHT_CHANGED, LAST_SIGNAL };
static guint signals[LAST_SIGNAL];

G_DEFINE_TYPE (GnomeIconTextItem, gnome_icon_text_item, GNOME_TYPE_CANVAS_ITEM)

#define ITI(o) ((GnomeIconTextItem *) (o))

/* Lays the text out again, the editor's while editing; width_changed and height_changed tell of a
 * new laid-out size. */
static void
layout_text (GnomeIconTextItem *iti)
{
	GnomeCanvasItem *item = GNOME_CANVAS_ITEM (iti);
	PangoRectangle rect;
	int old_width = iti->text_width, old_height = iti->text_height;

	if (!iti->layout) {
		iti->layout = gtk_widget_create_pango_layout (GTK_WIDGET (item->canvas), NULL);
		pango_layout_set_alignment (iti->layout, PANGO_ALIGN_CENTER);
		pango_layout_set_wrap (iti->layout, PANGO_WRAP_WORD_CHAR);
	}
	if (iti->fontname) {
		PangoFontDescription *desc = pango_font_description_from_string (iti->fontname);
		pango_layout_set_font_description (iti->layout, desc);
		pango_font_description_free (desc);
	}
	pango_layout_set_width (iti->layout, iti->width > 0 ? iti->width * PANGO_SCALE : -1);
	if (iti->entry)
		pango_layout_set_text (iti->layout, gtk_entry_get_text (GTK_ENTRY (iti->entry)), -1);
	else
		pango_layout_set_text (iti->layout, iti->text ? iti->text : "", -1);
	pango_layout_get_pixel_extents (iti->layout, NULL, &rect);
	iti->text_width = rect.width;
	iti->text_height = rect.height;
	gnome_canvas_item_request_update (item);

	if (iti->text_width != old_width)
		g_signal_emit (iti, signals[WIDTH_CHANGED], 0);
	if (iti->text_height != old_height)
		g_signal_emit (iti, signals[HEIGHT_CHANGED], 0);
}

static int
box_width (GnomeIconTextItem *iti)
{
	return iti->width > 0 ? iti->width : iti->text_width;
}

static void
gnome_icon_text_item_update (GnomeCanvasItem *item, double *affine, ArtSVP *clip_path, int flags)
{
	GnomeIconTextItem *iti = ITI (item);
	double x = iti->x, y = iti->y;
	int cx, cy;

	GNOME_CANVAS_ITEM_CLASS (gnome_icon_text_item_parent_class)->update (item, affine, clip_path, flags);
	gnome_canvas_item_i2w (item, &x, &y);
	gnome_canvas_w2c (item->canvas, x, y, &cx, &cy);
	gnome_canvas_update_bbox (item, cx - 2, cy - 2, cx + box_width (iti) + 2, cy + iti->text_height + 2);
}

static void
gnome_icon_text_item_draw (GnomeCanvasItem *item, GdkDrawable *drawable, int x, int y, int width, int height)
{
	GnomeIconTextItem *iti = ITI (item);
	GtkStyle *style = GTK_WIDGET (item->canvas)->style;
	GtkStateType state = iti->selected ? GTK_STATE_SELECTED : GTK_STATE_NORMAL;
	int left = (int) item->x1 + 2 - x, top = (int) item->y1 + 2 - y;

	if (!iti->layout)
		return;
	if (iti->selected)
		gdk_draw_rectangle (drawable, style->base_gc[state], TRUE, left, top, box_width (iti), iti->text_height);
	gdk_draw_layout (drawable, style->text_gc[state], left, top, iti->layout);
	if (iti->focused)
		gdk_draw_rectangle (drawable, style->text_gc[state], FALSE, left - 1, top - 1, box_width (iti) + 1, iti->text_height + 1);
}

static double
gnome_icon_text_item_point (GnomeCanvasItem *item, double x, double y, int cx, int cy, GnomeCanvasItem **actual_item)
{
	double dx = 0, dy = 0;

	*actual_item = item;
	if (cx < item->x1) dx = item->x1 - cx; else if (cx > item->x2) dx = cx - item->x2;
	if (cy < item->y1) dy = item->y1 - cy; else if (cy > item->y2) dy = cy - item->y2;
	return (dx > dy ? dx : dy) / item->canvas->pixels_per_unit;
}

static void
gnome_icon_text_item_bounds (GnomeCanvasItem *item, double *x1, double *y1, double *x2, double *y2)
{
	GnomeIconTextItem *iti = ITI (item);

	*x1 = iti->x;
	*y1 = iti->y;
	*x2 = iti->x + box_width (iti);
	*y2 = iti->y + iti->text_height;
}

/* The default editing_stopped handler puts the editor away and shows the item's own text again. */
static void
gnome_icon_text_item_real_editing_stopped (GnomeIconTextItem *iti)
{
	if (iti->entry) {
		gtk_widget_destroy (gtk_widget_get_toplevel (iti->entry));
		g_object_unref (iti->entry);
		iti->entry = NULL;
	}
	if (iti->layout)
		layout_text (iti);
}

void gnome_icon_text_item_stop_editing (GnomeIconTextItem *iti, gboolean accept);

/* While editing, a key pressed on the canvas goes to the editor, and Escape cancels. */
static gboolean
gnome_icon_text_item_event (GnomeCanvasItem *item, GdkEvent *event)
{
	GtkWidget *entry = ITI (item)->entry;

	if (!entry || event->type != GDK_KEY_PRESS)
		return FALSE;
	if (event->key.keyval == GDK_Escape) {
		gnome_icon_text_item_stop_editing (ITI (item), FALSE);
		return TRUE;
	}
	return gtk_widget_event (entry, event);
}

/* Return in the editor accepts. */
static void
entry_activated (GtkEntry *entry, GnomeIconTextItem *iti)
{
	gnome_icon_text_item_stop_editing (iti, TRUE);
}

static void
gnome_icon_text_item_dispose (GObject *object)
{
	GnomeIconTextItem *iti = ITI (object);

	if (iti->layout) {
		g_object_unref (iti->layout);
		iti->layout = NULL;
	}
	gnome_icon_text_item_real_editing_stopped (iti);
	G_OBJECT_CLASS (gnome_icon_text_item_parent_class)->dispose (object);
}

static void
gnome_icon_text_item_finalize (GObject *object)
{
	g_free (ITI (object)->text);
	g_free (ITI (object)->fontname);
	G_OBJECT_CLASS (gnome_icon_text_item_parent_class)->finalize (object);
}

static guint
new_signal (GnomeIconTextItemClass *klass, const char *name, glong offset, GType return_type)
{
	return g_signal_new (name, G_TYPE_FROM_CLASS (klass), G_SIGNAL_RUN_LAST, offset,
			     return_type == G_TYPE_BOOLEAN ? g_signal_accumulator_true_handled : NULL, NULL,
			     NULL, return_type, 0);
}

static void
gnome_icon_text_item_class_init (GnomeIconTextItemClass *klass)
{
	GObjectClass *object_class = G_OBJECT_CLASS (klass);
	GnomeCanvasItemClass *item_class = GNOME_CANVAS_ITEM_CLASS (klass);

	object_class->dispose = gnome_icon_text_item_dispose;
	object_class->finalize = gnome_icon_text_item_finalize;
	item_class->update = gnome_icon_text_item_update;
	item_class->draw = gnome_icon_text_item_draw;
	item_class->point = gnome_icon_text_item_point;
	item_class->bounds = gnome_icon_text_item_bounds;
	item_class->event = gnome_icon_text_item_event;
	klass->editing_stopped = gnome_icon_text_item_real_editing_stopped;

#define SLOT(member) G_STRUCT_OFFSET (GnomeIconTextItemClass, member)
	signals[TEXT_CHANGED] = new_signal (klass, "text_changed", SLOT (text_changed), G_TYPE_BOOLEAN);
	signals[EDITING_STARTED] = new_signal (klass, "editing_started", SLOT (editing_started), G_TYPE_NONE);
	signals[EDITING_STOPPED] = new_signal (klass, "editing_stopped", SLOT (editing_stopped), G_TYPE_NONE);
	signals[SELECTION_STARTED] = new_signal (klass, "selection_started", SLOT (selection_started), G_TYPE_NONE);
	signals[SELECTION_STOPPED] = new_signal (klass, "selection_stopped", SLOT (selection_stopped), G_TYPE_NONE);
	signals[WIDTH_CHANGED] = new_signal (klass, "width_changed", SLOT (width_changed), G_TYPE_NONE);
	signals[HEIGHT_CHANGED] = new_signal (klass, "height_changed", SLOT (height_changed), G_TYPE_NONE);
}

static void
gnome_icon_text_item_init (GnomeIconTextItem *iti)
{
}

void
gnome_icon_text_item_configure (GnomeIconTextItem *iti, int x, int y, int width, const char *fontname,
				const char *text, gboolean is_editable, gboolean is_static)
{
	iti->x = x;
	iti->y = y;
	iti->width = width;
	g_free (iti->fontname);
	iti->fontname = g_strdup (fontname);
	g_free (iti->text);
	iti->text = g_strdup (text);
	iti->is_editable = is_editable;
	layout_text (iti);
}

void
gnome_icon_text_item_setxy (GnomeIconTextItem *iti, int x, int y)
{
	iti->x = x;
	iti->y = y;
	gnome_canvas_item_request_update (GNOME_CANVAS_ITEM (iti));
}

void
gnome_icon_text_item_select (GnomeIconTextItem *iti, gboolean sel)
{
	if (!iti->selected == !sel)
		return;
	iti->selected = sel;
	gnome_canvas_item_request_update (GNOME_CANVAS_ITEM (iti));
	g_signal_emit (iti, signals[sel ? SELECTION_STARTED : SELECTION_STOPPED], 0);
}

void
gnome_icon_text_item_focus (GnomeIconTextItem *iti, gboolean focused)
{
	iti->focused = focused;
	gnome_canvas_item_request_update (GNOME_CANVAS_ITEM (iti));
}

void
gnome_icon_text_item_start_editing (GnomeIconTextItem *iti)
{
	if (!iti->is_editable || iti->entry)
		return;
	iti->entry = g_object_ref_sink (gtk_entry_new ());
	/* a window of its own, never shown, lets the editor be realized to take keys */
	gtk_container_add (GTK_CONTAINER (gtk_window_new (GTK_WINDOW_POPUP)), iti->entry);
	gtk_widget_realize (iti->entry);
	gtk_entry_set_text (GTK_ENTRY (iti->entry), iti->text ? iti->text : "");
	gtk_editable_set_position (GTK_EDITABLE (iti->entry), -1);
	g_signal_connect_swapped (iti->entry, "changed", G_CALLBACK (layout_text), iti);
	g_signal_connect (iti->entry, "activate", G_CALLBACK (entry_activated), iti);
	gnome_canvas_item_grab_focus (GNOME_CANVAS_ITEM (iti));
	g_signal_emit (iti, signals[EDITING_STARTED], 0);
}

/* On accept the entry's text becomes the text, unless a text_changed handler answers TRUE. */
void
gnome_icon_text_item_stop_editing (GnomeIconTextItem *iti, gboolean accept)
{
	if (!iti->entry)
		return;
	if (accept) {
		gboolean refused = FALSE;
		char *old = iti->text;

		iti->text = g_strdup (gtk_entry_get_text (GTK_ENTRY (iti->entry)));
		g_signal_emit (iti, signals[TEXT_CHANGED], 0, &refused);
		if (refused) {
			g_free (iti->text);
			iti->text = old;
		} else
			g_free (old);
	}
	g_signal_emit (iti, signals[EDITING_STOPPED], 0);
}

const char *
gnome_icon_text_item_get_text (GnomeIconTextItem *iti)
{
	return iti->text;
}

GtkEditable *
gnome_icon_text_item_get_editable (GnomeIconTextItem *iti)
{
	return iti->entry ? GTK_EDITABLE (iti->entry) : NULL;
}
