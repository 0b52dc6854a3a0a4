/*
 * Wraps a native libgda connection in a managed GLib.Object subclass, and forwards each method and
 * property to a gda-2 entry point using the wrapper's Handle. Results are converted on the way
 * back: strings by ANSI marshalling, object pointers through GLib.Object.GetObject, list pointers
 * into GLib.List, and ints cast to enums. The native "error" signal reaches managed code in two
 * ways. Subscribers attach through the Error event, which keeps one signal callback per instance
 * in the Signals table. Subclasses can also override the native "error" method so that emissions
 * land in OnError. The forwarding members rely on Handle pointing at a live native connection set
 * up by a constructor.
 */
namespace Gda {

	using System;
	using System.Collections;
	using System.Runtime.InteropServices;

	public class Connection : GLib.Object {

		/// <summary>
		/// Maps a signal name to the SignalCallback that links native emissions to managed
		/// delegates. Only the "error" key is used, and it is removed when its last handler goes.
		/// </summary>
		private Hashtable Signals = new Hashtable ();

		protected Connection(GLib.GType gtype) : base(gtype) {}

		/// <summary>
		/// Wraps an existing native pointer instead of creating a new connection.
		/// </summary>
		public Connection(IntPtr raw) : base(raw) {}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_new(IntPtr client, IntPtr provider, string dsn, string username, string password, int options);

		/// <summary>
		/// Creates the native connection, passing options as its integer value; client and provider
		/// must be non-null because their Handle is read.
		/// </summary>
		public Connection (Gda.Client client, Gda.ServerProvider provider, string dsn, string username, string password, Gda.ConnectionOptions options) 
		{
			Raw = gda_connection_new(client.Handle, provider.Handle, dsn, username, password, (int) options);
		}

		protected Connection() {}

		/// <summary>
		/// Kept in a static field so the delegate handed to native code stays reachable for as long
		/// as an override can call it; it is built once and shared by every overridden type.
		/// </summary>
		static ErrorDelegate ErrorCallback;

		/// <summary>
		/// Native entry point for the overridden "error" method: finds the managed Connection for
		/// cnc and calls the virtual OnError, so a subclass override runs.
		/// </summary>
		static void error_cb (IntPtr cnc, IntPtr error_list)
		{
			Connection cnct = GLib.Object.GetObject (cnc, false) as Connection;
			cnct.OnError (new GLib.List(error_list)); 
		}

		/// <summary>
		/// A subclass passes its own GType here so that native "error" emissions on that type are
		/// routed through error_cb into its OnError.
		/// </summary>
		protected static void OverrideError (GLib.GType gtype)
		{
			if (ErrorCallback == null)
				ErrorCallback = new ErrorDelegate (error_cb);
			OverrideVirtualMethod (gtype, "error", ErrorCallback);
		}
		

		[GLib.Signal("error")]
		public event Gda.ErrorHandler Error {
			add { 
				// The first subscriber creates the native signal connection; later ones only add
				// their delegate to the existing callback.
				if (EventList ["error"] == null) {
					Signals["error"]	= new GdaSharp.voidObjectListSignal (this, Handle, "error", value, typeof(global::Gda.ErrorArgs));
				} else {
					((GtkSharp.SignalCallback) Signals["error"]).AddDelegate (value);
				}
				// Recorded after the connect step, so on the first add the null check above still
				// saw no handler.
				EventList.AddHandler("error", value);
			}
			remove {
				// Taken out of EventList first, so the check below can tell whether this was the
				// last handler.
				EventList.RemoveHandler("error", value);
				GtkSharp.SignalCallback sig = (Signals ["error"] as GtkSharp.SignalCallback);
				// Nothing was ever connected, so there is nothing to disconnect.
				if (sig == null) return;
				sig.RemoveDelegate (value);
				// Once the last handler is gone, the callback is disposed and dropped from
				// Signals, so a later add connects again from scratch.
				if (EventList["error"] == null) {
					Signals.Remove ("error");
					sig.Dispose ();
				}
			}
		}
		
		/// <summary>
		/// Default behaviour chains to the parent class's native handler. It packs a two-element
		/// GValue array (vals[0] is this instance, vals[1] the error list, instance first as
		/// chaining requires), calls g_signal_chain_from_overridden, then disposes each temporary
		/// GValue and the array.
		/// </summary>
		protected virtual void OnError(GLib.List error_list)
		{
			GLib.ValueArray inst_and_params = new GLib.ValueArray (1 + 1);
			GLib.Value[] vals = new GLib.Value [1 + 1];
			vals [0] = new GLib.Value(this);
			inst_and_params.Append (vals [0]);
			vals [1] = new GLib.Value(error_list);
			inst_and_params.Append (vals [1]);
			g_signal_chain_from_overridden (inst_and_params.ArrayPtr, IntPtr.Zero);
			foreach (GLib.Value v in vals)
				v.Dispose ();
			inst_and_params.Dispose ();
		}
		
		/// <summary>
		/// Shape of the native callback: the connection pointer and a pointer to the list of
		/// errors.
		/// </summary>
		delegate void ErrorDelegate (IntPtr cnc, IntPtr error_list);

		[DllImport("gda-2")]
		static extern bool gda_connection_rollback_transaction(IntPtr raw, IntPtr xaction);

		public bool RollbackTransaction(Gda.Transaction xaction) {
			bool raw_ret = gda_connection_rollback_transaction(Handle, xaction.Handle);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_type();

		/// <summary>
		/// Hides the base GType property and asks the native library for the type id on every read.
		/// </summary>
		public static new GLib.GType GType { 
			get {
				IntPtr raw_ret = gda_connection_get_type();
				GLib.GType ret = new GLib.GType(raw_ret);
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_begin_transaction(IntPtr raw, IntPtr xaction);

		/// <summary>
		/// Returns the native success flag unchanged; xaction must be non-null since its Handle is
		/// read. Commit and rollback follow the same pattern.
		/// </summary>
		public bool BeginTransaction(Gda.Transaction xaction) {
			bool raw_ret = gda_connection_begin_transaction(Handle, xaction.Handle);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_cnc_string(IntPtr raw);

		/// <summary>
		/// Copies the native string with ANSI decoding, and a zero pointer gives null; the other
		/// string properties below work the same way.
		/// </summary>
		public string CncString { 
			get {
				IntPtr raw_ret = gda_connection_get_cnc_string(Handle);
				string ret = Marshal.PtrToStringAnsi(raw_ret);
				return ret;
			}
		}


		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_errors(IntPtr raw);

		/// <summary>
		/// Wraps the returned pointer in a GLib.List with no zero check.
		/// </summary>
		public GLib.List Errors { 
			get {
				IntPtr raw_ret = gda_connection_get_errors(Handle);
				GLib.List ret = new GLib.List(raw_ret);
				return ret;
			}
		}


		[DllImport("gda-2")]
		static extern int gda_connection_get_options(IntPtr raw);

		/// <summary>
		/// Cast directly from the native int, so bits not named in ConnectionOptions pass through
		/// unchanged.
		/// </summary>
		public Gda.ConnectionOptions Options { 
			get {
				int raw_ret = gda_connection_get_options(Handle);
				Gda.ConnectionOptions ret = (Gda.ConnectionOptions) raw_ret;
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_dsn(IntPtr raw);

		public string Dsn { 
			get {
				IntPtr raw_ret = gda_connection_get_dsn(Handle);
				string ret = Marshal.PtrToStringAnsi(raw_ret);
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_database(IntPtr raw);

		public string Database { 
			get {
				IntPtr raw_ret = gda_connection_get_database(Handle);
				string ret = Marshal.PtrToStringAnsi(raw_ret);
				return ret;
			}
		}
		[DllImport("gda-2")]
		static extern int gda_connection_execute_non_query(IntPtr raw, IntPtr cmd, IntPtr parms);

		/// <summary>
		/// Returns the native int result as is; cmd and parms must both be non-null because their
		/// handles are read.
		/// </summary>
		public int ExecuteNonQuery(Gda.Command cmd, Gda.ParameterList parms) {
			int raw_ret = gda_connection_execute_non_query(Handle, cmd.Handle, parms.Handle);
			int ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_username(IntPtr raw);

		public string Username { 
			get {
				IntPtr raw_ret = gda_connection_get_username(Handle);
				string ret = Marshal.PtrToStringAnsi(raw_ret);
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_change_database(IntPtr raw, string name);

		public bool ChangeDatabase(string name) {
			bool raw_ret = gda_connection_change_database(Handle, name);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_drop_database(IntPtr raw, string name);

		public bool DropDatabase(string name) {
			bool raw_ret = gda_connection_drop_database(Handle, name);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_client(IntPtr raw);

		[DllImport("gda-2")]
		static extern void gda_connection_set_client(IntPtr raw, IntPtr client);

		/// <summary>
		/// The getter maps a zero pointer to null and otherwise returns the managed wrapper; the
		/// setter needs a non-null value.
		/// </summary>
		public Gda.Client Client { 
			get {
				IntPtr raw_ret = gda_connection_get_client(Handle);
				Gda.Client ret = raw_ret == IntPtr.Zero ? null : (Gda.Client) GLib.Object.GetObject (raw_ret);
				return ret;
			}
			set {
				gda_connection_set_client(Handle, value.Handle);
			}
		}

		[DllImport("gda-2")]
		static extern void gda_connection_add_error_list(IntPtr raw, IntPtr error_list);

		public void AddErrorList(GLib.List error_list) {
			gda_connection_add_error_list(Handle, error_list.Handle);
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_password(IntPtr raw);

		public string Password { 
			get {
				IntPtr raw_ret = gda_connection_get_password(Handle);
				string ret = Marshal.PtrToStringAnsi(raw_ret);
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_commit_transaction(IntPtr raw, IntPtr xaction);

		public bool CommitTransaction(Gda.Transaction xaction) {
			bool raw_ret = gda_connection_commit_transaction(Handle, xaction.Handle);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_is_open(IntPtr raw);

		/// <summary>
		/// Queried from native code on each read, not cached.
		/// </summary>
		public bool IsOpen { 
			get {
				bool raw_ret = gda_connection_is_open(Handle);
				bool ret = raw_ret;
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern void gda_connection_add_error(IntPtr raw, IntPtr error);

		public void AddError(Gda.Error error) {
			gda_connection_add_error(Handle, error.Handle);
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_create_database(IntPtr raw, string name);

		public bool CreateDatabase(string name) {
			bool raw_ret = gda_connection_create_database(Handle, name);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_supports(IntPtr raw, int feature);

		/// <summary>
		/// feature is passed as its integer value.
		/// </summary>
		public bool Supports(Gda.ConnectionFeature feature) {
			bool raw_ret = gda_connection_supports(Handle, (int) feature);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_execute_single_command(IntPtr raw, IntPtr cmd, IntPtr parms);

		/// <summary>
		/// A zero pointer from native code gives null; otherwise the GetObject wrapper is cast to
		/// DataModel.
		/// </summary>
		public Gda.DataModel ExecuteSingleCommand(Gda.Command cmd, Gda.ParameterList parms) {
			IntPtr raw_ret = gda_connection_execute_single_command(Handle, cmd.Handle, parms.Handle);
			Gda.DataModel ret = raw_ret == IntPtr.Zero ? null : (Gda.DataModel) GLib.Object.GetObject(raw_ret);
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_server_version(IntPtr raw);

		public string ServerVersion { 
			get {
				IntPtr raw_ret = gda_connection_get_server_version(Handle);
				string ret = Marshal.PtrToStringAnsi(raw_ret);
				return ret;
			}
		}

		[DllImport("gda-2")]
		static extern bool gda_connection_close(IntPtr raw);

		public bool Close() {
			bool raw_ret = gda_connection_close(Handle);
			bool ret = raw_ret;
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_execute_command(IntPtr raw, IntPtr cmd, IntPtr parms);

		/// <summary>
		/// The native list is wrapped as GLib.List; unlike ExecuteSingleCommand, there is no zero
		/// check.
		/// </summary>
		public GLib.List ExecuteCommand(Gda.Command cmd, Gda.ParameterList parms) {
			IntPtr raw_ret = gda_connection_execute_command(Handle, cmd.Handle, parms.Handle);
			GLib.List ret = new GLib.List(raw_ret);
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_schema(IntPtr raw, int schema, IntPtr parms);

		/// <summary>
		/// schema is passed as its integer value, and the result is mapped to null or a DataModel
		/// as in ExecuteSingleCommand.
		/// </summary>
		public Gda.DataModel GetSchema(Gda.ConnectionSchema schema, Gda.ParameterList parms) {
			IntPtr raw_ret = gda_connection_get_schema(Handle, (int) schema, parms.Handle);
			Gda.DataModel ret = raw_ret == IntPtr.Zero ? null : (Gda.DataModel) GLib.Object.GetObject(raw_ret);
			return ret;
		}

		[DllImport("gda-2")]
		static extern IntPtr gda_connection_get_provider(IntPtr raw);

		public string Provider { 
			get {
				IntPtr raw_ret = gda_connection_get_provider(Handle);
				string ret = Marshal.PtrToStringAnsi(raw_ret);
				return ret;
			}
		}
		[DllImport("gda-2")]
		static extern bool gda_connection_create_blob(IntPtr raw, ref Gda.Blob blob);

		/// <summary>
		/// blob is passed by reference, so native code can write into it and the caller sees the
		/// updated value.
		/// </summary>
		public bool CreateBlob(ref Gda.Blob blob) {
			bool raw_ret = gda_connection_create_blob(Handle, ref blob);
			bool ret = raw_ret;
			return ret;
		}
		
	}
}
