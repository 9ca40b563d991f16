/*
 * Offers table-name completions after an INSERT keyword. InsertCompleter reads the text in
 * Context.DatabaseName, removes a leading "insert" or "insert into", and passes the rest to
 * AddQualifiedName. That method rebuilds the name as a dotted string and compares it with the
 * dotted filter path. If the two match, or no name was given, it lists all tables. Otherwise it
 * stores the qualified name in Context.Attributes and calls AddResults.
 */
using System;
using System.Collections;

abstract class TableNameCompleter : CompletionSource
{
	public TableNameCompleter(ConnectionContext context) : base(context)
	{
	}

	protected void AddQualifiedName(string table, System.Collections.ArrayList result)
	{
		table = table.Trim();
		if (table.Length == 0)
		{
			Log.Write("No table specified -- showing all");
			this.CollectQualifiedNames(result, CompletionItem.AllTables);
			return;
		}
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		System.Text.StringBuilder stringBuilder2 = new System.Text.StringBuilder();
		System.Text.StringBuilder stringBuilder3 = new System.Text.StringBuilder();
		// The three builders run from outermost qualifier to table part; with only the third set
		// to "orders", text becomes "orders.".
		CompletionSource.SplitName(table, stringBuilder, stringBuilder2, stringBuilder3);
		string text = "....";
		if (stringBuilder.Length == 0 && stringBuilder2.Length == 0)
		{
			text = stringBuilder3.ToString() + ".";
		}
		else if (stringBuilder.Length == 0)
		{
			text = string.Concat(new string[]
			{
				stringBuilder2.ToString(),
				".",
				stringBuilder3.ToString(),
				"."
			});
		}
		else
		{
			text = string.Concat(new string[]
			{
				stringBuilder.ToString(),
				".",
				stringBuilder2.ToString(),
				".",
				stringBuilder3.ToString(),
				"."
			});
		}
		string text2 = "";
		// Nonempty filters are joined, each followed by a dot; for example, filters
		// {"db","","dbo"} give "db.dbo.".
		for (int i = 0; i < Context.Filters.Length; i++)
		{
			if (Context.Filters[i].Length != 0)
			{
				text2 = text2 + Context.Filters[i] + ".";
			}
		}
		// An empty table part leaves text ending in "..". For example, "dbo" plus empty gives
		// "dbo..", so the filter "dbo." gets a matching extra dot.
		if (text.EndsWith("..") && !text2.EndsWith("..") && text2.EndsWith("."))
		{
			text2 += ".";
		}
		if (text2 == text)
		{
			this.CollectQualifiedNames(result, CompletionItem.AllTables);
			return;
		}
		string text3 = stringBuilder3.ToString();
		// The parts are rejoined without a trailing dot; for example, "db", "dbo", "orders" give
		// "db.dbo.orders".
		if (stringBuilder2.Length != 0 || stringBuilder.Length != 0)
		{
			text3 = stringBuilder2.ToString() + "." + text3;
			if (stringBuilder.Length != 0)
			{
				text3 = stringBuilder.ToString() + "." + text3;
			}
		}
		Context.Attributes[text3] = text3;
		this.AddResults(result);
	}
}

class InsertCompleter : TableNameCompleter
{
	public InsertCompleter(ConnectionContext context) : base(context)
	{
	}

	public override bool WillHandle()
	{
		// Matches case-insensitively at the start, so both "INSERT INTO x" and "insert x" qualify.
		return System.Text.RegularExpressions.Regex.IsMatch(Context.DatabaseName, "^\\s*insert\\s+(into\\s+)?", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	}

	public override string LookupOptions(System.Collections.ArrayList result)
	{
		System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(Context.DatabaseName, "^\\s*insert\\s+(into\\s+)?", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		// match.Length covers the keyword and its trailing whitespace; "insert into dbo.t" leaves
		// "dbo.t".
		string table = Context.DatabaseName.Substring(match.Length);
		this.AddQualifiedName(table, result);
		// Results go only into the list, so this always returns null.
		return null;
	}
}
