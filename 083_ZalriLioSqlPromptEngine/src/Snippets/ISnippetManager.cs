using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// What the snippets options page needs of the snippet manager: the folder, the snippets, and
    /// saving or removing them under the manager's lock.
    /// </summary>
    public interface ISnippetManager
    {
        event Action OnSharedSnippetsLoaded;

        string GetSnippetsDirectory();

        void SetSnippetsDirectory(string directory);

        IList<Snippet> GetSnippets();

        IDisposable Lock();

        void EnsureUpToDate();

        void AddOrUpdateSnippet(string shortcut, string description, string code, bool isShared, IList<ISnippetPlaceholder> placeholders);

        void RemoveSnippets(IEnumerable<Snippet> snippets);
    }
}
