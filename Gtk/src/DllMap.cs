namespace GLib {
	using System;
	using System.Collections.Generic;
	using System.Reflection;
	using System.Runtime.CompilerServices;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Maps the imported library names to Debian's sonames, for this assembly and every assembly
	/// loaded beside it, before any native call is made.
	/// </summary>
	static class DllMap {

		static Dictionary<string, string> Names = new Dictionary<string, string> {
			{ "libgobject-2.0-0.dll", "libgobject-2.0.so.0" },
			{ "libglib-2.0-0.dll", "libglib-2.0.so.0" },
			{ "gtk-x11-2.0", "libgtk-x11-2.0.so.0" },
			{ "gdk-x11-2.0", "libgdk-x11-2.0.so.0" },
			{ "gnomecanvas-2", "libgnomecanvas-2.so.0" },
		};

		[ModuleInitializer]
		internal static void Init ()
		{
			AppDomain.CurrentDomain.AssemblyLoad += (sender, args) => Register (args.LoadedAssembly);
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies ())
				Register (asm);
		}

		static void Register (Assembly asm)
		{
			if (asm.IsDynamic)
				return;
			try {
				NativeLibrary.SetDllImportResolver (asm, Resolve);
			} catch (InvalidOperationException) {
				// The assembly has a resolver of its own.
			}
		}

		static IntPtr Resolve (string name, Assembly asm, DllImportSearchPath? path)
		{
			string soname;
			if (Names.TryGetValue (name, out soname))
				return NativeLibrary.Load (soname);
			return IntPtr.Zero;
		}
	}
}
