/*
 * Holds the editable state of one snippet on the snippets options page and keeps that state
 * consistent as fields change. Setting Shortcut re-checks it as an identifier and recomputes
 * CanSave. Setting Code syncs the placeholder list with the placeholders found in the code,
 * recomputes CanSave and announces new completion data. Renaming a placeholder rewrites the code
 * through the Code setter, which runs the sync again. _originalSnippet is the saved baseline: null
 * marks a new snippet, IsDirty and ShortcutHasChanged compare against it, and AfterUpdate replaces
 * it after a save.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ZalriLio.SqlPrompt.Core.DateAndTime;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels
{
    [DebuggerDisplay("{_shortcut}")]
    public class SnippetViewModel : ViewModelBase
    {
        private Snippet _originalSnippet;

        private bool _canSave;
        private string _code;
        private string _description;
        private bool _isInvalidShortcut;
        private string _shortcut;
        private bool _isShared;

        public PlaceholdersViewModel Placeholders { get; set; }

        /// <summary>
        /// Rebuilt on every read: the snippet's own placeholder names come first, then the built-in
        /// ones, each wrapped as a completion candidate.
        /// </summary>
        public IEnumerable<PlaceholderCompletionCandidateViewModel> AutoCompletionData
        {
            get
            {
                var builtInPlaceholders = new BuiltInPlaceholderReplacer(context: null, dateTimeProvider: new StandardDateTimeProvider())
                                          .GetBuiltInPlaceholders().Select(placeholder => new PlaceholderCompletionCandidateViewModel(placeholder));
                var userDefinedPlaceholders = Placeholders == null ? Enumerable.Empty<PlaceholderCompletionCandidateViewModel>()
                                                                : Placeholders.PlaceholdersList.Select(x => new PlaceholderCompletionCandidateViewModel(x.Name));
                return userDefinedPlaceholders.Concat(builtInPlaceholders);
            }
        }

        public string Shortcut
        {
            get => _shortcut;
            set
            {
                SetField(ref _shortcut, value);
                // IsInvalidShortcut has to be updated before SetSnippetIsValid, which reads it.
                IsInvalidShortcut = !IdentifierNameUtils.IsValidIdentifier(value);
                SetSnippetIsValid();
            }
        }

        public string Description
        {
            get => _description;
            set => SetField(ref _description, value);
        }

        public string Code
        {
            get => _code;
            set
            {
                // The field is set first because both the placeholder sync and the validity check
                // read Code.
                SetField(ref _code, value);
                ModifyPlaceholdersOnCodeChange();
                SetSnippetIsValid();
                RaisePropertyChanged(nameof(AutoCompletionData));
            }
        }

        public bool IsInvalidShortcut
        {
            get => _isInvalidShortcut;
            set => SetField(ref _isInvalidShortcut, value);
        }

        public bool IsNew => _originalSnippet == null;

        public bool CanSave
        {
            get => _canSave;
            set => SetField(ref _canSave, value);
        }

        public bool IsDirty
        {
            get
            {
                // A new snippet has no baseline to compare with, so it always counts as dirty;
                // otherwise any differing field or placeholder difference makes it dirty.
                if (IsNew)
                    return true;

                return Shortcut != _originalSnippet.Shortcut ||
                       Description != _originalSnippet.Description ||
                       Code != _originalSnippet.Code ||
                       IsShared != _originalSnippet.IsShared ||
                       Placeholders.IsDifferentFromSource(_originalSnippet.Placeholders);
            }
        }

        /// <summary>
        /// True for new snippets too, since they have no saved shortcut.
        /// </summary>
        public bool ShortcutHasChanged => _originalSnippet == null || Shortcut != _originalSnippet.Shortcut;

        public bool IsShared
        {
            get => _isShared;
            set => SetField(ref _isShared, value);
        }

        /// <summary>
        /// Wraps a stored snippet by copying its fields and wrapping each of its placeholders, and
        /// keeps the snippet itself as the baseline.
        /// </summary>
        public SnippetViewModel(Snippet snippet) : 
            this(snippet.Shortcut, 
                snippet.Description, 
                snippet.Code, 
                snippet.IsShared, 
                new PlaceholdersViewModel(snippet.Placeholders.Select(placeholder => new PlaceholderViewModel(placeholder))), 
                snippet)
        {
        }

        /// <summary>
        /// Overload for snippets that aren't shared.
        /// </summary>
        public SnippetViewModel(string shortcut, string description, string code, PlaceholdersViewModel placeholders, Snippet originalSnippet = null)
            : this(shortcut, description, code, false, placeholders, originalSnippet)
        {
        }

        public SnippetViewModel(
            string shortcut, 
            string description, 
            string code, 
            bool isShared, 
            PlaceholdersViewModel placeholders, 
            Snippet originalSnippet = null)
        {
            // Placeholders has to be assigned and subscribed before Code is set, because the Code
            // setter syncs this list and later renames must reach this instance.
            Placeholders = placeholders;

            Placeholders.PlaceholderNameChanged += PlaceholderNameChanged;

            Shortcut = shortcut;
            Description = description;
            Code = code;
            IsShared = isShared;

            // The baseline is assigned after the setters run; none of those setters read it.
            _originalSnippet = originalSnippet;
        }

        private void SetSnippetIsValid()
        {
            // Example: shortcut "ssf" with empty code gives false, as does any shortcut that isn't
            // a valid identifier.
            CanSave = !IsInvalidShortcut && !string.IsNullOrEmpty(Shortcut) && !string.IsNullOrEmpty(Code);
        }

        private void ModifyPlaceholdersOnCodeChange()
        {
            // Placeholders are matched by name only: if the code holds placeholders a and b while
            // the list holds a and c, b is added and c is removed, and a keeps its existing
            // default value.
            IEnumerable<PlaceholderViewModel> added, removed;
            if (!string.IsNullOrEmpty(Code))
            {
                // The factory starts with no known placeholders and is only used here to parse the
                // code.
                var containerFactory = new SnippetPlaceholdersContainerFactory(new List<ISnippetPlaceholder>());
                var currentPlaceholders = Placeholders.PlaceholdersList;

                var placeholderReplacer = new BuiltInPlaceholderReplacer(context: null, dateTimeProvider: new StandardDateTimeProvider());

                var fromCode = containerFactory.GetPlaceholders(Code, placeholderReplacer).Placeholders.Select(placeholder => new PlaceholderViewModel(placeholder)).ToList();
                var comparer = new Helper.PlaceholderNameComparer();

                added = fromCode.Except(currentPlaceholders, comparer);
                removed = currentPlaceholders.Except(fromCode, comparer);
            }
            else
            {
                // Empty or null code has no placeholders, so every current one is marked for
                // removal.
                added = Enumerable.Empty<PlaceholderViewModel>();
                removed = Placeholders.PlaceholdersList;
            }
            Placeholders.DoPlaceholderAlterations(added, removed);
        }

        private void PlaceholderNameChanged(string oldName, string newName)
        {
            // Every $old$ becomes $new$; for example, renaming db to dbName turns "USE $db$" into
            // "USE $dbName$". Assigning through Code re-runs the sync and the validity check.
            Code = Code.Replace($"${oldName}$", $"${newName}$");
        }

        /// <summary>
        /// Shown in the grid's Owner column: the owner of a shared snippet, else nothing.
        /// </summary>
        public string Owner => IsShared ? _originalSnippet?.Owner : string.Empty;

        /// <summary>
        /// The snippet as it now stands on the page (the grid asks it whether it is read-only).
        /// </summary>
        public Snippet GetSnippet()
        {
            // Builds a fresh Snippet from the current values; the owner comes from the baseline,
            // so it is null for a new snippet.
            return new Snippet(Shortcut, Description, Code, Placeholders.ToISnippetPlaceholders(), IsShared, _originalSnippet?.Owner);
        }

        public SnippetViewModel Clone()
        {
            // The copy gets its own placeholder list but keeps the same baseline; its constructor
            // re-runs the setters, so its placeholders are synced with the code again.
            return new SnippetViewModel(Shortcut, Description, Code, IsShared, Placeholders.Clone(), _originalSnippet);
        }

        public void AfterUpdate()
        {
            // A new snippet gets no baseline here, so it stays new and dirty after this call.
            if (_originalSnippet == null) return;

            // The baseline takes the placeholders just saved, so IsDirty compares placeholders
            // against the state after saving.
            var placeholders = new List<ISnippetPlaceholder>(Placeholders.ToISnippetPlaceholders());

            // The fields are read directly, and the owner carries over from the old baseline.
            _originalSnippet = new Snippet(_shortcut, _description, _code, placeholders, _isShared, _originalSnippet.Owner);
        }
    }
}
