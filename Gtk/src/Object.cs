namespace GLib {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Managed wrapper over a native GObject. Each native handle has at most one live wrapper,
	/// kept in a table until the wrapper is disposed or the native object is finalized.
	/// </summary>
	public class Object : IDisposable {

		IntPtr _obj;
		bool owned;
		EventHandlerList event_list;

		static Dictionary<IntPtr, WeakReference> Objects = new Dictionary<IntPtr, WeakReference> ();
		static Dictionary<IntPtr, System.Type> Types = new Dictionary<IntPtr, System.Type> ();
		static HashSet<Assembly> ScannedAssemblies = new HashSet<Assembly> ();

		delegate void WeakNotify (IntPtr data, IntPtr where_the_object_was);
		static WeakNotify NotifyCallback = new WeakNotify (notify_cb);

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_object_new (IntPtr gtype, IntPtr dummy);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_object_unref (IntPtr raw);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_object_weak_ref (IntPtr raw, WeakNotify notify, IntPtr data);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_object_weak_unref (IntPtr raw, WeakNotify notify, IntPtr data);

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_object_get_type ();

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_type_parent (IntPtr gtype);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_type_query (IntPtr gtype, out GTypeQuery query);

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_type_register_static (IntPtr parent, string name, ref GTypeInfo info, int flags);

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_type_from_name (string name);

		[DllImport("libgobject-2.0-0.dll")]
		static extern uint g_signal_lookup (string name, IntPtr gtype);

		[DllImport("libgobject-2.0-0.dll")]
		static extern IntPtr g_cclosure_new (IntPtr callback, IntPtr user_data, IntPtr destroy_data);

		[DllImport("libgobject-2.0-0.dll")]
		static extern void g_signal_override_class_closure (uint signal_id, IntPtr gtype, IntPtr closure);

		[DllImport("libgobject-2.0-0.dll")]
		protected static extern void g_signal_chain_from_overridden (IntPtr instance_and_params, IntPtr return_value);

		[StructLayout(LayoutKind.Sequential)]
		struct GTypeQuery {
			public IntPtr type;
			public IntPtr type_name;
			public uint class_size;
			public uint instance_size;
		}

		[StructLayout(LayoutKind.Sequential)]
		struct GTypeInfo {
			public ushort class_size;
			public IntPtr base_init;
			public IntPtr base_finalize;
			public IntPtr class_init;
			public IntPtr class_finalize;
			public IntPtr class_data;
			public ushort instance_size;
			public ushort n_preallocs;
			public IntPtr instance_init;
			public IntPtr value_table;
		}

		/// <summary>
		/// Creates nothing: a subclass sets Raw itself.
		/// </summary>
		protected Object () {}

		/// <summary>
		/// Wraps an existing native object.
		/// </summary>
		public Object (IntPtr raw)
		{
			Raw = raw;
		}

		/// <summary>
		/// Creates a native instance of gtype.
		/// </summary>
		protected Object (GType gtype)
		{
			Raw = g_object_new (gtype.Val, IntPtr.Zero);
		}

		~Object ()
		{
			lock (Objects) {
				WeakReference wr;
				if (_obj != IntPtr.Zero && Objects.TryGetValue (_obj, out wr) && wr.Target == null)
					Objects.Remove (_obj);
			}
		}

		protected IntPtr Raw {
			get {
				return _obj;
			}
			set {
				lock (Objects) {
					if (_obj != IntPtr.Zero) {
						Objects.Remove (_obj);
						g_object_weak_unref (_obj, NotifyCallback, IntPtr.Zero);
					}
					_obj = value;
					if (_obj != IntPtr.Zero) {
						Objects [_obj] = new WeakReference (this);
						g_object_weak_ref (_obj, NotifyCallback, IntPtr.Zero);
					}
				}
			}
		}

		public IntPtr Handle {
			get {
				return _obj;
			}
		}

		protected EventHandlerList EventList {
			get {
				if (event_list == null)
					event_list = new EventHandlerList ();
				return event_list;
			}
		}

		public static GType GType {
			get {
				return new GType (g_object_get_type ());
			}
		}

		/// <summary>
		/// Drops the wrapper from the table and releases the reference it was handed, if any.
		/// </summary>
		public void Dispose ()
		{
			IntPtr raw = _obj;
			Raw = IntPtr.Zero;
			if (owned && raw != IntPtr.Zero)
				g_object_unref (raw);
			owned = false;
			GC.SuppressFinalize (this);
		}

		static void notify_cb (IntPtr data, IntPtr where_the_object_was)
		{
			lock (Objects) {
				WeakReference wr;
				if (!Objects.TryGetValue (where_the_object_was, out wr))
					return;
				Objects.Remove (where_the_object_was);
				Object obj = wr.Target as Object;
				if (obj != null)
					obj._obj = IntPtr.Zero;
			}
		}

		public static Object GetObject (IntPtr o)
		{
			return GetObject (o, false);
		}

		/// <summary>
		/// Returns the live wrapper of o, else a new wrapper of the managed class that matches o's
		/// GType or its nearest parent's. With owned, the new wrapper keeps the reference it is
		/// handed and Dispose releases it.
		/// </summary>
		public static Object GetObject (IntPtr o, bool owned)
		{
			if (o == IntPtr.Zero)
				return null;
			lock (Objects) {
				WeakReference wr;
				if (Objects.TryGetValue (o, out wr) && wr.Target is Object live) {
					// The wrapper keeps one handed reference at most.
					if (owned && live.owned)
						g_object_unref (o);
					else if (owned)
						live.owned = true;
					return live;
				}
			}
			IntPtr gtype = Marshal.ReadIntPtr (Marshal.ReadIntPtr (o));
			System.Type type = LookupType (gtype);
			ConstructorInfo ctor = type.GetConstructor (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type [] { typeof (IntPtr) }, null);
			Object ret = (Object) ctor.Invoke (new object [] { o });
			ret.owned = owned;
			return ret;
		}

		static System.Type LookupType (IntPtr gtype)
		{
			lock (Types) {
				ScanAssemblies ();
				for (IntPtr t = gtype; t != IntPtr.Zero; t = g_type_parent (t)) {
					System.Type ret;
					if (Types.TryGetValue (t, out ret))
						return ret;
				}
			}
			return typeof (Object);
		}

		/// <summary>
		/// Maps the GType of every wrapper class, read from the class's own static GType property,
		/// in each loaded assembly that this runtime serves.
		/// </summary>
		static void ScanAssemblies ()
		{
			Assembly runtime = typeof (Object).Assembly;
			string runtime_name = runtime.GetName ().Name;
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies ()) {
				if (!ScannedAssemblies.Add (asm))
					continue;
				if (asm != runtime && Array.Find (asm.GetReferencedAssemblies (), n => n.Name == runtime_name) == null)
					continue;
				System.Type[] types;
				try {
					types = asm.GetTypes ();
				} catch (ReflectionTypeLoadException e) {
					types = Array.FindAll (e.Types, t => t != null);
				}
				foreach (System.Type t in types) {
					if (!t.IsSubclassOf (typeof (Object)) && t != typeof (Object))
						continue;
					PropertyInfo pi = DeclaredGType (t);
					if (pi == null || pi.PropertyType != typeof (GType))
						continue;
					try {
						IntPtr val = ((GType) pi.GetValue (null)).Val;
						if (!Types.ContainsKey (val))
							Types [val] = t;
					} catch (Exception) {
						// The class's native library is not here: nothing of that type can exist.
					}
				}
			}
		}

		/// <summary>
		/// The static GType property that a wrapper class declares itself; null for a managed
		/// subclass.
		/// </summary>
		static PropertyInfo DeclaredGType (System.Type type)
		{
			return type.GetProperty ("GType", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
		}

		/// <summary>
		/// The GType that type is mapped to, else zero.
		/// </summary>
		static IntPtr MappedGType (System.Type type)
		{
			foreach (KeyValuePair<IntPtr, System.Type> pair in Types)
				if (pair.Value == type)
					return pair.Key;
			return IntPtr.Zero;
		}

		/// <summary>
		/// Registers a GType for a managed subclass, as a child of its nearest wrapped parent's
		/// GType, so that the subclass can override its parent's signal handlers.
		/// </summary>
		protected static GType RegisterGType (System.Type type)
		{
			lock (Types) {
				IntPtr registered = MappedGType (type);
				if (registered != IntPtr.Zero)
					return new GType (registered);
				ScanAssemblies ();
				IntPtr parent = IntPtr.Zero;
				for (System.Type t = type.BaseType; parent == IntPtr.Zero; t = t.BaseType)
					parent = MappedGType (t);
				GTypeQuery query;
				g_type_query (parent, out query);
				GTypeInfo info = new GTypeInfo ();
				info.class_size = (ushort) query.class_size;
				info.instance_size = (ushort) query.instance_size;
				string name = "__gtksharp_" + System.Text.RegularExpressions.Regex.Replace (type.FullName, "[^A-Za-z0-9_]", "_");
				IntPtr gtype = g_type_from_name (name);
				if (gtype == IntPtr.Zero)
					gtype = g_type_register_static (parent, name, ref info, 0);
				Types [gtype] = type;
				return new GType (gtype);
			}
		}

		/// <summary>
		/// The GType to create for this instance: gtype for a wrapper class, else the GType of the
		/// managed subclass this is, registered as a child of its parent's.
		/// </summary>
		protected GType LookupGType (GType gtype)
		{
			if (DeclaredGType (GetType ()) != null)
				return gtype;
			return RegisterGType (GetType ());
		}

		/// <summary>
		/// Makes callback the class handler of signal for gtype; the callback takes the signal's
		/// instance and arguments in native form.
		/// </summary>
		protected static void OverrideVirtualMethod (GType gtype, string signal, Delegate callback)
		{
			uint id = g_signal_lookup (signal, gtype.Val);
			IntPtr closure = g_cclosure_new (Marshal.GetFunctionPointerForDelegate (callback), IntPtr.Zero, IntPtr.Zero);
			g_signal_override_class_closure (id, gtype.Val, closure);
		}
	}
}
