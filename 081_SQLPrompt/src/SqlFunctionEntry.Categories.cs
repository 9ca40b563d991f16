using System;
using System.Collections;

/// <summary>
/// The groups of the built-in functions.
/// </summary>
internal enum FunctionCategory
{
	None, Aggregate, Configuration, Cursor, DateTime, Mathematical, Metadata, Rowset, Security, String, System, SystemStatistical, TextImage
}

partial class SqlFunctionEntry
{
	private FunctionCategory category;

	/// <summary>
	/// Sets the category of every entry of that name (surrounding spaces ignored) and whether it
	/// returns a table.
	/// </summary>
	private static void SetCategory(string name, FunctionCategory functionCategory, bool returnsTable)
	{
		foreach (SqlFunctionEntry function in allFunctions)
		{
			if (string.Compare(function.name, name.Trim(), true) == 0)
			{
				function.category = functionCategory;
				function.returnsTable = returnsTable;
			}
		}
	}

	/// <summary>
	/// One completion per entry in each case list: the name to insert, the call form and
	/// description as its tip.
	/// </summary>
	private static void BuildCaseLists()
	{
		foreach (SqlFunctionEntry function in allFunctions)
		{
			string tip = function.caption + " (" + function.category + (function.returnsTable ? ", returns a table" : "") + "): " + function.description;
			upperCaseFunctions.Add(new CompletionItem(SchemaObjectKind.SystemFunction, function.name.ToUpper(), function.name.ToUpper(), tip));
			lowerCaseFunctions.Add(new CompletionItem(SchemaObjectKind.SystemFunction, function.name.ToLower(), function.name.ToLower(), tip));
		}
	}
}
