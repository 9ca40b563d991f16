/*
 * Holds one row of the progress dialog: a main label, a sub label, and running, completed and
 * failed flags. Each setter notifies bindings every time it is called, even when the value is
 * unchanged. IsRunning is derived, so setting IsCompleted or Failed also raises a change for
 * IsRunning.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Progress
{
    public sealed class ProgressItem : INotifyPropertyChanged
    {
        private bool m_Failed;
        private bool m_IsCompleted;
        private bool m_IsRunning;
        private string m_MainText;
        private string m_SubText;

        public string MainText
        {
            get => m_MainText;
            set
            {
                m_MainText = value;
                OnPropertyChanged();
            }
        }

        public string SubText
        {
            get => m_SubText;
            set
            {
                m_SubText = value;
                OnPropertyChanged();
            }
        }

        public bool IsRunning
        {
            // Reads true only when the stored flag is set and the row has neither completed nor
            // failed. For example, running=true with completed=true reads false.
            get => m_IsRunning && !m_IsCompleted && !m_Failed;
            set
            {
                m_IsRunning = value;
                OnPropertyChanged();
            }
        }

        public bool IsCompleted
        {
            get => m_IsCompleted;
            set
            {
                m_IsCompleted = value;
                OnPropertyChanged();
                // Completion can change the derived IsRunning value, so bindings to it are told to
                // re-read it.
                OnPropertyChanged("IsRunning");
            }
        }

        public bool Failed
        {
            get => m_Failed;
            set
            {
                m_Failed = value;
                OnPropertyChanged();
                // A failure also forces IsRunning to false, so it is re-announced here too.
                OnPropertyChanged("IsRunning");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
