/*
 * Design-time placeholder list with two fixed entries, so the designer has rows to show; the list
 * goes straight into the base PlaceholdersViewModel constructor.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.DesignTimeViewModels
{
    class FakePlaceholdersViewModel : PlaceholdersViewModel
    {
        public FakePlaceholdersViewModel()
            : base(GetData())
        {
        }

        private static IList<PlaceholderViewModel> GetData()
        {
            return new List<PlaceholderViewModel>
            {
                new PlaceholderViewModel("dbName", "[default value]"),
                new PlaceholderViewModel("dbName2", "[default value]")
            };
        }
    }
}
