/*
 * Records, for each field, the object that owns it: a view or table, a user-defined type, or a
 * function's return set. Each Map method adds entries with Hashtable.Add, so mapping the same
 * field twice throws ArgumentException.
 */
using System.Collections;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.DependencyViewer.Engine;

internal class FieldParentMap
{
	private readonly IDictionary parents;

	/// <summary>
	/// Returns null for a field that was never mapped.
	/// </summary>
	internal IDatabaseObject this[Field field] => parents[field] as IDatabaseObject;

	internal int Count => parents.Count;

	internal ICollection Fields => parents.Keys;

	internal FieldParentMap()
	{
		parents = new Hashtable();
	}

	internal void MapUserDefinedTypeFields(UserDefinedType userDefinedType, ViewTableSuperClass viewTable)
	{
		// The fields come from the view or table passed in, but each one is mapped to the
		// user-defined type instead.
		foreach (IField field in viewTable.Fields)
		{
			Field field2 = (Field)field;
			parents.Add(field2, userDefinedType);
		}
	}

	internal void MapViewTableFields(ViewTableSuperClass viewTable)
	{
		foreach (IField field in viewTable.Fields)
		{
			Field field2 = (Field)field;
			parents.Add(field2, viewTable);
		}
	}

	internal void MapFunctionReturnFields(Function function)
	{
		Fields returnFields = function.ReturnFields;
		if (returnFields == null)
		{
			return;
		}
		foreach (IField returnField in returnFields)
		{
			Field field = (Field)returnField;
			parents.Add(field, function);
		}
	}
}
