using System.Windows;

namespace Reflector
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : System.Windows.Application
    {
        /// <summary>
        /// App.xaml sets no StartupUri, so constructing App opens no window.
        /// </summary>
        public App()
        {
            InitializeComponent();
        }
    }
}
