using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Snippets.Loading
{
    /// <summary>
    /// Written from the callers (CreateSnippetMenuCommand, CreateSnippetCommand): where the
    /// snippets are read from, the reading half of 083's snippet manager (which implements it).
    /// </summary>
    public interface ISnippetsSource
    {
        IList<Snippet> GetSnippets();
    }
}
