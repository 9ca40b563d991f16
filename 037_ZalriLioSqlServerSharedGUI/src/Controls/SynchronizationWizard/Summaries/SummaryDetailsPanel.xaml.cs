/*
 * Code-behind for a WPF panel of summary details. The write-only DataContext accepts only a
 * SummaryDetailsViewModel and hands it to the base DataContext for binding.
 */
using System.Windows.Controls;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries.ViewModels;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    public partial class SummaryDetailsPanel : UserControl
    {
        public SummaryDetailsPanel()
        {
            InitializeComponent();
        }

        internal SummaryDetailsViewModel DataContext
        {
            set { base.DataContext = value; }
        }
    }
}
