/*
 * Builds the synchronization wizard's pages and its confirmation dialog, binding each page to the
 * wizard controller. Pages that do long work receive ProgressTask delegates to run it, such as
 * calculating dependencies, finding sync issues, generating script actions and the final action.
 * WrapPage puts a page inside a wizard page shell and tells it whether it is first or last.
 */
using ZalriLio.SqlServer.SharedGUI.Forms.ConfirmSynchronization;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	public interface IPageFactory
	{
		ISynchronizationWizardPage MakeSyncDependenciesPage(ISynchronizationWizardController controller, ProgressTask runCalculateDependencies, ProgressTask runFindSyncIssues);

		ISynchronizationWizardPage MakeSyncIssuesPage(ISynchronizationWizardController controller);

		ISynchronizationWizardPage MakeSyncMethodPage(ISynchronizationWizardController controller, IOpenFolderDialogService openFolderDialogService, IApplicationConfiguration applicationConfiguration, ProgressTask runFindSyncIssues);

		ISynchronizationWizardPage MakeSyncReviewPage(ISynchronizationWizardController controller, ProgressTask runGenerateScriptActions, ProgressTask runFinalAction);

		IDialog MakeConfirmSynchronizationDialog();

		SyncWizardPage WrapPage(bool isFirstPage, bool isLastPage, ISynchronizationWizardPage page);
	}
}
