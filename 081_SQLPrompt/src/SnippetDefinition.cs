using System;

/// <summary>
/// A snippet: the shortcut typed in the editor and the SQL code it expands to.
/// </summary>
[Serializable]
internal class SnippetDefinition
{
	public string Shortcut;
	public string Code;

	public SnippetDefinition(string shortcut, string code)
	{
		Shortcut = shortcut;
		Code = code;
	}
}
