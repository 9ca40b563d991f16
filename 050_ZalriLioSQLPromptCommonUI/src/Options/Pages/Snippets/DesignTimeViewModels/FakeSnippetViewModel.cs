/*
 * Design-time snippet with a fixed shortcut, description and code plus the two sample
 * placeholders, all passed straight to the SnippetViewModel constructor.
 */
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.DesignTimeViewModels
{
    class FakeSnippetViewModel : SnippetViewModel
    {
        public FakeSnippetViewModel()
            : base("ssf",
                "SELECT * FROM table snippet",
                "SELECT * FROM ",
                new FakePlaceholdersViewModel())
        {
        }
    }
}
