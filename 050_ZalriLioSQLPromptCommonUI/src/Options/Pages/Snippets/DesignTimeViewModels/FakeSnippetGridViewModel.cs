/*
 * Design-time collection view over two sample snippets, each with its own sample placeholder list,
 * for the designer to bind a grid to.
 */
using System.Collections.Generic;
using System.Windows.Data;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.DesignTimeViewModels
{
    internal sealed class FakeSnippetGridViewModel : CollectionView
    {
        public FakeSnippetGridViewModel() : base(GetDefaultSnippets())
        {
            // Selects the first snippet so that views bound to the current item have something to
            // show.
            MoveCurrentToFirst();
        }

        private static List<SnippetViewModel> GetDefaultSnippets()
        {
            return new List<SnippetViewModel>
            {
                new SnippetViewModel("af", "Alter a function", "ALTER FUNCTION ",
                    new FakePlaceholdersViewModel()),
                new SnippetViewModel("af2", "Alter another function :D", "ALTER FUNCTION 2",
                    new FakePlaceholdersViewModel()),
            };
        }
    }
}
