/*
 * Tests the Gda connection against SQLite files. xUnit makes a new instance for each test, so
 * every test gets its own temporary directory, and Dispose removes that directory. Open builds a
 * connection on a file in that directory. Run, Column and Names wrap the calls the tests repeat.
 * The tests cover connection properties, multi-statement commands, error reporting, transactions,
 * creating and dropping database files, schema queries, read-only mode, and a subclass that
 * overrides the error class handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Gda;
using Xunit;

public class ConnectionTests : IDisposable {

	/// <summary>
	/// Created by the field initializer, so each test instance has a fresh, empty directory.
	/// </summary>
	string dir = Directory.CreateTempSubdirectory ("gda").FullName;
	ParameterList none = new ParameterList ();

	public void Dispose ()
	{
		Directory.Delete (dir, true);
	}

	Connection Open (string name, ConnectionOptions options = ConnectionOptions.None)
	{
		// Dsn is the full path while Database is only the file name, as the first test asserts.
		return new Connection (new Client (), new ServerProvider (), Path.Combine (dir, name), "ann", "secret", options);
	}

	int Run (Connection cnc, string sql)
	{
		// Returns the number of rows changed, summed over statements, or -1 when the statement
		// fails or the connection is closed.
		return cnc.ExecuteNonQuery (new Command (sql), none);
	}

	static List<string> Column (DataModel model, int col)
	{
		List<string> values = new List<string> ();
		// Reads one column for every row in order; SQL NULL cells are added as null.
		for (int row = 0; row < model.NRows; row++)
			values.Add (model.GetValueAt (col, row));
		return values;
	}

	List<string> Names (Connection cnc)
	{
		// Needs a table named item; ORDER BY keeps the returned list in a fixed order.
		return Column (cnc.ExecuteSingleCommand (new Command ("SELECT name FROM item ORDER BY name"), none), 0);
	}

	[Fact]
	public void OpenCreateInsertAndReadRowsBack ()
	{
		Connection cnc = Open ("shop.db");
		Assert.True (cnc.IsOpen);
		Assert.Equal ("shop.db", cnc.Database);
		Assert.Equal (Path.Combine (dir, "shop.db"), cnc.Dsn);
		Assert.Equal ("ann", cnc.Username);
		Assert.Equal ("secret", cnc.Password);
		Assert.Equal ("SQLite", cnc.Provider);
		Assert.StartsWith ("3.", cnc.ServerVersion);
		Assert.Contains ("shop.db", cnc.CncString);
		Assert.Equal (ConnectionOptions.None, cnc.Options);
		Assert.True (cnc.Supports (ConnectionFeature.Transactions));
		Assert.False (cnc.Supports (ConnectionFeature.Procedures));
		Client client = new Client ();
		cnc.Client = client;
		Assert.Same (client, cnc.Client);

		Assert.Equal (0, Run (cnc, "CREATE TABLE item (name TEXT, price INTEGER)"));
		// The two INSERT statements in one command add one row each, so the count is 2.
		Assert.Equal (2, Run (cnc, "INSERT INTO item VALUES ('pen', 2); INSERT INTO item VALUES ('ink', NULL)"));
		// ExecuteCommand returns one DataModel per statement, here the rows and then the count.
		GLib.List results = cnc.ExecuteCommand (new Command ("SELECT name, price FROM item ORDER BY name; SELECT count(*) AS n FROM item"), none);
		Assert.Equal (2, results.Count);
		DataModel items = (DataModel) results [0];
		Assert.Equal (2, items.NColumns);
		Assert.Equal ("price", items.GetColumnTitle (1));
		Assert.Equal (new[] { "ink", "pen" }, Column (items, 0));
		// The ink row has a NULL price and comes back as null, while pen's price of 2 comes back
		// as the text "2".
		Assert.Equal (new[] { null, "2" }, Column (items, 1));
		Assert.Equal ("2", ((DataModel) results [1]).GetValueAt (0, 0));
		Assert.Equal (0, cnc.Errors.Count);

		Assert.True (cnc.Close ());
		Assert.False (cnc.IsOpen);
	}

	[Fact]
	public void FailingStatementRaisesErrorWithSQLiteMessage ()
	{
		Connection cnc = Open ("shop.db");
		List<string> reported = new List<string> ();
		cnc.Error += (o, args) => reported.Add (((Error) args.ErrorList [0]).Description);

		// Each failure raises Error with a one-element list. A null single result and an empty
		// result list are what failure looks like for the other two calls.
		Assert.Equal (-1, Run (cnc, "INSERT INTO missing VALUES (1)"));
		Assert.Null (cnc.ExecuteSingleCommand (new Command ("SELEC 1"), none));
		Assert.Equal (0, cnc.ExecuteCommand (new Command ("SELECT * FROM missing"), none).Count);
		Assert.Equal (new[] { "no such table: missing", "near \"SELEC\": syntax error", "no such table: missing" }, reported);
		Assert.Equal (3, cnc.Errors.Count);
		Assert.Equal ("no such table: missing", ((Error) cnc.Errors [0]).Description);

		// AddError raises Error too, so a caller's own error reaches the same handlers.
		cnc.AddError (new Error ("from the caller"));
		Assert.Equal ("from the caller", reported [3]);
		cnc.Close ();
		// A closed connection refuses to run, returns -1 and reports the closed state through
		// Error.
		Assert.Equal (-1, Run (cnc, "SELECT 1"));
		Assert.Equal ("The connection is closed", reported [4]);
	}

	[Fact]
	public void RollbackUndoesAndCommitKeeps ()
	{
		Connection cnc = Open ("shop.db");
		Run (cnc, "CREATE TABLE item (name TEXT)");
		Transaction xaction = new Transaction ("t");

		Assert.True (cnc.BeginTransaction (xaction));
		Run (cnc, "INSERT INTO item VALUES ('lost')");
		Assert.True (cnc.RollbackTransaction (xaction));
		Assert.True (cnc.BeginTransaction (xaction));
		Run (cnc, "INSERT INTO item VALUES ('kept')");
		Assert.True (cnc.CommitTransaction (xaction));
		// After the commit no transaction is open, so committing the same one again fails.
		Assert.False (cnc.CommitTransaction (xaction));

		// A second connection reads the file, so only the committed row is seen: the rolled-back
		// row is gone.
		Assert.Equal (new[] { "kept" }, Names (Open ("shop.db")));
	}

	[Fact]
	public void CreateChangeToAndDropDatabase ()
	{
		Connection cnc = Open ("shop.db");
		Assert.True (cnc.CreateDatabase ("archive.db"));
		Assert.True (File.Exists (Path.Combine (dir, "archive.db")));
		// Creating fails when the file exists, and changing fails when it does not.
		Assert.False (cnc.CreateDatabase ("archive.db"));
		Assert.False (cnc.ChangeDatabase ("nowhere.db"));

		Assert.True (cnc.ChangeDatabase ("archive.db"));
		Assert.Equal ("archive.db", cnc.Database);
		Run (cnc, "CREATE TABLE item (name TEXT); INSERT INTO item VALUES ('old')");
		Assert.Equal (new[] { "old" }, Names (Open ("archive.db")));
		// The database in use cannot be dropped. Once the connection has changed back to shop.db,
		// the drop succeeds and deletes the file.
		Assert.False (cnc.DropDatabase ("archive.db"));

		Assert.True (cnc.ChangeDatabase ("shop.db"));
		Assert.True (cnc.DropDatabase ("archive.db"));
		Assert.False (File.Exists (Path.Combine (dir, "archive.db")));
	}

	[Fact]
	public void TablesSchemaListsTablesAndUnservedSchemaIsNull ()
	{
		Connection cnc = Open ("shop.db");
		// Table b is created before a, yet the Tables schema lists a then b, and the view v
		// appears only under Views.
		Run (cnc, "CREATE TABLE b (x); CREATE TABLE a (x); CREATE VIEW v AS SELECT x FROM a");
		DataModel tables = cnc.GetSchema (ConnectionSchema.Tables, none);
		Assert.Equal ("name", tables.GetColumnTitle (0));
		Assert.Equal (new[] { "a", "b" }, Column (tables, 0));
		Assert.Equal (new[] { "v" }, Column (cnc.GetSchema (ConnectionSchema.Views, none), 0));
		// A schema the provider does not serve gives null rather than an empty model.
		Assert.Null (cnc.GetSchema (ConnectionSchema.Users, none));
	}

	[Fact]
	public void ReadOnlyRefusesAWrite ()
	{
		// The table is created through a separate writable connection before the read-only one
		// opens the same file.
		Run (Open ("shop.db"), "CREATE TABLE item (name TEXT)");
		Connection cnc = Open ("shop.db", ConnectionOptions.ReadOnly);
		Assert.Equal (ConnectionOptions.ReadOnly, cnc.Options);
		Assert.Equal (-1, Run (cnc, "INSERT INTO item VALUES ('x')"));
		Assert.Equal ("attempt to write a readonly database", ((Error) cnc.Errors [0]).Description);
		Assert.Empty (Names (cnc));
	}

	class LoggingConnection : Connection {
		public List<int> Seen = new List<int> ();
		/// <summary>
		/// The static field initializer runs before the static constructor body, so gtype is
		/// already registered when OverrideError uses it.
		/// </summary>
		static GLib.GType gtype = RegisterGType (typeof (LoggingConnection));

		static LoggingConnection ()
		{
			OverrideError (gtype);
		}

		/// <summary>
		/// Passing the registered type makes the native instance an instance of the subclass type,
		/// so the overridden class handler is used.
		/// </summary>
		public LoggingConnection () : base (gtype) {}

		/// <summary>
		/// Records the size of each error list, then chains so the parent handler still stores the
		/// errors.
		/// </summary>
		protected override void OnError (GLib.List error_list)
		{
			Seen.Add (error_list.Count);
			base.OnError (error_list);
		}
	}

	[Fact]
	public void SubclassOnErrorRunsAndChainsToTheParentHandler ()
	{
		LoggingConnection cnc = new LoggingConnection ();
		// In GObject's layout the reference count follows the class pointer, so this reads the
		// native ref count before errors are added.
		int refs = Marshal.ReadInt32 (cnc.Handle, IntPtr.Size);
		cnc.AddError (new Error ("first"));
		Assert.Equal (new[] { 1 }, cnc.Seen);
		// the parent's handler keeps the errors
		Assert.Equal ("first", ((Error) cnc.Errors [0]).Description);
		// chaining leaves no reference to the connection behind
		Assert.Equal (refs, Marshal.ReadInt32 (cnc.Handle, IntPtr.Size));
	}
}
