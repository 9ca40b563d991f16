using System.Windows.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Controls {
    /// <summary>
    /// Interaction logic for ProRosette.xaml
    /// </summary>
    public partial class ProRosette : UserControl
    {
        /// <summary>
        /// This control has no behaviour of its own; the constructor only loads its XAML.
        /// </summary>
        public ProRosette()
        {
            InitializeComponent();
        }
    }
}
