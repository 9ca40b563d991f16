/*
 * View model for a message box dialog: each settable property stores its value and raises
 * PropertyChanged only when the value actually changes, so bindings refresh only for real changes.
 * The send-report action given to the constructor is exposed as a command, and the maximum height
 * is derived from the primary screen.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using ZalriLio.SqlServer.ConnectionControl.Models;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Error.ViewModel
{
    public class MessageBoxViewModel : INotifyPropertyChanged
    {
        private string m_DetailedMessage;
        private ErrorType m_ErrorType;
        private string m_FriendlyMessage;
        private bool m_HasDetailsButton;
        private bool m_HasSendReportLink;
        private readonly DelegateCommand m_SendReport;
        private string m_WindowTitle;

        /// <summary>
        /// The command ignores its parameter and just runs sendReport; a null action is only
        /// noticed when the command runs, as a NullReferenceException.
        /// </summary>
        public MessageBoxViewModel(Action sendReport)
        {
            m_SendReport = new DelegateCommand(_ => sendReport());
        }

        public string DetailedMessage
        {
            get => m_DetailedMessage;
            set
            {
                // String == compares by value, so setting equal text raises no event.
                if (value == m_DetailedMessage)
                    return;
                m_DetailedMessage = value;
                OnPropertyChanged(nameof(DetailedMessage));
            }
        }

        public string FriendlyMessage
        {
            get => m_FriendlyMessage;
            set
            {
                if (value == m_FriendlyMessage)
                    return;
                m_FriendlyMessage = value;
                OnPropertyChanged(nameof(FriendlyMessage));
            }
        }

        public bool HasDetailsButton
        {
            get => m_HasDetailsButton;
            set
            {
                if (value == m_HasDetailsButton)
                    return;
                m_HasDetailsButton = value;
                OnPropertyChanged(nameof(HasDetailsButton));
            }
        }

        public string WindowTitle
        {
            get => m_WindowTitle;
            set
            {
                if (value == m_WindowTitle)
                    return;
                m_WindowTitle = value;
                OnPropertyChanged(nameof(WindowTitle));
            }
        }

        /// <summary>
        /// This is ninety percent of the primary screen height, truncated to int: a 1080-pixel
        /// screen gives 972. No change event is raised for it.
        /// </summary>
        public int MaximumHeight => (int) (System.Windows.SystemParameters.PrimaryScreenHeight * 0.9);

        public bool HasSendReportLink
        {
            get => m_HasSendReportLink;
            set
            {
                if (value == m_HasSendReportLink)
                    return;
                m_HasSendReportLink = value;
                OnPropertyChanged(nameof(HasSendReportLink));
            }
        }

        public System.Windows.Input.ICommand SendReport => m_SendReport;

        public ErrorType ErrorType
        {
            get => m_ErrorType;
            set
            {
                if (value == m_ErrorType)
                    return;
                m_ErrorType = value;
                OnPropertyChanged(nameof(ErrorType));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters pass the name with nameof; a call with no argument gets the caller's member
        /// name.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the delegate to a local means that a handler removed on another thread
            // between the null check and the call cannot cause a null dereference.
            var propertyChangedHandler = PropertyChanged;
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
