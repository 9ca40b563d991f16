/*
 * Holds the warnings shown by the warnings panel and exposes whether there are any.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Warnings.ViewModels
{
    public class WarningsPanelViewModel : ViewModelBase
    {

        /// <summary>
        /// Starting empty means HasWarnings is false until a list is assigned.
        /// </summary>
        private IEnumerable<IWarning> m_Warnings = Enumerable.Empty<IWarning>();
        public IEnumerable<IWarning> Warnings
        {
            get
            {
                return m_Warnings;
            }
            // HasWarnings is derived from Warnings, so both names are raised to keep bindings on
            // each in step.
            set
            {
                m_Warnings = value;
                OnPropertyChanged("Warnings");
                OnPropertyChanged("HasWarnings");
            }
        }

        public bool HasWarnings
        {
            get { return Warnings.Any(); }
        }
        public WarningsPanelViewModel()
        {

        }
    }
}
