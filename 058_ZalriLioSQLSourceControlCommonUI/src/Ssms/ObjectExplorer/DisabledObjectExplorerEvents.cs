using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer
{
    /// <summary>
    /// PURPOSE: To allow us to switch off Object Explorer events when automatically opening and expanding the linked database
    /// LIFE CYCLE: Lives as long as the session.
    /// THREAD SAFETY: To be called from the UI thread only
    /// </summary>
    class DisabledObjectExplorerEvents : IObjectExplorerEvents
    {
        /// <summary>
        /// Every handler is a no-op so this instance can stand in for the live events while the
        /// linked database is opened and expanded, without reacting to nodes changing.
        /// </summary>
        public void OnObjectExplorerSelectionChanged(ISocObjectExplorerNode objectExplorerSelection)
        {}

        public void OnObjectExplorerNodesRefreshed(ISocObjectExplorerNode objectExplorerSelection)
        {}

        public void OnObjectExplorerNodesRemoved(ISocObjectExplorerNode node)
        {}
    }
}
