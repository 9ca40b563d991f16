/*
 * Backs the setup actions: linking and unlinking source control, opening workspace folders, the
 * filter and static data dialogs, and the comparison options dialog. Actions that need the linked
 * database look it up on each call and do nothing when none is linked. Folder opening is queued
 * through the delayed invoker rather than run inline. The comparison options dialog is built
 * inside a callback given to WindowStack. Its save handler folds the edited flags into a new
 * options object, stores it for the bound database and sets the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using ZalriLio.SQLSourceControl.CommonUI.Web.Controllers;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Database;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using ZalriLio.SQLSourceControl.UI.WPF.ViewModels.ComparisonOptions;
using ZalriLio.SQLSourceControl.UI.WPF.Views;
using NinjectExtensions = ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.TaskControllers
{
    internal sealed class SetupTaskController : ISetupTaskController
    {
        private readonly ICurrentLinkedDatabaseDetailsGetter m_CurrentLinkedDatabaseDetailsGetter;
        private readonly IAuxiliaryDialogLauncher m_AuxiliaryDialogLauncher;
        private readonly IDelayedInvoker m_DelayedInvoker;
        private readonly IComparisonOptionsService m_CompareOptionsService;
        private readonly IBoundDatabaseGetter m_BoundDatabaseGetter;

        public SetupTaskController(ICurrentLinkedDatabaseDetailsGetter currentLinkedDatabaseDetailsGetter, IAuxiliaryDialogLauncher auxiliaryDialogLauncher, IDelayedInvoker delayedInvoker, IComparisonOptionsService compareOptionsService, IBoundDatabaseGetter boundDatabaseGetter)
        {
            if (currentLinkedDatabaseDetailsGetter == null)
                throw new ArgumentNullException(nameof(currentLinkedDatabaseDetailsGetter));
            if (auxiliaryDialogLauncher == null)
                throw new ArgumentNullException(nameof(auxiliaryDialogLauncher));
            if (delayedInvoker == null)
                throw new ArgumentNullException(nameof(delayedInvoker));
            if (compareOptionsService == null)
                throw new ArgumentNullException(nameof(compareOptionsService));
            if (boundDatabaseGetter == null)
                throw new ArgumentNullException(nameof(boundDatabaseGetter));

            m_CurrentLinkedDatabaseDetailsGetter = currentLinkedDatabaseDetailsGetter;
            m_AuxiliaryDialogLauncher = auxiliaryDialogLauncher;
            m_DelayedInvoker = delayedInvoker;
            m_CompareOptionsService = compareOptionsService;
            m_BoundDatabaseGetter = boundDatabaseGetter;
        }

        public void LaunchUnlinkDialog()
        {
            // Unlinking only applies to a linked database, so the dialog is skipped entirely when
            // there is none.
            if (m_CurrentLinkedDatabaseDetailsGetter.TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkDetails))
            {
                m_AuxiliaryDialogLauncher.LaunchUnlinkDialog(linkDetails);
            }
        }

        public void LaunchLinkDialog(SrcCSystem selectedVcsSystem)
        {
            m_AuxiliaryDialogLauncher.LaunchLinkDialog(selectedVcsSystem);
        }

        public void OpenTransientLocation()
        {
            if (m_CurrentLinkedDatabaseDetailsGetter.TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabaseDetails))
            {
                // Both location commands share OpenWorkspaceLocation and differ only in which
                // workspace id of the link they pick: the transient one here, the working base in
                // OpenWorkingBaseLocation.
                IWorkspaceId workspaceId = linkedDatabaseDetails.TransientId;
                OpenWorkspaceLocation(workspaceId);
            }
        }

        public void OpenWorkingBaseLocation()
        {
            if (m_CurrentLinkedDatabaseDetailsGetter.TryGetCurrentLinkedDatabase(out IMigrationsLinkedDatabaseDetails linkedDatabaseDetails))
            {
                IWorkspaceId workspaceId = linkedDatabaseDetails.WorkingBaseId;
                OpenWorkspaceLocation(workspaceId);
            }
        }

        private void OpenWorkspaceLocation(IWorkspaceId workspaceId)
        {
            // The folder path is handed to Process.Start, but the start is deferred to the delayed
            // invoker instead of running on the calling path.
            m_DelayedInvoker.BeginInvoke(new Action(() => Process.Start(workspaceId.RootPath)));
        }

        public void LaunchFilterDialog()
        {
            // Setup has no pending changes to offer, so the dialog receives an empty change list.
            m_AuxiliaryDialogLauncher.LaunchConfigureFilteringDialog(Enumerable.Empty<ChangeForAuxiliaryDialog>());
        }

        public void LaunchStaticDataDialog()
        {
            // As with the filter dialog, an empty change list is passed.
            m_AuxiliaryDialogLauncher.LaunchConfigureDataDialog(Enumerable.Empty<ChangeForAuxiliaryDialog>());
        }

        public void ShowComparisonOptionsDialog()
        {
            // WindowStack is resolved from the service locator. The dialog, its options and its
            // view model are all built inside the callback passed to ShowDialog, so the bound
            // database and its options are read there.
            NinjectExtensions.ServiceLocator.Get<WindowStack>().ShowDialog(() =>
            {
                // The database captured here is the one the save handler later stores options for.
                IBoundDatabase databaseModel = m_BoundDatabaseGetter.GetBoundDatabase();
                IEnumerable<ComparisonOption> comparisonOptions = m_CompareOptionsService.GetOptionsForDatabase(databaseModel);
                var comparisonOptionsDialog = new ComparisonOptionsDialog();
                // The save callback closes over this dialog instance so that OnSave can set its
                // result.
                var viewModel = new ComparisonOptionsViewModel(new ComparisonOptionViewModelRetriever(comparisonOptions), updatedOptions =>
                {
                    OnSave(databaseModel, comparisonOptionsDialog, updatedOptions);
                });

                comparisonOptionsDialog.DataContext = viewModel;

                return comparisonOptionsDialog;
            });
        }

        private void OnSave(IDatabaseModel databaseModel, ComparisonOptionsDialog comparisonOptionsDialog, IDictionary<string, bool> updatedOptions)
        {
            // Starts from a fresh CompareOptions rather than the stored ones, so the result
            // reflects only the keys in updatedOptions. For example, two entries give new
            // CompareOptions().Combine(k1, v1).Combine(k2, v2), and an empty dictionary stores the
            // fresh object unchanged.
            ICompareOptions options = new CompareOptions();
            options = updatedOptions.Aggregate(options, (current, entry) => current.Combine(entry.Key, entry.Value));

            m_CompareOptionsService.StoreOptionsForDatabase(databaseModel, options);
            // Set only after the options are stored, so the dialog gets its true result only once
            // the save call has returned.
            comparisonOptionsDialog.DialogResult = true;
        }
    }
}
