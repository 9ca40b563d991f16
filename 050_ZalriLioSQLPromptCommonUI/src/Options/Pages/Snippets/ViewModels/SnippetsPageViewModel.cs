/*
 * Backs the snippets options page by loading the manager's snippets into view models behind a
 * collection view, tracking which are dirty and writing changes back. SaveChangesToModel stores
 * the folder, writes each dirty snippet under the manager's lock, then removes from the manager
 * any snippet whose shortcut is no longer in the view. The list is rebuilt from the manager when
 * it reports that shared snippets have loaded, or from a folder on disk on request. Both rebuilds
 * clear and refill the same list, then refresh the view.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using log4net;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.DesignTimeViewModels;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SqlPrompt.Core.Logging;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels
{
    public class SnippetsPageViewModel : ViewModelBase
    {
        private readonly ISnippetManager _snippetManager;

        private string _snippetsFolder;

        /// <summary>
        /// Recomputed on every read by scanning the view for dirty snippets.
        /// </summary>
        public bool HasDirtySnippets => GetDirtySnippets().Any();

        public List<SnippetViewModel> SnippetList { get; private set; }

        public event Action OnRefreshSnippetList;
        
        public string SnippetsFolder
        {
            get { return _snippetsFolder; }
            set { SetField(ref _snippetsFolder, value); }
        }

        public ICollectionView Snippets { get; }

        public SnippetsPageViewModel(ISnippetManager snippetManager)
        {
            _snippetManager = snippetManager;
            _snippetsFolder = snippetManager.GetSnippetsDirectory();

            SnippetList = snippetManager.GetSnippets().Select(snippet => new SnippetViewModel(snippet)).ToList();

            Snippets = CollectionViewSource.GetDefaultView(SnippetList);

            snippetManager.OnSharedSnippetsLoaded += RefreshSnippetList;
            Snippets.MoveCurrentTo(null);
        }

        /// <summary>
        /// Leaves _snippetManager and SnippetList unset, so this instance offers only the folder
        /// and a fake grid view.
        /// </summary>
        public SnippetsPageViewModel(string folder)
        {
            _snippetsFolder = folder;
            Snippets = new FakeSnippetGridViewModel();
        }

        public void SaveChangesToModel()
        {
            _snippetManager.SetSnippetsDirectory(_snippetsFolder);

            // Evaluated once, so the Any check and the loop see the same set even though
            // AfterUpdate runs on each snippet during the loop.
            var dirtySnippets = GetDirtySnippets().ToList();

            using (_snippetManager.Lock())
            {
                if (dirtySnippets.Any())
                {
                    // Runs only when there is something to write; otherwise the loop is skipped.
                    _snippetManager.EnsureUpToDate();

                    foreach (var snippet in dirtySnippets)
                    {
                        _snippetManager.AddOrUpdateSnippet(
                            snippet.Shortcut,
                            snippet.Description,
                            snippet.Code,
                            snippet.IsShared,
                            snippet.Placeholders.ToISnippetPlaceholders().ToList());

                        snippet.AfterUpdate();
                    }
                }

                var newSnippetCollection = _snippetManager.GetSnippets().ToList();

                // Shortcuts the manager has but the view lacks; for example, a manager holding a,
                // b and c and a view holding a and c gives b. Matching uses the shortcut alone.
                var removedSnippetShortcuts = newSnippetCollection.Select(snippet => snippet.Shortcut)
                    .Except(Snippets.OfType<SnippetViewModel>().Select(snippet => snippet.Shortcut));
                var snippetsToRemove = newSnippetCollection.Where(s => removedSnippetShortcuts.Contains(s.Shortcut));

                // Runs even when no snippet was dirty, so deleting a row from the page is enough
                // to remove that snippet from the manager.
                _snippetManager.RemoveSnippets(snippetsToRemove);
            }
        }

        public void ReloadSnippetsFromDirectory()
        {
            using (_snippetManager.Lock())
            {
                // Evaluated lazily by AddRange after Clear; a missing or unreadable folder yields
                // no snippets, so the page ends up empty.
                var newSnippetList = LoadSnippetsFolder(SnippetsFolder).Select(snippet => new SnippetViewModel(snippet));

                SnippetList.Clear();
                SnippetList.AddRange(newSnippetList);

                Snippets.Refresh();
            }
        }

        private void RefreshSnippetList()
        {
            using (_snippetManager.Lock())
            {
                // Materialized before Clear so the new list is built before the old one is
                // emptied.
                var newSnippetList = _snippetManager.GetSnippets().Select(snippet => new SnippetViewModel(snippet)).ToList();

                SnippetList.Clear();
                SnippetList.AddRange(newSnippetList);

                Snippets.Refresh();

                // Raised after the view refresh and while the lock is still held.
                OnRefreshSnippetList?.Invoke();
            }
        }

        public void AddDefaultSnippets()
        {
            // Defaults are appended to the list without a view refresh, and their shortcuts are
            // not checked against snippets already in the list.
            foreach (var snippet in SnippetManager.GetDefaultSnippets())
            {
                var placeholders = new PlaceholdersViewModel(snippet.Placeholders.Select(placeholder => new PlaceholderViewModel(placeholder)));
                var existedSnippet = new SnippetViewModel(snippet.Shortcut, snippet.Description, snippet.Code, snippet.IsShared, placeholders, null);
                SnippetList.Add(existedSnippet);
            }
        }

        private IEnumerable<SnippetViewModel> GetDirtySnippets()
        {
            return Snippets.OfType<SnippetViewModel>().Where(snippetViewModel => snippetViewModel.IsDirty);
        }

        private static readonly ILog s_Log = LogService.GetLogger(typeof(SnippetsPageViewModel));

        /// <summary>
        /// Returns an empty sequence when the directory does not exist or loading throws; the
        /// failure is reported and logged, not rethrown.
        /// </summary>
        private static IEnumerable<Snippet> LoadSnippetsFolder(string directory)
        {
            if (Directory.Exists(directory))
            {
                try
                {
                    var folder = new SnippetsFolder();
                    folder.Load(directory);

                    return folder.Snippets;
                }
                catch (Exception ex)
                {
                    var errorMessage = $"Unable to load snippets from folder '{directory}'";
                    ErrorReporter.SendErrorWithoutRateLimit(errorMessage, ex);
                    s_Log.Error(errorMessage, ex);
                }
            }

            return Enumerable.Empty<Snippet>();
        }
    }
}
