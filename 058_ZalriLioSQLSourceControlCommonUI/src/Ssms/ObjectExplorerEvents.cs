using System.Windows.Forms;
using JetBrains.Annotations;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.UI.Services.Events;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms
{
    /// <summary>
    /// Turns object explorer callbacks into aggregator events. Each handler body runs inside
    /// Reporter.Do.
    /// </summary>
    public sealed class ObjectExplorerEvents : IObjectExplorerEvents
    {
        [CanBeNull] private readonly IDelayedInvoker m_DelayedInvoker;
        private readonly IEventAggregator m_EventAggregator;
        private readonly IDatabaseEventWaitHandleStore m_DatabaseEventWaitHandleStore;
        [CanBeNull] private ISocObjectExplorerNode m_PreviousSelection;

        public ObjectExplorerEvents([CanBeNull] IDelayedInvoker delayedInvoker, IEventAggregator eventAggregator, IDatabaseEventWaitHandleStore databaseEventWaitHandleStore)
        {
            m_DelayedInvoker = delayedInvoker;
            m_EventAggregator = eventAggregator;
            m_DatabaseEventWaitHandleStore = databaseEventWaitHandleStore;
        }

        public void OnObjectExplorerSelectionChanged(ISocObjectExplorerNode objectExplorerSelection)
        {
            Reporter.Do(() => SendContextChangedEventIfNew(objectExplorerSelection));
        }

        public void OnObjectExplorerNodesRefreshed(ISocObjectExplorerNode objectExplorerSelection)
        {
            Reporter.Do(
                () =>
                {
                    // Invalidating the connection before the context check means any listener
                    // reacting to the context events below sees the invalidated connection.
                    if (objectExplorerSelection.IsDatabaseNode)
                        m_EventAggregator.SendMessage(new InvalidateDatabaseConnectionEvent(objectExplorerSelection.DatabaseConnection));
                    SendContextChangedEventIfNew(objectExplorerSelection);
                });
        }

        public void OnObjectExplorerNodesRemoved(ISocObjectExplorerNode node)
        {
            // Removal only notifies the node. No context event is sent, and m_PreviousSelection is
            // left as it was.
            Reporter.Do(node.NotifyDisconnected);
        }

        /// <summary>
        /// The work is queued on the delayed invoker when there is one, else run at once, so
        /// m_PreviousSelection is only read and written inside that callback. Events go out in a
        /// fixed order: database context, then server context, then selection changed.
        /// </summary>
        private void SendContextChangedEventIfNew(ISocObjectExplorerNode objectExplorerSelection)
        {
            var work =
                new MethodInvoker(
                    () => Reporter.Do(
                        () =>
                        {
                            var newSelection = objectExplorerSelection;
                            newSelection.NotifyInteractedWith();

                            // On the first selection m_PreviousSelection is null, so no database
                            // context event is sent.
                            if (m_PreviousSelection != null && !NodeComparison.AreInSameDatabase(newSelection, m_PreviousSelection))
                            {
                                // We are always raising an event (even if newSelection is null) when moving off a database node,
                                // so that the SCC project can properly handle a move off a database in object explorer.
                                // It wouldn't be enough to simply catch new databases being selected, as the user may collapse the
                                // db before selecting anything, which would still have to result in a project change.

                                var newDb = newSelection.IsDatabaseNode ? newSelection.DatabaseConnection : null;
                                var prevDb = m_PreviousSelection.IsDatabaseNode ? m_PreviousSelection.DatabaseConnection : null;

                                m_EventAggregator.SendMessage(new DatabaseContextChangedEvent(newDb, prevDb));

                                if (m_PreviousSelection.IsDatabaseNode)
                                {
                                    // Old handles are released only when leaving a database node.
                                    // The new database id is passed, or null when the new node is
                                    // not a database.
                                    var databaseId = newSelection.IsDatabaseNode ? newSelection.DatabaseConnection.DatabaseId : null;
                                    m_DatabaseEventWaitHandleStore.ReleaseOldEventHandles(databaseId);
                                }
                            }

                            if (!NodeComparison.AreOnSameServer(newSelection, m_PreviousSelection))
                                m_EventAggregator.SendMessage(new ServerContextChangedEvent());

                            // This is a reference comparison. A refresh that reports the same node
                            // object sends no selection event, but the database and server checks
                            // above still run.
                            if (!ReferenceEquals(m_PreviousSelection, newSelection))
                                m_EventAggregator.SendMessage(new ObjectExplorerSelectionChangedEvent());

                            // This is stored last so that every comparison above sees the node
                            // from the previous call.
                            m_PreviousSelection = newSelection;
                        }));
            if (m_DelayedInvoker != null)
                m_DelayedInvoker.BeginInvoke(work, new object[0]);
            else
                work();
        }
    }
}
