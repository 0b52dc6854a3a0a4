/* Stand-in for libgda 2 (no longer in Debian; its successor has another API): the data-access
 * objects that Gda.Connection and its classes import, as real GObject types, with the work handed
 * to Debian's SQLite. The DSN names the SQLite database file; the other databases a connection
 * creates, drops or changes to are files in the same folder. */
#include <errno.h>
#include <string.h>
#include <glib/gstdio.h>
#include <glib-object.h>
#include <sqlite3.h>

#define SIMPLE_TYPE(Name, name, fields) \
	typedef struct { GObject parent; fields } Name; \
	typedef struct { GObjectClass parent_class; } Name##Class; \
	G_DEFINE_TYPE (Name, name, G_TYPE_OBJECT) \
	static void name##_init (Name *self) {}

SIMPLE_TYPE (GdaClient, gda_client, )
SIMPLE_TYPE (GdaServerProvider, gda_server_provider, const char *name;)
SIMPLE_TYPE (GdaParameterList, gda_parameter_list, )
SIMPLE_TYPE (GdaCommand, gda_command, char *text;)
SIMPLE_TYPE (GdaTransaction, gda_transaction, char *name;)
SIMPLE_TYPE (GdaError, gda_error, char *description;)
/* columns: the column names; rows: one GPtrArray of values (text, or NULL) a row */
SIMPLE_TYPE (GdaDataModel, gda_data_model, GPtrArray *columns; GPtrArray *rows;)

static void gda_client_class_init (GdaClientClass *klass) {}
static void gda_parameter_list_class_init (GdaParameterListClass *klass) {}
static void gda_server_provider_class_init (GdaServerProviderClass *klass) {}

#define FINALIZER(Name, name, body) \
	static void name##_finalize (GObject *object) { Name *self = (Name *) object; body; \
		G_OBJECT_CLASS (name##_parent_class)->finalize (object); } \
	static void name##_class_init (Name##Class *klass) { G_OBJECT_CLASS (klass)->finalize = name##_finalize; }

FINALIZER (GdaCommand, gda_command, g_free (self->text))
FINALIZER (GdaTransaction, gda_transaction, g_free (self->name))
FINALIZER (GdaError, gda_error, g_free (self->description))
FINALIZER (GdaDataModel, gda_data_model, g_ptr_array_unref (self->columns); g_ptr_array_unref (self->rows))

GdaClient *gda_client_new (void) { return g_object_new (gda_client_get_type (), NULL); }
GdaParameterList *gda_parameter_list_new (void) { return g_object_new (gda_parameter_list_get_type (), NULL); }

GdaServerProvider *
gda_server_provider_new (void)
{
	GdaServerProvider *provider = g_object_new (gda_server_provider_get_type (), NULL);
	provider->name = "SQLite";
	return provider;
}

GdaCommand *
gda_command_new (const char *text)
{
	GdaCommand *cmd = g_object_new (gda_command_get_type (), NULL);
	cmd->text = g_strdup (text);
	return cmd;
}

GdaTransaction *
gda_transaction_new (const char *name)
{
	GdaTransaction *xaction = g_object_new (gda_transaction_get_type (), NULL);
	xaction->name = g_strdup (name);
	return xaction;
}

GdaError *
gda_error_new (const char *description)
{
	GdaError *error = g_object_new (gda_error_get_type (), NULL);
	error->description = g_strdup (description);
	return error;
}

const char *gda_error_get_description (GdaError *error) { return error->description; }

int gda_data_model_get_n_columns (GdaDataModel *model) { return model->columns->len; }
int gda_data_model_get_n_rows (GdaDataModel *model) { return model->rows->len; }

const char *
gda_data_model_get_column_title (GdaDataModel *model, int col)
{
	return col >= 0 && col < (int) model->columns->len ? g_ptr_array_index (model->columns, col) : NULL;
}

const char *
gda_data_model_get_value_at (GdaDataModel *model, int col, int row)
{
	if (col < 0 || col >= (int) model->columns->len || row < 0 || row >= (int) model->rows->len)
		return NULL;
	return g_ptr_array_index ((GPtrArray *) g_ptr_array_index (model->rows, row), col);
}

/* Steps stmt through: a model of its columns and rows, with sqlite3_step's last answer in rc. */
static GdaDataModel *
step_into_model (sqlite3_stmt *stmt, int *rc)
{
	GdaDataModel *model = g_object_new (gda_data_model_get_type (), NULL);

	model->columns = g_ptr_array_new_with_free_func (g_free);
	model->rows = g_ptr_array_new_with_free_func ((GDestroyNotify) g_ptr_array_unref);
	for (int i = 0; i < sqlite3_column_count (stmt); i++)
		g_ptr_array_add (model->columns, g_strdup (sqlite3_column_name (stmt, i)));
	while ((*rc = sqlite3_step (stmt)) == SQLITE_ROW) {
		GPtrArray *row = g_ptr_array_new_with_free_func (g_free);
		for (int i = 0; i < sqlite3_column_count (stmt); i++)
			g_ptr_array_add (row, g_strdup ((const char *) sqlite3_column_text (stmt, i)));
		g_ptr_array_add (model->rows, row);
	}
	return model;
}

/* The connection */

typedef struct {
	GObject parent;
	GdaClient *client;
	GdaServerProvider *provider;
	char *dsn, *username, *password, *cnc_string;
	char *dir;		/* the folder of the database files */
	char *database;		/* the open database's file name */
	int options;
	sqlite3 *db;
	GList *errors;
} GdaConnection;

typedef struct {
	GObjectClass parent_class;
	void (*error) (GdaConnection *cnc, GList *error_list);
} GdaConnectionClass;

enum { GDA_CONNECTION_OPTIONS_READ_ONLY = 1 << 0 };

enum { FEATURE_AGGREGATES, FEATURE_BLOBS, FEATURE_INDEXES, FEATURE_INHERITANCE, FEATURE_NAMESPACES,
       FEATURE_PROCEDURES, FEATURE_SEQUENCES, FEATURE_SQL, FEATURE_TRANSACTIONS, FEATURE_TRIGGERS,
       FEATURE_USERS, FEATURE_VIEWS, FEATURE_XML_QUERIES };

enum { SCHEMA_AGGREGATES, SCHEMA_DATABASES, SCHEMA_FIELDS, SCHEMA_INDEXES, SCHEMA_LANGUAGES,
       SCHEMA_NAMESPACES, SCHEMA_PARENT_TABLES, SCHEMA_PROCEDURES, SCHEMA_SEQUENCES, SCHEMA_TABLES,
       SCHEMA_TRIGGERS, SCHEMA_TYPES, SCHEMA_USERS, SCHEMA_VIEWS };

static guint error_signal;

G_DEFINE_TYPE (GdaConnection, gda_connection, G_TYPE_OBJECT)

/* The default "error" handler keeps the errors, which Errors lists. */
static void
gda_connection_real_error (GdaConnection *cnc, GList *error_list)
{
	for (GList *l = error_list; l; l = l->next)
		cnc->errors = g_list_append (cnc->errors, g_object_ref (l->data));
}

static void
gda_connection_finalize (GObject *object)
{
	GdaConnection *cnc = (GdaConnection *) object;

	if (cnc->db)
		sqlite3_close (cnc->db);
	g_list_free_full (cnc->errors, g_object_unref);
	if (cnc->client)
		g_object_unref (cnc->client);
	if (cnc->provider)
		g_object_unref (cnc->provider);
	g_free (cnc->dsn);
	g_free (cnc->username);
	g_free (cnc->password);
	g_free (cnc->cnc_string);
	g_free (cnc->dir);
	g_free (cnc->database);
	G_OBJECT_CLASS (gda_connection_parent_class)->finalize (object);
}

static void
gda_connection_class_init (GdaConnectionClass *klass)
{
	G_OBJECT_CLASS (klass)->finalize = gda_connection_finalize;
	klass->error = gda_connection_real_error;
	error_signal = g_signal_new ("error", G_TYPE_FROM_CLASS (klass), G_SIGNAL_RUN_LAST,
				     G_STRUCT_OFFSET (GdaConnectionClass, error), NULL, NULL, NULL,
				     G_TYPE_NONE, 1, G_TYPE_POINTER);
}

static void gda_connection_init (GdaConnection *cnc) {}

void
gda_connection_add_error_list (GdaConnection *cnc, GList *error_list)
{
	g_signal_emit (cnc, error_signal, 0, error_list);
}

void
gda_connection_add_error (GdaConnection *cnc, GdaError *error)
{
	GList list = { error, NULL, NULL };
	gda_connection_add_error_list (cnc, &list);
}

static void
report (GdaConnection *cnc, const char *description)
{
	GdaError *error = gda_error_new (description);
	gda_connection_add_error (cnc, error);
	g_object_unref (error);
}

static gboolean
check_open (GdaConnection *cnc)
{
	if (!cnc->db)
		report (cnc, "The connection is closed");
	return cnc->db != NULL;
}

/* Opens name in the connection's folder, creating it only where create is set. */
static sqlite3 *
open_database (GdaConnection *cnc, const char *name, gboolean create)
{
	char *path = g_build_filename (cnc->dir, name, NULL);
	int flags = (cnc->options & GDA_CONNECTION_OPTIONS_READ_ONLY) ? SQLITE_OPEN_READONLY
		: SQLITE_OPEN_READWRITE | (create ? SQLITE_OPEN_CREATE : 0);
	sqlite3 *db = NULL;

	if (sqlite3_open_v2 (path, &db, flags, NULL) != SQLITE_OK) {
		report (cnc, db ? sqlite3_errmsg (db) : "out of memory");
		sqlite3_close (db);
		db = NULL;
	}
	g_free (path);
	return db;
}

static void
set_database (GdaConnection *cnc, sqlite3 *db, const char *name)
{
	if (cnc->db)
		sqlite3_close (cnc->db);
	cnc->db = db;
	g_free (cnc->database);
	cnc->database = g_strdup (name);
	g_free (cnc->cnc_string);
	cnc->cnc_string = g_strdup_printf ("DB_DIR=%s;DB_NAME=%s", cnc->dir, name);
}

GdaConnection *
gda_connection_new (GdaClient *client, GdaServerProvider *provider, const char *dsn,
		    const char *username, const char *password, int options)
{
	GdaConnection *cnc = g_object_new (gda_connection_get_type (), NULL);
	char *name = g_path_get_basename (dsn);

	cnc->client = client ? g_object_ref (client) : NULL;
	cnc->provider = provider ? g_object_ref (provider) : NULL;
	cnc->dsn = g_strdup (dsn);
	cnc->username = g_strdup (username);
	cnc->password = g_strdup (password);
	cnc->options = options;
	cnc->dir = g_path_get_dirname (dsn);
	set_database (cnc, open_database (cnc, name, TRUE), name);
	g_free (name);
	return cnc;
}

gboolean
gda_connection_close (GdaConnection *cnc)
{
	if (cnc->db)
		sqlite3_close (cnc->db);
	cnc->db = NULL;
	return TRUE;
}

gboolean gda_connection_is_open (GdaConnection *cnc) { return cnc->db != NULL; }
const char *gda_connection_get_dsn (GdaConnection *cnc) { return cnc->dsn; }
const char *gda_connection_get_cnc_string (GdaConnection *cnc) { return cnc->cnc_string; }
const char *gda_connection_get_database (GdaConnection *cnc) { return cnc->database; }
const char *gda_connection_get_username (GdaConnection *cnc) { return cnc->username; }
const char *gda_connection_get_password (GdaConnection *cnc) { return cnc->password; }
const char *gda_connection_get_server_version (GdaConnection *cnc) { return sqlite3_libversion (); }
int gda_connection_get_options (GdaConnection *cnc) { return cnc->options; }
GList *gda_connection_get_errors (GdaConnection *cnc) { return cnc->errors; }
GdaClient *gda_connection_get_client (GdaConnection *cnc) { return cnc->client; }

const char *
gda_connection_get_provider (GdaConnection *cnc)
{
	return cnc->provider ? cnc->provider->name : NULL;
}

void
gda_connection_set_client (GdaConnection *cnc, GdaClient *client)
{
	g_object_ref (client);
	if (cnc->client)
		g_object_unref (cnc->client);
	cnc->client = client;
}

/* Runs the statements of sql (only the first where single is set): a data model for each, in
 * order, and the count of changed rows. On a failure the error is reported and NULL returned. */
static GList *
run (GdaConnection *cnc, const char *sql, gboolean single, int *changes)
{
	GList *models = NULL;
	const char *tail = sql;

	*changes = 0;
	if (!check_open (cnc))
		return NULL;
	while (tail && *tail) {
		sqlite3_stmt *stmt = NULL;
		int rc;

		if (sqlite3_prepare_v2 (cnc->db, tail, -1, &stmt, &tail) != SQLITE_OK)
			goto failed;
		if (!stmt)	/* only blanks or a comment were left */
			break;
		models = g_list_append (models, step_into_model (stmt, &rc));
		if (!sqlite3_stmt_readonly (stmt))
			*changes += sqlite3_changes (cnc->db);
		sqlite3_finalize (stmt);
		if (rc != SQLITE_DONE)
			goto failed;
		if (single)
			break;
	}
	return models;
failed:
	report (cnc, sqlite3_errmsg (cnc->db));
	g_list_free_full (models, g_object_unref);
	return NULL;
}

GList *
gda_connection_execute_command (GdaConnection *cnc, GdaCommand *cmd, GdaParameterList *params)
{
	int changes;
	return run (cnc, cmd->text, FALSE, &changes);
}

GdaDataModel *
gda_connection_execute_single_command (GdaConnection *cnc, GdaCommand *cmd, GdaParameterList *params)
{
	int changes;
	GList *models = run (cnc, cmd->text, TRUE, &changes);
	GdaDataModel *model = models ? models->data : NULL;
	g_list_free (models);
	return model;
}

int
gda_connection_execute_non_query (GdaConnection *cnc, GdaCommand *cmd, GdaParameterList *params)
{
	int changes;
	GList *models = run (cnc, cmd->text, FALSE, &changes);
	if (!models)
		return -1;
	g_list_free_full (models, g_object_unref);
	return changes;
}

static gboolean
exec (GdaConnection *cnc, const char *sql)
{
	if (!check_open (cnc))
		return FALSE;
	if (sqlite3_exec (cnc->db, sql, NULL, NULL, NULL) != SQLITE_OK) {
		report (cnc, sqlite3_errmsg (cnc->db));
		return FALSE;
	}
	return TRUE;
}

gboolean gda_connection_begin_transaction (GdaConnection *cnc, GdaTransaction *xaction) { return exec (cnc, "BEGIN"); }
gboolean gda_connection_commit_transaction (GdaConnection *cnc, GdaTransaction *xaction) { return exec (cnc, "COMMIT"); }
gboolean gda_connection_rollback_transaction (GdaConnection *cnc, GdaTransaction *xaction) { return exec (cnc, "ROLLBACK"); }

gboolean
gda_connection_create_database (GdaConnection *cnc, const char *name)
{
	char *path = g_build_filename (cnc->dir, name, NULL);
	gboolean exists = g_file_test (path, G_FILE_TEST_EXISTS);
	sqlite3 *db = NULL;

	g_free (path);
	if (exists) {
		report (cnc, "The database exists already");
		return FALSE;
	}
	db = open_database (cnc, name, TRUE);
	/* SQLite writes the file with its first page */
	if (db && sqlite3_exec (db, "PRAGMA user_version = 0; VACUUM", NULL, NULL, NULL) != SQLITE_OK)
		report (cnc, sqlite3_errmsg (db));
	sqlite3_close (db);
	return db != NULL;
}

gboolean
gda_connection_drop_database (GdaConnection *cnc, const char *name)
{
	char *path = g_build_filename (cnc->dir, name, NULL);
	gboolean ok = FALSE;

	if (cnc->db && g_strcmp0 (name, cnc->database) == 0)
		report (cnc, "The database is in use");
	else if (g_remove (path) != 0)
		report (cnc, g_strerror (errno));
	else
		ok = TRUE;
	g_free (path);
	return ok;
}

gboolean
gda_connection_change_database (GdaConnection *cnc, const char *name)
{
	sqlite3 *db = open_database (cnc, name, FALSE);

	if (!db)
		return FALSE;
	set_database (cnc, db, name);
	return TRUE;
}

gboolean
gda_connection_supports (GdaConnection *cnc, int feature)
{
	switch (feature) {
	case FEATURE_AGGREGATES: case FEATURE_BLOBS: case FEATURE_INDEXES: case FEATURE_SQL:
	case FEATURE_TRANSACTIONS: case FEATURE_TRIGGERS: case FEATURE_VIEWS:
		return TRUE;
	default:
		return FALSE;
	}
}

/* The schemas SQLite lists in sqlite_master, one row a name; NULL for those it does not serve. */
GdaDataModel *
gda_connection_get_schema (GdaConnection *cnc, int schema, GdaParameterList *params)
{
	const char *type = schema == SCHEMA_TABLES ? "table" : schema == SCHEMA_VIEWS ? "view"
		: schema == SCHEMA_INDEXES ? "index" : schema == SCHEMA_TRIGGERS ? "trigger" : NULL;
	sqlite3_stmt *stmt = NULL;
	GdaDataModel *model;
	int rc;

	if (!type || !check_open (cnc))
		return NULL;
	if (sqlite3_prepare_v2 (cnc->db, "SELECT name FROM sqlite_master WHERE type = ? AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\' ORDER BY name",
				-1, &stmt, NULL) != SQLITE_OK) {
		report (cnc, sqlite3_errmsg (cnc->db));
		return NULL;
	}
	sqlite3_bind_text (stmt, 1, type, -1, SQLITE_STATIC);
	model = step_into_model (stmt, &rc);
	sqlite3_finalize (stmt);
	return model;
}

gboolean
gda_connection_create_blob (GdaConnection *cnc, void *blob)
{
	return cnc->db != NULL;
}
