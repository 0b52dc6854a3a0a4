namespace GLib {
	using System;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Base of the wrappers that hand a managed callback to native code: the wrapper, and so its
	/// native delegate, stays alive as long as the object it was made for, or for good without one.
	/// </summary>
	public class DelegateWrapper {

		static ConditionalWeakTable<object, List<DelegateWrapper>> Owners = new ConditionalWeakTable<object, List<DelegateWrapper>> ();
		static List<DelegateWrapper> Unowned = new List<DelegateWrapper> ();

		protected DelegateWrapper (object o)
		{
			List<DelegateWrapper> keep = o == null ? Unowned : Owners.GetOrCreateValue (o);
			lock (keep)
				keep.Add (this);
		}
	}
}
