using System;
using System.Collections;

internal abstract partial class CompletionSource
{
	/// <summary>
	/// A name of one part: the databases, the owners and the objects of the kinds given, of the
	/// current database, that start with what is typed.
	/// </summary>
	protected void LookupOneObject(ArrayList result, ArrayList kinds)
	{
		string word = this.Context.Filters.Length == 0 ? "" : this.Context.Filters[0];
		AddMatching(result, this.Context.Options.GetDatabases(), null, null, word);
		AddMatching(result, this.Context.Options.GetOwners(""), null, null, word);
		AddMatching(result, this.Context.Options.GetOrLoadObjects(""), kinds, null, word);
	}

	/// <summary>
	/// "x.": the owners of database x, the objects of owner x, or the columns of table x.
	/// </summary>
	protected void LookupTwoObjects(ArrayList result, ArrayList kinds)
	{
		string first = this.Context.Filters[0];
		string word = this.Context.Filters[1];
		if (FindByName(this.Context.Options.GetDatabases(), first) != null)
		{
			AddMatching(result, this.Context.Options.GetOwners(first), null, null, word);
			return;
		}
		AddMatching(result, this.Context.Options.GetOrLoadObjects(""), kinds, first, word);
		CompletionItem table = FindByName(this.Context.Options.GetOrLoadObjects(""), first);
		if (table != null)
			AddColumns(result, "", table.Owner, table.Name, word);
	}

	/// <summary>
	/// "x.y.": the objects of owner y in database x, or the columns of table y of owner x.
	/// </summary>
	protected void LookupThreeObjects(ArrayList result, ArrayList kinds)
	{
		string first = this.Context.Filters[0];
		string second = this.Context.Filters[1];
		string word = this.Context.Filters[2];
		if (FindByName(this.Context.Options.GetDatabases(), first) != null)
			AddMatching(result, this.Context.Options.GetOrLoadObjects(first), kinds, second, word);
		else
			AddColumns(result, "", first, second, word);
	}

	/// <summary>
	/// "db.owner.table.": the columns of that table.
	/// </summary>
	protected void LookupFourObjects(ArrayList result, ArrayList kinds)
	{
		string[] parts = this.Context.Filters;
		AddColumns(result, IdentifierQuoter.QuoteIdentifier(parts[0]), parts[1], parts[2], parts[3]);
	}

	/// <summary>
	/// After a bare "exec ": every object of the current database of the kinds given; nothing typed
	/// is replaced.
	/// </summary>
	protected void AddAutocompletedExecListKeywords(ArrayList result, ArrayList kinds)
	{
		AddMatching(result, this.Context.Options.GetOrLoadObjects(""), kinds, null, "");
		this.Context.PageIndex = this.Context.Port;
		this.Context.PageSize = this.Context.Timeout;
	}

	private void AddColumns(ArrayList result, string database, string owner, string table, string word)
	{
		ArrayList names = new ArrayList();
		ArrayList types = new ArrayList();
		ArrayList ids = new ArrayList();
		this.Context.Options.CollectColumns(SchemaObjectKind.Table, database, "'" + owner.Replace("'", "''") + "'", "'" + table.Replace("'", "''") + "'", names, types, ids);
		for (int i = 0; i < names.Count; i++)
		{
			string name = (string)names[i];
			if (name.StartsWith(word, StringComparison.OrdinalIgnoreCase))
				result.Add(new CompletionItem(SchemaObjectKind.Column, IdentifierQuoter.QuoteIdentifier(name), null, name + " " + types[i], (int)ids[i]));
		}
	}

	/// <summary>
	/// Adds the items of a kind given (any kind without a list), of the owner given (any owner
	/// without one), whose name starts with word, case ignored.
	/// </summary>
	private static void AddMatching(ArrayList result, ICollection items, ArrayList kinds, string owner, string word)
	{
		foreach (CompletionItem item in items)
		{
			if ((kinds == null || kinds.Contains(item.Kind))
				&& (owner == null || string.Compare(item.Owner, owner, true) == 0)
				&& item.Name.StartsWith(word, StringComparison.OrdinalIgnoreCase))
			{
				result.Add(item);
			}
		}
	}

	private static CompletionItem FindByName(ICollection items, string name)
	{
		foreach (CompletionItem item in items)
		{
			if (string.Compare(item.Name, name, true) == 0)
				return item;
		}
		return null;
	}
}
