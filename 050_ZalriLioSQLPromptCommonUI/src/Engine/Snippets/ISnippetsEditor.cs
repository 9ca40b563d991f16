using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;

namespace ZalriLio.SqlPrompt.Engine.Snippets.Saving
{
    /// <summary>
    /// Written from the callers (CreateSnippetMenuCommand, CreateSnippetCommand): where snippets
    /// are saved, the writing half of 083's snippet manager (which implements it): a snippet is
    /// added or replaces the one with its shortcut, under the store's lock.
    /// </summary>
    public interface ISnippetsEditor
    {
        IDisposable Lock();

        void AddOrUpdateSnippet(string shortcut, string description, string code, bool isShared, IList<ISnippetPlaceholder> placeholders);
    }
}
