using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.UI.Services.Changes;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.Routing.Callbacks
{
    /// <summary>
    /// Implements SSoT, skimp approach for synchronising calls to IChangesCallbacks from webbrowser thread
    /// and the main UI thread.
    /// </summary>
    internal sealed class SynchronisedChangesCallbacks : IChangesCallbacks
    {
        private readonly IChangesCallbacks m_WrappedChangesCallbacks;

        /// <summary>
        /// Only the most recent refresh request; set and cleared under m_RefreshRequestLock.
        /// </summary>
        private ICancellableOperation<SimpleChanges> m_RefreshOperation;
        /// <summary>
        /// Passed to each operation, so wrapped refreshes run one at a time.
        /// </summary>
        private readonly object m_RefreshOperationLock = new object();

        public SynchronisedChangesCallbacks(IChangesCallbacks wrappedChangesCallbacks)
        {
            if (wrappedChangesCallbacks == null)
                throw new ArgumentNullException("wrappedChangesCallbacks");

            m_WrappedChangesCallbacks = wrappedChangesCallbacks;
        }

        private readonly object m_RefreshRequestLock = new object();

        /// <summary>
        /// A new request cancels whichever refresh is still pending. The cancelled caller gets an
        /// empty change set rather than an exception.
        /// </summary>
        public SimpleChanges Refresh()
        {
            ICancellableOperation<SimpleChanges> operation;
            lock (m_RefreshRequestLock)
            {
                if (m_RefreshOperation != null)
                    m_RefreshOperation.CancelOperation();

                m_RefreshOperation = new MutexedCancellableOperation<SimpleChanges>(InternalOnRefreshRequest, m_RefreshOperationLock,
                    "cancelling previous refresh operation", ServiceLocator.Get<IStatusHandlerFactory>());
                operation = m_RefreshOperation;
            }

            SimpleChanges result;

            try
            {
                // Uses the operation captured under the lock, as a concurrent request may have
                // replaced the field by now.
                result = operation.Invoke();
            }
            catch (OperationCanceledException)
            {
                result = new SimpleChanges(Enumerable.Empty<SimpleChange>());
            }

            lock (m_RefreshRequestLock)
            {
                // Cleared only if it is still this request's operation, so a newer request's
                // operation can still be cancelled by a later request.
                if (m_RefreshOperation == operation)
                    m_RefreshOperation = null;
            }

            return result;
        }

        public SimpleChanges UpdateSelection(IEnumerable<SelectionStateDataModel> selections)
        {
            return m_WrappedChangesCallbacks.UpdateSelection(selections);
        }

        private SimpleChanges InternalOnRefreshRequest(ICancellableOperationStatus status)
        {
            return m_WrappedChangesCallbacks.Refresh();
        }
    }
}
