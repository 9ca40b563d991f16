using System;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer
{
    /// <summary>
    /// PURPOSE - To indicate that nothing is selected.
    /// FULL LIFE CYCLE - Should never be stored.
    /// </summary>
    public class NoSelectedNode : ISocObjectExplorerNode
    {
        public bool IsDatabaseNode
        {
            get { return false; }
        }

        public IDatabaseConnection DatabaseConnection
        {
            // Throws, so callers must check for NoSelectedNode before reading the connection; the
            // NodeComparison helpers do.
            get { throw new NotSupportedException("No node selected"); }
        }

        public void NotifyInteractedWith()
        { }

        public void NotifyDisconnected()
        {
        }
    }
}
