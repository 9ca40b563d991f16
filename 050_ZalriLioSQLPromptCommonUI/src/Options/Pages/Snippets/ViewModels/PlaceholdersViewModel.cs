/*
 * Owns the ordered placeholder list for one snippet and exposes it as a WPF collection view whose
 * current item is the selection. Each placeholder it holds gets a validator that refuses built-in
 * names and names already in the list, and each accepted rename is forwarded through
 * PlaceholderNameChanged. Items passed to DoPlaceholderAlterations have these handlers attached or
 * detached, and Dispose detaches them from whatever is in the list. It can also compare itself
 * with a stored placeholder set and convert back to engine placeholders.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Data;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Helper;
using ZalriLio.SqlPrompt.Core.DateAndTime;
using ZalriLio.SqlPrompt.Engine.Snippets;
using ZalriLio.SqlPrompt.Engine.Snippets.BuiltInPlaceholders;
using ZalriLio.SqlPrompt.Metadata.Engine.Snippets;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels
{
    public class PlaceholdersViewModel : ViewModelBase, IDisposable
    {
        private readonly BuiltInPlaceholderReplacer _builtInPlaceholderReplacer;
        private ICollectionView _placeholders;
        internal IList<PlaceholderViewModel> PlaceholdersList { get; private set; }

        public ICollectionView Placeholders
        {
            get { return _placeholders; }
            private set { SetField(ref _placeholders, value); }
        }

        public event Action<string, string> PlaceholderNameChanged;

        public PlaceholdersViewModel(IEnumerable<PlaceholderViewModel> placeholders)
        {
            // Used here only for IsBuiltInPlaceholder, to stop a user-defined placeholder from
            // taking a built-in name.
            _builtInPlaceholderReplacer = new BuiltInPlaceholderReplacer(null, new StandardDateTimeProvider());

            PlaceholdersList = placeholders.ToList();
            // The view wraps the copied list, so direct changes to PlaceholdersList appear in the
            // view only after Refresh.
            Placeholders = CollectionViewSource.GetDefaultView(PlaceholdersList);
            Placeholders.MoveCurrentTo(null);

            HookUpPlaceholderEvents();
        }

        private void HookUpPlaceholderEvents()
        {
            foreach (var placeholder in PlaceholdersList)
            {
                AddPlaceholderEvents(placeholder);
            }
        }

        /// <summary>
        /// Renaming a placeholder to its own current name also fails, because that name is already
        /// in the list.
        /// </summary>
        private bool PlaceholderNameIsValid(string newName)
        {
            return !_builtInPlaceholderReplacer.IsBuiltInPlaceholder(newName) &&
                PlaceholdersList.All(placeholder => placeholder.Name != newName);
        }

        private void OnPlaceholderNameChanged(string oldName, string newName)
        {
            PlaceholderNameChanged?.Invoke(oldName, newName);
        }

        public PlaceholdersViewModel Clone()
        {
            // Each placeholder is cloned and a new view model is built, so the copy has its own
            // handlers and shares no items with this one.
            return new PlaceholdersViewModel(PlaceholdersList.Select(parameter => parameter.Clone()));
        }

        public void Dispose()
        {
            foreach (var placeholder in PlaceholdersList)
            {
                RemovePlaceholderEvents(placeholder);
            }
        }

        private void AddPlaceholderEvents(PlaceholderViewModel placeholder)
        {
            placeholder.ValidatingPlaceholderName += PlaceholderNameIsValid;
            placeholder.NameChanged += OnPlaceholderNameChanged;
        }

        private void RemovePlaceholderEvents(PlaceholderViewModel placeholder)
        {
            placeholder.ValidatingPlaceholderName -= PlaceholderNameIsValid;
            placeholder.NameChanged -= OnPlaceholderNameChanged;
        }

        public bool IsDifferentFromSource(IEnumerable<ISnippetPlaceholder> placeholders)
        {
            var sourcePlaceholders = placeholders.Select(placeholder => new PlaceholderViewModel(placeholder));
            // Compares in view order using the name and default value comparer, so the result is
            // true if the count, the order or any pair differs.
            return !_placeholders.Cast<PlaceholderViewModel>().SequenceEqual(sourcePlaceholders, new PlaceholderNameAndDefaultValueComparer());
        }

        public IEnumerable<ISnippetPlaceholder> ToISnippetPlaceholders()
        {
            return PlaceholdersList.Select(placeholder => new SnippetPlaceholder(placeholder.Name, placeholder.DefaultValue));
        }

        public void OffsetSelectedPlaceholder(int offset)
        {
            var placeholdersList = PlaceholdersList;
            var currentItem = (PlaceholderViewModel)Placeholders.CurrentItem;
            if (currentItem != null)
            {
                // The caller must keep oldIndex + offset inside the list; for example, the
                // selected item at index 2 with offset -1 swaps indexes 2 and 1, while index 0
                // with offset -1 throws.
                int oldIndex = placeholdersList.IndexOf(currentItem);

                var oldValue = placeholdersList[oldIndex];

                placeholdersList[oldIndex] = placeholdersList[oldIndex + offset];
                placeholdersList[oldIndex + offset] = oldValue;

                // Refresh rebuilds the view from the swapped list, and reselecting the same item
                // keeps the selection on the moved placeholder.
                Placeholders.Refresh();
                Placeholders.MoveCurrentTo(currentItem);
            }
        }

        public void DoPlaceholderAlterations(IEnumerable<PlaceholderViewModel> placeholdersToAdd, IEnumerable<PlaceholderViewModel> placeholdersToRemove)
        {
            var placeholdersList = PlaceholdersList;

            foreach (var placeholder in placeholdersToAdd)
            {
                placeholdersList.Add(placeholder);
                AddPlaceholderEvents(placeholder);
            }

            // ToList takes a snapshot before the list changes, so a sequence built from
            // PlaceholdersList itself can be passed in without breaking the loop.
            foreach (var placeholder in placeholdersToRemove.Reverse().ToList())
            {
                placeholdersList.Remove(placeholder);
                RemovePlaceholderEvents(placeholder);
            }

            // An InvalidOperationException from Refresh is ignored, and the view keeps its
            // previous state until it is refreshed again.
            try
            {
                Placeholders.Refresh();
            }
            catch (System.InvalidOperationException)
            {
            }
        }
    }
}
