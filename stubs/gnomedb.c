/* Stand-in for libgnomedb 2 (no longer in Debian): the gray title bar, GnomeDbGrayBar, a real
 * GtkBin subclass on Debian's GTK 2 holding an icon (GtkImage) and a label on a gray box. Only the
 * functions that GnomeDb.GrayBar imports are here. */
#include <gtk/gtk.h>

typedef struct {
	GtkBin bin;
	GtkWidget *hbox;
	GtkWidget *icon;
	GtkWidget *label;
	gboolean show_icon;
} GnomeDbGrayBar;

typedef struct {
	GtkBinClass parent_class;
} GnomeDbGrayBarClass;

G_DEFINE_TYPE (GnomeDbGrayBar, gnome_db_gray_bar, GTK_TYPE_BIN)

static void
gnome_db_gray_bar_size_request (GtkWidget *widget, GtkRequisition *requisition)
{
	GtkBin *bin = GTK_BIN (widget);
	guint border = GTK_CONTAINER (widget)->border_width;

	requisition->width = requisition->height = 2 * border;
	if (bin->child && gtk_widget_get_visible (bin->child)) {
		GtkRequisition child;
		gtk_widget_size_request (bin->child, &child);
		requisition->width += child.width;
		requisition->height += child.height;
	}
}

static void
gnome_db_gray_bar_size_allocate (GtkWidget *widget, GtkAllocation *allocation)
{
	GtkBin *bin = GTK_BIN (widget);
	guint border = GTK_CONTAINER (widget)->border_width;

	widget->allocation = *allocation;
	if (bin->child && gtk_widget_get_visible (bin->child)) {
		GtkAllocation child;
		child.x = allocation->x + border;
		child.y = allocation->y + border;
		child.width = MAX (1, allocation->width - 2 * (gint) border);
		child.height = MAX (1, allocation->height - 2 * (gint) border);
		gtk_widget_size_allocate (bin->child, &child);
	}
}

/* The gray box is painted under the children, then the children draw themselves. */
static gboolean
gnome_db_gray_bar_expose (GtkWidget *widget, GdkEventExpose *event)
{
	if (gtk_widget_is_drawable (widget)) {
		GtkAllocation *a = &widget->allocation;
		gtk_paint_flat_box (widget->style, widget->window, GTK_STATE_ACTIVE, GTK_SHADOW_NONE,
				    &event->area, widget, "graybar", a->x, a->y, a->width, a->height);
		GTK_WIDGET_CLASS (gnome_db_gray_bar_parent_class)->expose_event (widget, event);
	}
	return FALSE;
}

static void
gnome_db_gray_bar_class_init (GnomeDbGrayBarClass *klass)
{
	GtkWidgetClass *widget_class = GTK_WIDGET_CLASS (klass);

	widget_class->size_request = gnome_db_gray_bar_size_request;
	widget_class->size_allocate = gnome_db_gray_bar_size_allocate;
	widget_class->expose_event = gnome_db_gray_bar_expose;
}

static void
gnome_db_gray_bar_init (GnomeDbGrayBar *bar)
{
	gtk_widget_set_has_window (GTK_WIDGET (bar), FALSE);
	gtk_container_set_border_width (GTK_CONTAINER (bar), 6);

	bar->hbox = gtk_hbox_new (FALSE, 6);
	bar->icon = gtk_image_new ();
	/* show_all must not show an icon that ShowIcon hides */
	gtk_widget_set_no_show_all (bar->icon, TRUE);
	gtk_widget_show (bar->icon);
	bar->show_icon = TRUE;
	bar->label = gtk_label_new (NULL);
	gtk_misc_set_alignment (GTK_MISC (bar->label), 0.0, 0.5);
	gtk_box_pack_start (GTK_BOX (bar->hbox), bar->icon, FALSE, FALSE, 0);
	gtk_box_pack_start (GTK_BOX (bar->hbox), bar->label, TRUE, TRUE, 0);
	gtk_container_add (GTK_CONTAINER (bar), bar->hbox);
	gtk_widget_show_all (bar->hbox);
}

GtkWidget *
gnome_db_gray_bar_new (const gchar *text)
{
	GnomeDbGrayBar *bar = g_object_new (gnome_db_gray_bar_get_type (), NULL);
	gtk_label_set_text (GTK_LABEL (bar->label), text);
	return GTK_WIDGET (bar);
}

const gchar *
gnome_db_gray_bar_get_text (GnomeDbGrayBar *bar)
{
	return gtk_label_get_text (GTK_LABEL (bar->label));
}

void
gnome_db_gray_bar_set_text (GnomeDbGrayBar *bar, const gchar *text)
{
	gtk_label_set_text (GTK_LABEL (bar->label), text);
}

gboolean
gnome_db_gray_bar_get_show_icon (GnomeDbGrayBar *bar)
{
	return bar->show_icon;
}

void
gnome_db_gray_bar_set_show_icon (GnomeDbGrayBar *bar, gboolean show)
{
	bar->show_icon = show;
	if (show)
		gtk_widget_show (bar->icon);
	else
		gtk_widget_hide (bar->icon);
}

void
gnome_db_gray_bar_set_icon_from_stock (GnomeDbGrayBar *bar, const gchar *stock_id, GtkIconSize size)
{
	gtk_image_set_from_stock (GTK_IMAGE (bar->icon), stock_id, size);
}

void
gnome_db_gray_bar_set_icon_from_file (GnomeDbGrayBar *bar, const gchar *file)
{
	gtk_image_set_from_file (GTK_IMAGE (bar->icon), file);
}
