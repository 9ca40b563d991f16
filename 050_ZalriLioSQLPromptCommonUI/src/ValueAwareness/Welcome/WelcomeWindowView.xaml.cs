/*
 * WPF user control that builds its XAML-defined content in the constructor and sends each clicked
 * hyperlink's address to WebPageUtils.ShowWebPage.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using ZalriLio.SqlPrompt.Core.ToolWindow;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.ValueAwareness.Welcome
{
    public partial class WelcomeWindowView : UserControl, IAddInControl
    {
        public WelcomeWindowView()
        {
            InitializeComponent();
        }

        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The target Uri is passed on as a string, and the event is not marked handled here.
            WebPageUtils.ShowWebPage(e.Uri.ToString());
        }
    }
}
