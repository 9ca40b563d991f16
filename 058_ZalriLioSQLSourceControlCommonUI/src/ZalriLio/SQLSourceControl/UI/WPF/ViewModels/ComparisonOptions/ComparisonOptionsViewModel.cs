using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ComparisonOptions
{
    /// <summary>
    /// The comparison options dialog: the options' check boxes, and Save, which hands each option's
    /// name and state to the save callback (written from the callers).
    /// </summary>
    public class ComparisonOptionsViewModel
    {
        private readonly Action<IDictionary<string, bool>> m_OnSave;

        public ComparisonOptionsViewModel(ComparisonOptionViewModelRetriever retriever, Action<IDictionary<string, bool>> onSave)
        {
            Options = retriever.GetOptionViewModels();
            m_OnSave = onSave;
        }

        public IList<ComparisonOptionViewModel> Options { get; }

        public void Save()
        {
            m_OnSave(Options.ToDictionary(option => option.Name, option => option.Enabled));
        }
    }
}
