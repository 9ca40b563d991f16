/*
 * Holds the bindable state of the progress dialog. This covers the sub-task rows, the progress bar
 * range and value, and a taskbar fraction derived from them. The window title is composed from a
 * base title plus a status suffix. Setters notify on every assignment, and computed properties are
 * announced from the setters they depend on.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Progress
{
    public sealed class ProgressStateViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to 100, so the taskbar fraction is defined before the first progress report
        /// arrives.
        /// </summary>
        private int m_ProgressBarMax = 100;
        private int m_ProgressBarValue = 0;
        private string m_TitleSuffix;
        private string m_BaseTitle;

        public ProgressStateViewModel()
        {
            ProgressItems = new ObservableCollection<ProgressItem>();
        }

        public ObservableCollection<ProgressItem> ProgressItems { get; }

        public int ProgressBarMax
        {
            get => m_ProgressBarMax;
            set
            {
                m_ProgressBarMax = value;
                OnPropertyChanged();
            }
        }

        public int ProgressBarValue
        {
            get => m_ProgressBarValue;
            set
            {
                m_ProgressBarValue = value;
                OnPropertyChanged();
                // TaskbarProgressValue is computed from the value, so it is announced along with
                // it.
                OnPropertyChanged(nameof(TaskbarProgressValue));
            }
        }

        /// <summary>
        /// Concatenates the two parts; a null part adds nothing. For example, "Comparing" plus " -
        /// Running" gives "Comparing - Running".
        /// </summary>
        public string Title => m_BaseTitle + TitleSuffix;

        public string TitleSuffix
        {
            get => m_TitleSuffix;
            set
            {
                m_TitleSuffix = value;
                // Only Title is announced, because the view binds to the composed title rather
                // than to the suffix alone.
                OnPropertyChanged("Title");
            }
        }

        public string BaseTitle
        {
            get => m_BaseTitle;
            set
            {
                m_BaseTitle = value;
                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Casting to double avoids integer division. For example, 25 of 100 gives 0.25, and a
        /// maximum of 0 yields NaN or Infinity instead of throwing.
        /// </summary>
        public double TaskbarProgressValue => (double) m_ProgressBarValue/(double) m_ProgressBarMax;
        
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
