/*
 * Treats placeholder view models as equal when their names match, ignoring default values;
 * SnippetViewModel uses it with Except to find which placeholders the code added or removed.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Helper
{
    class PlaceholderNameComparer : IEqualityComparer<PlaceholderViewModel>
    {
        public bool Equals(PlaceholderViewModel x, PlaceholderViewModel y)
        {
            return x.Name == y.Name;
        }

        public int GetHashCode(PlaceholderViewModel viewModel)
        {
            return viewModel.Name.GetHashCode();
        }
    }
}
