using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Connection.View
{
    /// <summary>Asks for the user name and password of a source-control repository.</summary>
    public partial class SOCCredentialsWindow
    {
        public SOCCredentialsWindow()
        {
            InitializeComponent();
        }

        /// <summary>A password box can't be bound, so the password reaches the view model here.</summary>
        private void OkClick(object sender, RoutedEventArgs e)
        {
            ((SOCCredentialsEntryViewModel) DataContext).Password = m_Password.Password;
            DialogResult = true;
        }
    }

    /// <summary>What the credentials window shows and gives back.</summary>
    public class SOCCredentialsEntryViewModel
    {
        public string RepoDescription { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
