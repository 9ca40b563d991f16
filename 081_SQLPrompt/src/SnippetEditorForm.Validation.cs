using System;

internal partial class SnippetEditorForm
{
    /// <summary>
    /// Checks the code as SendKeys will read it: each "{" needs its "}", and a name in braces
    /// longer than one character must be one of the special keys, with an optional repeat count,
    /// as in {LEFT 3}. Throws with the message the error label shows.
    /// </summary>
    private void ValidateCode()
    {
        string code = this.codeTextBox.Text;
        int open = code.IndexOf('{');
        while (open != -1)
        {
            // The search starts after the character that follows "{", so "{}}" types a "}".
            int close = open + 2 < code.Length ? code.IndexOf('}', open + 2) : -1;
            if (close == -1)
                throw new Exception("The \"{\" at position " + (open + 1) + " has no matching \"}\"");
            string key = code.Substring(open + 1, close - open - 1).Split(' ')[0];
            if (key.Length > 1 && !sendKeysSpecialKeys.Contains(key.ToUpper()))
                throw new Exception("{" + key + "} is not a key name; use one of the special keys, such as {ENTER} or {TAB}");
            open = code.IndexOf('{', close + 1);
        }
    }
}
