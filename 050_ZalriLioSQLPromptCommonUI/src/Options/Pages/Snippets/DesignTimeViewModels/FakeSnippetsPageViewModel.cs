/*
 * Design-time page view model that passes a fixed folder path to the base constructor and adds
 * nothing else.
 */
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.DesignTimeViewModels
{
    class FakeSnippetsPageViewModel : Options.Pages.Snippets.ViewModels.SnippetsPageViewModel
    {
        public FakeSnippetsPageViewModel() : base("C:/snippets")
        {
        }
    }
}
