using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// The tray program's options, loaded once from the user's settings file (through the DPAPI
/// serializer, as the schema cache is) and saved by the options form.
/// </summary>
internal class AppSettings
{
	internal static string SettingsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SQLPrompt" + Path.DirectorySeparatorChar + "Options.dat");
	internal static PromptOptions OptionsAccess = Load();

	private static PromptOptions Load()
	{
		try
		{
			if (File.Exists(SettingsPath))
				return (PromptOptions)DpapiSerializer.Unprotect(File.ReadAllBytes(SettingsPath));
		}
		catch (Exception)
		{
			// An unreadable settings file gives the defaults; the next save replaces it.
		}
		return new PromptOptions();
	}

	internal static void Save()
	{
		Directory.CreateDirectory(Path.GetDirectoryName(SettingsPath));
		File.WriteAllBytes(SettingsPath, DpapiSerializer.Protect(OptionsAccess));
	}
}

[Serializable]
internal class PromptOptions
{
	private static readonly string[] keywords = { "SELECT", "FROM", "WHERE", "INSERT", "INTO", "UPDATE", "DELETE", "JOIN", "INNER", "OUTER", "LEFT", "RIGHT", "ORDER", "GROUP", "HAVING", "UNION", "VALUES", "EXEC", "DECLARE", "BEGIN", "END" };

	public bool DebugLogMode = false;
	public bool DatabaseTree = true;					// Management Studio editors
	public bool IsSpecialAccessFieldsAvailable = true;	// Query Analyzer editors
	public bool Enabled = true;						// UltraEdit editors
	public string[] ValidExtensions = { ".sql", ".prc", ".udf", ".viw" };
	public bool AlsoSearchByColumnName = true;
	public bool databaseProjects = true, enterpriseManager = true, templates = true;
	public bool quoteAlways = false, systemObjects = false, systemViews = true, sortColumns = true;
	public bool qualifyWithOwner = false, qualifyWithDatabase = false, qualifyWithSchema = true;
	public int maxNamesToMatch = 10000;
	public string columnSeparator = ", ";
	/// <summary>Snippets by upper-case shortcut.</summary>
	public Hashtable Snippets = new Hashtable();

	public bool IsDatabaseProjectEnabled() { return databaseProjects; }
	public bool IsEnterpriseManagerEnabled() { return enterpriseManager; }
	public bool TemplatesEnabled() { return templates; }
	public bool AlwaysQuoteIdentifiers() { return quoteAlways; }
	public bool IncludeSystemObjects() { return systemObjects; }
	public bool IncludeSystemViews() { return systemViews; }
	public bool SortColumns() { return sortColumns; }
	public bool QualifyWithOwner() { return qualifyWithOwner; }
	public bool QualifyWithDatabase() { return qualifyWithDatabase; }
	public bool QualifyWithSchema() { return qualifyWithSchema; }
	public int MaxNamesToMatch() { return maxNamesToMatch; }
	public string ColumnSeparator() { return columnSeparator; }

	/// <summary>The log window is offered from the tray menu.</summary>
	public bool IsMainAppPage() { return true; }

	/// <summary>
	/// The shortcuts a new snippet may not take: the snippets' and the keywords', upper case.
	/// </summary>
	public ArrayList GetShortcuts()
	{
		ArrayList shortcuts = new ArrayList(Snippets.Keys);
		shortcuts.AddRange(keywords);
		return shortcuts;
	}

	/// <summary>
	/// True when the word the text ends in is a snippet's shortcut.
	/// </summary>
	public bool IsTemplate(string text)
	{
		Match lastWord = Regex.Match(text, @"(\w+)\s*$");
		return lastWord.Success && Snippets.ContainsKey(lastWord.Groups[1].Value.ToUpper());
	}

	/// <summary>
	/// The snippets and keywords whose shortcut starts with the word typed; a snippet's value is
	/// its code, a keyword's the keyword in upper case.
	/// </summary>
	public ArrayList MatchKeywords(string word)
	{
		ArrayList matches = new ArrayList();
		if (word.Length == 0)
			return matches;
		word = word.ToUpper();
		foreach (SnippetDefinition snippet in Snippets.Values)
			if (snippet.Shortcut.ToUpper().StartsWith(word))
				matches.Add(new CompletionItem(SchemaObjectKind.Snippet, snippet.Shortcut, snippet.Code, snippet.Code));
		foreach (string keyword in keywords)
			if (keyword.StartsWith(word))
				matches.Add(new CompletionItem(SchemaObjectKind.Keyword, keyword, keyword, keyword));
		return matches;
	}
}
