using System;
using System.Collections;
using System.ComponentModel;
using ZalriLio.SQL.Shared;

/// <summary>
/// Maps names to types and types to names.
/// </summary>

[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class TypeNameBinder : ISerializeTypeBinder
{
	public TypeNameBinder()
	{
	}


	public bool AddType(string name, Type type)
	{
		bool result = false;

		// A pair is added only if both the name and the type are unused, so the two maps stay
		// one-to-one; a duplicate is silently ignored.
		if(_nameToType.ContainsKey(name) == false && _typeToName.ContainsKey(type) == false)
		{
			_nameToType.Add(name, type);
			_typeToName.Add(type, name);
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Gets the type registered for this name
	/// </summary>
	public Type ResolveName(string name)
	{
		// Hashtable returns null for an unknown key, so an unregistered name yields null rather
		// than throwing.
		return _nameToType[name] as Type;
	}
	
	public string ResolveType(Type type)
	{
		// Unregistered types likewise yield null.
		return _typeToName[type] as string;
	}

	private Hashtable _nameToType = new Hashtable();
	private Hashtable _typeToName = new Hashtable();
}
