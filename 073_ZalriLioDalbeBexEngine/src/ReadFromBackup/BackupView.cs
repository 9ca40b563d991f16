namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{    
    /// <summary>
    /// This class represents an actual backup view or table
    /// </summary>
    internal sealed class BackupView
    {
        private readonly string m_ViewName;
        private readonly int m_ViewType;

        internal BackupView(string viewName, int viewType)
        {
            m_ViewName = viewName;
            m_ViewType = viewType;
        }

        internal string ViewName
        {
            get { return m_ViewName; }
        }
    }
}
