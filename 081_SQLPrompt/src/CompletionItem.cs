using System;
using System.Collections;

/// <summary>
/// What a completion offers; the value is also the index of its icon in IconNames.
/// </summary>
internal enum SchemaObjectKind
{
	Database, Owner, View, Table, Column, Procedure, Variable, Function, Keyword, Snippet, SystemFunction, JoinCondition
}

/// <summary>
/// One entry of a completion list: a database object, column, name or snippet. Name is what the
/// list shows, Value what is inserted (the name when none is given), Description the tip.
/// Entries sort by Index (a column's position in its table), then by name.
/// </summary>
[Serializable]
internal class CompletionItem : IComparable
{
	/// <summary>The kinds a table name can be completed from, all object kinds, and the kinds exec runs.</summary>
	internal static readonly ArrayList AllTables = new ArrayList(new object[] { SchemaObjectKind.Table, SchemaObjectKind.View });
	internal static readonly ArrayList Items = new ArrayList(new object[] { SchemaObjectKind.Table, SchemaObjectKind.View, SchemaObjectKind.Procedure, SchemaObjectKind.Function });
	internal static readonly ArrayList ExecKeywords = new ArrayList(new object[] { SchemaObjectKind.Procedure });

	public SchemaObjectKind Kind;
	public string Name;
	public string Owner = "";
	public string Value;
	public string FullName;
	public string Description;
	public int Index;

	public CompletionItem(SchemaObjectKind kind, string name, string value, string description)
		: this(kind, name, value, description, 0)
	{
	}

	public CompletionItem(SchemaObjectKind kind, string name, string value, string description, int index)
	{
		Kind = kind;
		Name = name;
		Value = (value == null || value.Length == 0) ? name : value;
		FullName = Value;
		Description = description;
		Index = index;
	}

	public CompletionItem(SchemaObjectKind kind, string name, string owner, string value, string fullName, string description)
		: this(kind, name, value, description, 0)
	{
		Owner = owner;
		FullName = fullName;
	}

	public static string[] IconNames()
	{
		return Enum.GetNames(typeof(SchemaObjectKind));
	}

	/// <summary>
	/// The kind of a sysobjects type code: U and S tables, V views, P and PC procedures, the
	/// others functions.
	/// </summary>
	public static SchemaObjectKind FromString(string type)
	{
		switch (type.Trim())
		{
			case "U": case "S": return SchemaObjectKind.Table;
			case "V": return SchemaObjectKind.View;
			case "P": case "PC": return SchemaObjectKind.Procedure;
			default: return SchemaObjectKind.Function;
		}
	}

	public string GetOwner()
	{
		return Owner;
	}

	/// <summary>
	/// The same entry under a short name, which is also what it inserts.
	/// </summary>
	public CompletionItem ToKindString(string shortName)
	{
		return new CompletionItem(Kind, shortName, shortName, Description, Index);
	}

	public string ColumnNameWithoutBrackets()
	{
		return Name.StartsWith("[") && Name.EndsWith("]") ? Name.Substring(1, Name.Length - 2) : Name;
	}

	public int CompareTo(object obj)
	{
		CompletionItem other = (CompletionItem)obj;
		if (Index != other.Index)
			return Index.CompareTo(other.Index);
		return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
	}

	public override string ToString()
	{
		return Name;
	}
}

/// <summary>
/// The description of a cached object: "owner.name (kind)", or "name (kind)" without an owner.
/// </summary>
internal static class ObjectKeyBuilder
{
	public static string Build(SchemaObjectKind kind, string name, string owner)
	{
		return (owner.Length == 0 ? name : owner + "." + name) + " (" + kind.ToString().ToLower() + ")";
	}
}
