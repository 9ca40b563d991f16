using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SqlPrompt.Engine.Utils;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// The members the snippets options page calls (ISnippetManager).
    /// </summary>
    public sealed partial class SnippetManager
    {
        /// <summary>
        /// Nothing in this version loads shared snippets, so this is never raised.
        /// </summary>
        public event Action OnSharedSnippetsLoaded;

        /// <summary>
        /// The default snippets, as restored into an empty folder.
        /// </summary>
        public static IEnumerable<Snippet> GetDefaultSnippets()
        {
            var manager = GetSnippetManager();
            using (manager.Lock())
            {
                return manager.LoadStringSnippets();
            }
        }

        /// <summary>
        /// Moves the manager to another folder and reads the snippets there; the same folder
        /// changes nothing.
        /// </summary>
        public void SetSnippetsDirectory(string directory)
        {
            if (directory == null)
                throw new ArgumentNullException("directory");

            using (Lock())
            {
                if (PathUtils.Comparer.Equals(directory, snippetsDirectory))
                    return;

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                snippetsDirectory = directory;
                watcher.Path = directory;
                lastSaveReadTimeUtc = DateTime.MinValue;
                Clear();
                LoadFromStorage(false);
            }
        }

        /// <summary>
        /// Writes the snippet into the file of the snippet with the same shortcut, which it
        /// replaces, or into a new file.
        /// </summary>
        public void AddOrUpdateSnippet(string shortcut, string description, string code, bool isShared, IList<ISnippetPlaceholder> placeholders)
        {
            EnsureLockThread();
            var existing = GetSnippet(shortcut);
            var snippet = new Snippet(shortcut, description, code, placeholders, isShared, existing?.Owner);

            string file = null;
            if (existing != null)
            {
                lock (managerLock)
                {
                    snippets.Remove(existing);
                    collator.Remove(existing.Shortcut, existing);
                    if (fileNames.TryGetValue(existing, out file))
                        fileNames.Remove(existing);
                }
                existing.SnippetModified -= snippetModifiedEventHandler;
            }

            AddSnippet(snippet, false);
            if (file != null)
                fileNames.Add(snippet, file);
            Save(snippet, snippetsDirectory);
            // As in Save(directory): the manager's own write is not an outside change to reload.
            lastSaveReadTimeUtc = GetStorageWriteTime(snippetsDirectory);

            if (existing != null)
                OnSnippetRemoved(existing);
            OnSnippetAdded(snippet);
        }

        public void RemoveSnippets(IEnumerable<Snippet> snippetsToRemove)
        {
            foreach (var snippet in snippetsToRemove.ToList())
            {
                RemoveSnippet(snippet);
            }
        }
    }
}
