using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
    /// <summary>
    /// A synchronization issue as the wizard shows it: reads and writes go to the issue it wraps,
    /// and a change of the user's data or resolution is announced through PropertyChanged.
    /// </summary>
    public class NotifyIssue : ISyncIssue, INotifyPropertyChanged
    {
        private readonly ISyncIssue m_Issue;

        public NotifyIssue(ISyncIssue issue)
        {
            m_Issue = issue;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool AcceptsData => m_Issue.AcceptsData;

        public string Data
        {
            get { return m_Issue.Data; }
            set
            {
                m_Issue.Data = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Data)));
            }
        }

        public IResolutionType ResolutionType
        {
            get { return m_Issue.ResolutionType; }
            set
            {
                m_Issue.ResolutionType = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ResolutionType)));
            }
        }

        public string Name => m_Issue.Name;

        public string HeaderText => m_Issue.HeaderText;

        public string WarningText => m_Issue.WarningText;

        public IEnumerable<IWarning> GetWarnings()
        {
            return m_Issue.GetWarnings();
        }

        public IEnumerable<IResolutionType> GetValidResolutionTypes()
        {
            return m_Issue.GetValidResolutionTypes();
        }
    }
}
