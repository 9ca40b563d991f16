/*
 * Answers every help request with a modal message box that names what was asked for. The
 * constructor wraps each private Exec method in a nested DelegateCommand and stores it in a
 * get-only command property, so each command is created once per service instance. Executing a
 * command runs its method and blocks until the box is closed. The help-topic methods append the
 * given number or identifier to a fixed text.
 */
using System;
using System.Windows.Forms;
using System.Windows.Input;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;

namespace ZalriLio.SqlServer.SharedGUI.Services.Fake
{
    class FakeHelpService : IHelpService
    {

        public FakeHelpService()
        {
            // The commands have to be built here because the properties are get-only. Each lambda
            // drops its argument, so any command parameter is lost.
            ShowAboutScreen = new DelegateCommand(x => ExecShowAboutScreen());
            ShowZalriLioWebsite = new DelegateCommand(x => ExecShowZalriLioWebsite());
            ShowHelpContents = new DelegateCommand(x => ExecShowHelpContents());
            ShowSupportForums = new DelegateCommand(x => ExecShowSupportForums());
            ShowProductWebPage = new DelegateCommand(x => ExecShowProductWebPage());
            ShowBuyNowPage = new DelegateCommand(x => ExecShowBuyNowPage());
            ProvideFeedback = new DelegateCommand(x => ExecProvideFeedback());
        }

        public ICommand ShowZalriLioWebsite { get; }
        public ICommand ShowAboutScreen { get; }
        public ICommand ProvideFeedback { get; }
        public ICommand ShowHelpContents { get; }
        public ICommand ShowSupportForums { get; }
        public ICommand ShowProductWebPage { get; }
        public ICommand ShowBuyNowPage { get; }

        public void ShowHelpTopicByNumber(long helpContextId)
        {
            // For a helpContextId of 42, the box reads "Showing help topic for number42".
            MessageBox.Show("Showing help topic for number" + helpContextId);
        }

        public void ShowHelpTopicByNumber(Control parent, long helpContextId)
        {
            MessageBox.Show("Showing help topic for number" + helpContextId);
        }

        public void ShowHelpTopicByContextID(HelpContextId helpContextId)
        {
            MessageBox.Show("Showing help topic for id" + helpContextId);
        }

        public void ShowHelpTopicByContextID(Control parent, HelpContextId helpContextId)
        {
            MessageBox.Show("Showing help topic for id" + helpContextId);
        }

        void ExecShowHelpContents()
        {
            MessageBox.Show("Showing help topic for help contents");
        }

        void ExecProvideFeedback()
        {
            MessageBox.Show("Showing feedback");
        }

        void ExecShowSupportForums()
        {
            MessageBox.Show("Showing support forums");
        }

        void ExecShowProductWebPage()
        {
            MessageBox.Show("Showing product page");
        }

        void ExecShowBuyNowPage()
        {
            MessageBox.Show("Showing buy now page");
        }

        void ExecShowZalriLioWebsite()
        {
            MessageBox.Show("Showing company website");
        }

        void ExecShowAboutScreen()
        {
            MessageBox.Show("Showing about screen");
        }

        /// <summary>
        /// A minimal ICommand that runs the wrapped action with a null argument, whatever parameter
        /// it is given, and always reports itself as executable.
        /// </summary>
        class DelegateCommand : ICommand
        {
            readonly Action<object> m_Action;

            public DelegateCommand(Action<object> action)
            {
                m_Action = action;
            }
            
            public void Execute(object parameter)
            {
                m_Action(null);
            }

            public bool CanExecute(object parameter)
            {
                return true;
            }

            public event EventHandler CanExecuteChanged;
        }
    }
}
