using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions;

namespace ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ComparisonOptions
{
    /// <summary>
    /// Makes a check box's view model of each comparison option, in the order given (written from
    /// the callers).
    /// </summary>
    public class ComparisonOptionViewModelRetriever
    {
        private readonly IEnumerable<ComparisonOption> m_Options;

        public ComparisonOptionViewModelRetriever(IEnumerable<ComparisonOption> options)
        {
            m_Options = options;
        }

        public IList<ComparisonOptionViewModel> GetOptionViewModels()
        {
            return m_Options.Select(option => new ComparisonOptionViewModel(option.Name, option.Enabled)).ToList();
        }
    }
}
