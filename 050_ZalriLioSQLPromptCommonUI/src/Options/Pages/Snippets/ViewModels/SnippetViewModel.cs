/*
 * Holds an editable copy of a snippet, keeping a baseline Snippet in _originalSnippet that IsDirty
 * compares against and GetSnippet draws fixed fields from. Setting Code re-parses the body for
 * placeholders and reconciles the Placeholders list, keeping the defaults of names that survive.
 * Renaming a placeholder rewrites the body, which runs through the Code setter again. The Shortcut
 * and Code setters both recompute CanSave. Both constructors assign Placeholders before Code
 * because the Code setter reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Controls;
using ZalriLio.SqlPrompt.Core.DateAndTime;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;
using ZalriLio.SqlPrompt.Engine.Snippets.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.UI;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels
{
    [DebuggerDisplay("{_shortcut}")]
    public class SnippetViewModel : ViewModelBase
    {
        private readonly Snippet _originalSnippet;

        private bool _canSave;
        private bool _isInvalidShortcut;
        private string _shortcut;
        private string _code;
        private string _description;
        private readonly string _owner;

        public static SnippetViewModel ForNewSnippet()
            => ForNewSnippet(string.Empty, string.Empty);

        public static SnippetViewModel ForNewSnippet(string shortcut, string body)
            => ForNewSnippet(shortcut, string.Empty, body);

        /// <summary>
        /// A new snippet starts with an empty placeholder list and an empty owner; Status stays at
        /// its default until set.
        /// </summary>
        public static SnippetViewModel ForNewSnippet(string shortcut, string description, string body)
        {
            var placeholders = new PlaceholdersViewModel();

            return new SnippetViewModel(shortcut, description, body, placeholders, string.Empty);
        }

        public static SnippetViewModel ForNewDefaultSnippet(Snippet snippet)
            => new SnippetViewModel(snippet, isNewDefaultSnippet: true);

        public static SnippetViewModel ForExistingSnippet(Snippet snippet)
            => new SnippetViewModel(snippet);

        public Snippet GetSnippet()
        {
            // Placeholder names become dictionary keys, so two entries sharing a name make
            // ToDictionary throw. Id, LastModified, Owner and folder path come from the baseline;
            // the other fields come from the current edits.
            var placeholders = Placeholders.PlaceholdersList.Select(p => (p.Name, p.DefaultValue)).ToDictionary(p => p.Name, p => p.DefaultValue);

            return new Snippet(_originalSnippet.Id, _shortcut, _description, Status, _originalSnippet.LastModified,
                _originalSnippet.Owner, _code, placeholders, _originalSnippet.RelativeFolderPath);
        }

        private bool PlaceholdersChanged
        {
            get
            {
                // Both sides are compared as sets of name and default pairs, so order is ignored.
                // A baseline of (a,1) against a current (a,2) counts as changed; a reordered list
                // does not.
                var varPlaceholders = _originalSnippet.Placeholders.Select(x => (x.Key, x.Value)).ToHashSet();
                var currentPlaceholders =
                    Placeholders.PlaceholdersList.Select(p => (p.Name, p.DefaultValue))
                        .ToHashSet();

                return !currentPlaceholders.SetEquals(varPlaceholders);
            }
        }

        public PlaceholdersViewModel Placeholders { get; }
        public bool IsNew { get; }

        public bool IsShared => Status == SnippetStatus.Shared || Status == SnippetStatus.PendingSync;

        private SnippetViewModel(Snippet snippet, bool isNewDefaultSnippet = false)
        {
            // The baseline gets its own dictionary built from the snippet's placeholders, and
            // IsDirty compares against it.
            Dictionary<string, string> placeholders = snippet.Placeholders.ToDictionary(p => p.Key, p => p.Value);
            _originalSnippet = new Snippet(snippet.Id, snippet.Prefix, snippet.Description, snippet.Status, snippet.LastModified, snippet.Owner, snippet.Body, placeholders, snippet.RelativeFolderPath);
            var placeholderViewModels = snippet.Placeholders.Select(placeholder => new PlaceholderViewModel(placeholder.Key, placeholder.Value));

            // Placeholders must exist and be subscribed before Code is set below, because the Code
            // setter reconciles them.
            Placeholders = new PlaceholdersViewModel(placeholderViewModels);
            Placeholders.PlaceholderNameChanged += PlaceholderNameChanged;

            // Shortcut is set while Code is still null, so CanSave stays false until the Code
            // setter recomputes it.
            Shortcut = snippet.Prefix;
            Description = snippet.Description;
            Code = snippet.Body;
            Status = snippet.Status;
            _owner = snippet.Owner;

            IsNew = isNewDefaultSnippet;
        }

        private SnippetViewModel(string shortcut, string description, string code, PlaceholdersViewModel placeholders, string owner)
        {
            // The baseline takes a fresh Guid, Private status, the current UTC time, and a null
            // owner, placeholder map and folder path. IsNew makes IsDirty true without comparing
            // against this baseline.
            _originalSnippet = new Snippet(Guid.NewGuid(), shortcut, description, SnippetStatus.Private, DateTime.UtcNow, null, code, null, null);
            Placeholders = placeholders;
            Placeholders.PlaceholderNameChanged += PlaceholderNameChanged;

            Shortcut = shortcut;
            Description = description;
            _owner = owner;
            Code = code;
            IsNew = true;
        }

        public IEnumerable<PlaceholderCompletionCandidateViewModel> AutoCompletionData
        {
            get
            {
                // Rebuilt on every read: names from the user placeholder list come first, then the
                // built-in ones.
                var builtInPlaceholders =
                    new BuiltInPlaceholderReplacer(null, new StandardDateTimeProvider()).GetBuiltInPlaceholders()
                        .Select(placeholder => new PlaceholderCompletionCandidateViewModel(placeholder));

                return (Placeholders == null
                        ? Enumerable.Empty<PlaceholderCompletionCandidateViewModel>()
                        : Placeholders.PlaceholdersList.Select(x => new PlaceholderCompletionCandidateViewModel(x.Name)))
                    .Concat(builtInPlaceholders);
            }
        }

        public string Shortcut
        {
            get => _shortcut;
            set
            {
                SetField(ref _shortcut, value);
                // IsInvalidShortcut is updated before SetSnippetIsValid so that CanSave sees the
                // new validity.
                IsInvalidShortcut = !value.IsValidIdentifier();
                SetSnippetIsValid();
            }
        }

        public string Description
        {
            get => _description;
            set => SetField(ref _description, value);
        }

        public string Owner
        {
            get
            {
                // PendingSync shows a fixed status text in place of an owner; the stored owner
                // appears only for Shared.
                switch (Status)
                {
                    case SnippetStatus.PendingSync:
                        return "Pending synchronization...";
                    case SnippetStatus.Shared:
                        return _owner;
                    default:
                        return string.Empty;
                }
            }
        }

        public string Code
        {
            get => _code;
            set
            {
                SetField(ref _code, value);
                // Placeholders are reconciled from the new body before validity is checked and
                // before listeners re-read AutoCompletionData, which is built from that list.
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

        public bool CanSave
        {
            get => _canSave;
            set => SetField(ref _canSave, value);
        }

        public bool IsDirty
        {
            get
            {
                // A new snippet counts as dirty whatever its fields hold.
                if (IsNew)
                {
                    return true;
                }

                return Shortcut != _originalSnippet.Prefix ||
                       Description != _originalSnippet.Description ||
                       Code != _originalSnippet.Body ||
                       PlaceholdersChanged ||
                       Status != _originalSnippet.Status;
            }
        }

        public bool ShortcutHasChanged => _originalSnippet == null || Shortcut != _originalSnippet.Prefix;

        public SnippetStatus Status { get; set; }

        private void SetSnippetIsValid()
        {
            // Example: a valid, non-empty shortcut with an empty body gives false.
            CanSave = !IsInvalidShortcut && !string.IsNullOrEmpty(Shortcut) && !string.IsNullOrEmpty(Code);
        }

        private void ModifyPlaceholdersOnCodeChange()
        {
            ICollection<PlaceholderViewModel> placeholdersToDelete;
            ICollection<PlaceholderViewModel> placeholdersToAdd;

            // With an empty body, the first set passed below is empty and the second holds every
            // current placeholder.
            if (string.IsNullOrEmpty(Code))
            {
                placeholdersToDelete = new PlaceholderViewModel[] { };
                placeholdersToAdd = Placeholders.PlaceholdersList;
            }
            else
            {
                var existingPlaceholders = Placeholders.PlaceholdersList;
                // Keyed by name, so defaults survive edits that keep a placeholder's name;
                // duplicate names in the list would make ToDictionary throw.
                var oldValues = existingPlaceholders.ToDictionary(p => p.Name, p => p.DefaultValue);

                var placeholderContainer = new SnippetPlaceholdersContainerFactory(null)
                    .GetPlaceholders(Code, new BuiltInPlaceholderReplacer(null, new StandardDateTimeProvider()));

                var newPlaceholders = placeholderContainer.Placeholders
                    .Select(placeholder => new PlaceholderViewModel(placeholder))
                    .Select(placeholder =>
                    {
                        // A name that is not in the old list gets the value TryGetValue leaves,
                        // which is null.
                        oldValues.TryGetValue(placeholder.Name, out var defaultValue);
                        return new PlaceholderViewModel(placeholder.Name, defaultValue);
                    }).ToList();

                var placeholderComparer = new PlaceholderComparer();

                // The first set holds placeholders found in the body but missing from the list,
                // and the second holds list entries no longer found in the body. Both are judged
                // by PlaceholderComparer.
                placeholdersToDelete = newPlaceholders.Except(existingPlaceholders, placeholderComparer).ToList();
                placeholdersToAdd = existingPlaceholders.Except(newPlaceholders, placeholderComparer).ToList();
            }

            Placeholders.DoPlaceholderAlterations(placeholdersToDelete, placeholdersToAdd);
        }

        private void PlaceholderNameChanged(string oldName, string newName)
        {
            // Every occurrence of the old name wrapped in dollar signs is replaced, so renaming
            // table to tbl turns FROM $table$ into FROM $tbl$. Assigning Code then reconciles the
            // list again.
            Code = Code.Replace($"${oldName}$", $"${newName}$");
        }
    }
}
