/*
 * Exposes the change list to the routing layer by forwarding both calls to one shared
 * ChangesTaskController. Results and the current selection state therefore come from whatever
 * changes model that controller last stored.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.UI.Services.Changes;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.Routing.Callbacks
{
    internal sealed class ChangesCallbacks : IChangesCallbacks
    {
        private readonly ChangesTaskController m_ChangesTaskController;

        /// <summary>
        /// The controller is required, so a missing one fails here at construction rather than on
        /// the first call.
        /// </summary>
        public ChangesCallbacks(ChangesTaskController changesTaskController)
        {
            if (changesTaskController == null)
                throw new ArgumentNullException(nameof(changesTaskController));

            m_ChangesTaskController = changesTaskController;
        }

        public SimpleChanges Refresh() => m_ChangesTaskController.Refresh();

        public SimpleChanges UpdateSelection(IEnumerable<SelectionStateDataModel> selections) => m_ChangesTaskController.UpdateSelection(selections);
    }
}
