using System;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.Help;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Views;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// The Snippets page of the options form: the snippet list of its view model, whose edits are
    /// written through the snippet manager only when the form's OK calls Save.
    /// </summary>
    internal sealed class SnippetsPage : OptionsPageBase
    {
        private readonly SnippetsPageViewModel _viewModel;
        private readonly SnippetGrid _snippetGrid;
        private readonly Button _newButton;

        public SnippetsPage(AllOptions options, SnippetsPageViewModel viewModel)
            : base(options)
        {
            _viewModel = viewModel;
            _snippetGrid = new SnippetGrid
            {
                Dock = DockStyle.Fill,
                // No sharing platform is in this version: every snippet is the user's own.
                ReadOnlyCheck = _ => false,
                PlatformAvailabilityCheck = () => false
            };
            _snippetGrid.DeletingItems += DeleteSelectedSnippets;
            _snippetGrid.EditingSelectedItem += EditSelectedSnippet;
            _newButton = new Button { Text = "New...", Dock = DockStyle.Bottom };
            _newButton.Click += (_, _) => EditSnippet(null);
            Controls.Add(_snippetGrid);
            Controls.Add(_newButton);
            _viewModel.OnRefreshSnippetList += PopulateUi;
        }

        public override string Title => "Snippets";

        public override HelpContextId HelpId => HelpContextId.OptionsSnippets;

        public void Save()
        {
            _viewModel.SaveChangesToModel();
        }

        protected override void PopulateUi()
        {
            _snippetGrid.SetSnippets(_viewModel.SnippetList, null);
        }

        /// <summary>
        /// As the grid's Edit menu item: one selected snippet, else nothing.
        /// </summary>
        private void EditSelectedSnippet()
        {
            var selected = _snippetGrid.SelectedViewModels.ToList();
            if (selected.Count == 1)
                EditSnippet(selected[0]);
        }

        /// <summary>
        /// Opens the snippet editor over a copy of the snippet (a new one when null); on Save the
        /// copy takes its place in the list, and one it overwrites (same shortcut) leaves it.
        /// </summary>
        private void EditSnippet(SnippetViewModel snippet)
        {
            var copy = snippet?.Clone() ?? new SnippetViewModel(string.Empty, string.Empty, string.Empty, new PlaceholdersViewModel(new PlaceholderViewModel[0]));
            using (var form = new AddEditSnippetForm(copy, shortcut => FindOther(shortcut, snippet) != null))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                    return;
            }

            _viewModel.SnippetList.Remove(FindOther(copy.Shortcut, snippet));
            var index = _viewModel.SnippetList.IndexOf(snippet);
            if (index >= 0)
                _viewModel.SnippetList[index] = copy;
            else
                _viewModel.SnippetList.Add(copy);

            _viewModel.Snippets.Refresh();
            PopulateUi();
            _snippetGrid.SetSelectedSnippet(copy.Shortcut);
        }

        /// <summary>
        /// Shortcuts match ignoring case, as the snippet manager keys them.
        /// </summary>
        private SnippetViewModel FindOther(string shortcut, SnippetViewModel edited)
        {
            return _viewModel.SnippetList.FirstOrDefault(s => s != edited && string.Equals(s.Shortcut, shortcut, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Deleted snippets leave the page's list; Save then removes them from the manager.
        /// </summary>
        private void DeleteSelectedSnippets()
        {
            foreach (var snippet in _snippetGrid.SelectedViewModels.ToList())
            {
                _viewModel.SnippetList.Remove(snippet);
            }

            _viewModel.Snippets.Refresh();
            _snippetGrid.MaintainScrollPosition(PopulateUi);
        }
    }
}
