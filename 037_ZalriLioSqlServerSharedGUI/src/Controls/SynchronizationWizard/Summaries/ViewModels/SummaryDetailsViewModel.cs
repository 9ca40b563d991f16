/*
 * Holds the summary groups shown in the details panel. Each assignment, even of the same
 * collection, calls OnPropertyChanged with "SummaryGroups" so bound views can reload.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries.ViewModels
{
    internal class SummaryDetailsViewModel : ViewModelBase
    {
        private IEnumerable<SummaryGroup> m_SummaryGroups;

        public IEnumerable<SummaryGroup> SummaryGroups
        {
            get { return m_SummaryGroups; }
            set
            {
                m_SummaryGroups = value;
                OnPropertyChanged("SummaryGroups");
            }
        }
    }
}
