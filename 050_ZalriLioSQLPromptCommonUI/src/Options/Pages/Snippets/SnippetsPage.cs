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
            Controls.Add(_snippetGrid);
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
