/*
 * Treats two placeholder view models as equal only when both name and default value match; the
 * hash is built from the same two fields, so equal items hash alike.
 */
using System.Collections.Generic;
using ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages.Snippets.Helper
{
    class PlaceholderNameAndDefaultValueComparer : IEqualityComparer<PlaceholderViewModel>
    {
        public bool Equals(PlaceholderViewModel x, PlaceholderViewModel y)
        {
            return x.Name == y.Name && x.DefaultValue == y.DefaultValue;
        }

        public int GetHashCode(PlaceholderViewModel viewModel)
        {
            unchecked
            {
                // A null field contributes 0, so with a null default the result is 0 * 397 ^ name
                // hash, which is just the name hash; unchecked lets the multiply wrap instead of
                // throwing.
                var hashCode = viewModel.DefaultValue != null ? viewModel.DefaultValue.GetHashCode() : 0;
                hashCode = (hashCode * 397) ^ (viewModel.Name != null ? viewModel.Name.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
