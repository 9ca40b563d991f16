/*
 * Code-behind for the warnings panel that restricts its data context to a warnings view model.
 */
using System.Windows.Controls;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Warnings.ViewModels;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Warnings
{
    public partial class WarningsPanel : UserControl
    {
        public WarningsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setter-only and typed, storing the model in the inherited DataContext.
        /// </summary>
        public WarningsPanelViewModel DataContext
        {
            set { base.DataContext = value; }
        }
    }
}
