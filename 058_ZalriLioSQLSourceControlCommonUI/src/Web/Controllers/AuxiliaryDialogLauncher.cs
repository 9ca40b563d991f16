/*
 * Turns requests for auxiliary dialogs into deferred work. Each public method builds a closure and
 * hands it to the delayed invoker rather than running it at once. The closure either shows a
 * Winforms window or calls the link manager. Before building their closure, the filtering and data
 * methods reduce the incoming changes to database object ids, dropping any change that has none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.Controllers
{
    internal class AuxiliaryDialogLauncher : IAuxiliaryDialogLauncher
    {
        private readonly IDelayedInvoker m_DelayedInvoker;
        private readonly ILinkManager m_LinkManager;
        private readonly IWinformsAuxiliaryDialogLauncher m_WinformsAuxiliaryDialogLauncher;


        /// <summary>
        /// All three collaborators are required; a null one fails construction with an
        /// ArgumentNullException that names the parameter.
        /// </summary>
        public AuxiliaryDialogLauncher(IWinformsAuxiliaryDialogLauncher winformsAuxiliaryDialogLauncher,
                                       IDelayedInvoker delayedInvoker,
                                       ILinkManager linkManager)
        {
            if (winformsAuxiliaryDialogLauncher == null)
                throw new ArgumentNullException("winformsAuxiliaryDialogLauncher");

            if (delayedInvoker == null)
                throw new ArgumentNullException("delayedInvoker");

            if (linkManager == null)
                throw new ArgumentNullException("linkManager");

            m_WinformsAuxiliaryDialogLauncher = winformsAuxiliaryDialogLauncher;
            m_DelayedInvoker = delayedInvoker;
            m_LinkManager = linkManager;
        }

        /// <summary>
        /// Every public method routes through here, so the dialog opens later on the delayed
        /// invoker instead of inside the caller's stack.
        /// </summary>
        private void LaunchDialog(Action dialogAction)
        {
            m_DelayedInvoker.BeginInvoke(dialogAction);
        }

        public void LaunchConfigureFilteringDialog(IEnumerable<ChangeForAuxiliaryDialog> changes)
        {
            // ToList runs the projection now, so the change sequence is read before this method
            // returns and the closure holds a fixed list. Changes whose id comes back null are
            // dropped, so the list may be empty.
            var changesWithAssociatedObject = changes.Select(change => change.ToDatabaseObjectIdOrDefault()).
                                                      Where(databaseObject => databaseObject != null).
                                                      ToList();

            // Only each object's type reaches the filtering window, projected from the captured
            // list when the window reads it.
            Action action = () => m_WinformsAuxiliaryDialogLauncher.ShowConfigureFilteringWindow(changesWithAssociatedObject.Select(objectId => objectId.ObjectType));
            LaunchDialog(action);
        }
        
        public void LaunchConfigureDataDialog(IEnumerable<ChangeForAuxiliaryDialog> changes)
        { 
            var changesWithAssociatedObject = changes.Select(change => change.ToDatabaseObjectIdOrDefault()).
                                                      Where(databaseObject => databaseObject != null).
                                                      ToList();

            // Unlike the filtering dialog, the data window receives the full object ids.
            Action action = () => m_WinformsAuxiliaryDialogLauncher.ShowConfigureDataWindow(changesWithAssociatedObject);
            LaunchDialog(action);
        }

        public void LaunchLinkDialog(SrcCSystem selectedVcsSystem)
        {
            // The argument is captured by the closure and passed on unchanged when the invoker
            // runs it.
            LaunchDialog(() => m_LinkManager.LaunchLinkDialogForCurrentDatabase(selectedVcsSystem));
        }

        public void LaunchUnlinkDialog(IMigrationsLinkedDatabaseDetails linkedDatabaseDetails)
        {
            LaunchDialog(() => m_LinkManager.UnLinkDatabaseFromSourceControl(linkedDatabaseDetails));
        }
    }
}
