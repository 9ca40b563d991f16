using System;
using System.Collections.Generic;
using System.Reflection;
using C5;

/// <summary>
/// Indexes the assemblies loaded in the current application domain by name, for type resolution.
/// </summary>
internal class AssemblyIndex
{
	private C5.IDictionary<string, ArrayList<Assembly>> _assemblyMap =
		new HashDictionary<string, ArrayList<Assembly>>();


	internal AssemblyIndex()
	{
		Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
		if (assemblies != null)
		{
			foreach (Assembly asm in assemblies)
			{
				string name = asm.GetName().Name;
				ArrayList<Assembly> asmEntry;
				_assemblyMap.Find(name, out asmEntry);
				if (asmEntry == null)
				{
					asmEntry = new ArrayList<Assembly>();
					_assemblyMap[name] = asmEntry;
				}

				asmEntry.Add(asm);
			}
		}

		// Sort assembly lists by version for easy resolution later
		VersionComparer comparer = new VersionComparer();
		foreach (ArrayList<Assembly> asmEntry in _assemblyMap.Values)
		{
			if (asmEntry.Count > 0)
			{
				asmEntry.Sort(comparer);
			}
		}
	}


	public System.Collections.Generic.IList<Assembly> this[string name]
	{
		get
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", "Cannot retrieve assembly with null name.");
			}

			ArrayList<Assembly> asmList;
			_assemblyMap.Find(name, out asmList);
			return asmList;
		}
	}


	public Type ResolveType(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException("name", "Cannot resolve type with null name.");
		}

		int separator = name.IndexOf(',');
		Type type = null;
		if (separator < 0)
		{
			// Okay, we've got nothing to go on.
			type = Type.GetType(name);
		}
		else if (separator > 0 && separator < name.Length - 1)
		{
			// We've got a type and an assembly name, let's do a type load
			string typeName = name.Substring(0, separator);
			System.Collections.Generic.IList<Assembly> asmList = this[name.Substring(separator + 1)];
			if (asmList != null)
			{
				for (int i = asmList.Count - 1; i >= 0; i--)
				{
					type = asmList[i].GetType(typeName);
					if (type != null)
					{
						break;
					}
				}

				if (type == null)
				{
					// Just fall back to the basic type name for a global search
					name = typeName;
				}
			}
			else
			{
				// No indexed assembly by that name, so search globally by the type name
				name = typeName;
			}
		}
		else
		{
			// Oops, the comma's at the end.  Let's clear the type name to trigger a global search.
			name = null;
		}

		if (type == null && name != null)
		{
			// Okay, haven't found it yet.  Let's do a global search.
			Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly asm in assemblies)
			{
				type = asm.GetType(name);
				if (type != null)
				{
					break;
				}
			}
		}

		return type;
	}


	/// <summary>
	/// Comparer implementation for comparison of assemblies by version.
	/// </summary>
	private class VersionComparer : IComparer<Assembly>, System.Collections.IComparer
	{
		public int Compare(Assembly x, Assembly y)
		{
			return x.GetName().Version.CompareTo(y.GetName().Version);
		}


		public int Compare(object x, object y)
		{
			return Compare((Assembly) x, (Assembly) y);
		}
	}
}
