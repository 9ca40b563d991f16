/*
 * Code-behind for the owner mappings user control; it only loads its XAML.
 */
using System.Windows.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View
{
    public partial class OwnerMappingsWindow : UserControl
    {
        public OwnerMappingsWindow()
        {
            InitializeComponent();
        }
    }
}
