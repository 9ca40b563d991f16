using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Forms.ConfirmSynchronization;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	/// <summary>
	/// Builds the wizard's pages. A page that is given work runs it through a wrapper: the first
	/// task before the page is shown, the second when the user moves on from it.
	/// </summary>
	internal sealed class PageFactory : IPageFactory
	{
		public ISynchronizationWizardPage MakeSyncDependenciesPage(ISynchronizationWizardController controller, ProgressTask runCalculateDependencies, ProgressTask runFindSyncIssues)
		{
			return new TaskPage(new SyncDependenciesPage(controller), runCalculateDependencies, runFindSyncIssues);
		}

		public ISynchronizationWizardPage MakeSyncIssuesPage(ISynchronizationWizardController controller)
		{
			return new SyncIssuesPage(controller);
		}

		public ISynchronizationWizardPage MakeSyncMethodPage(ISynchronizationWizardController controller, IOpenFolderDialogService openFolderDialogService, IApplicationConfiguration applicationConfiguration, ProgressTask runFindSyncIssues)
		{
			return new SyncMethodPage(controller, runFindSyncIssues);
		}

		public ISynchronizationWizardPage MakeSyncReviewPage(ISynchronizationWizardController controller, ProgressTask runGenerateScriptActions, ProgressTask runFinalAction)
		{
			return new TaskPage(new global::ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.SyncReviewPage(controller), runGenerateScriptActions, runFinalAction);
		}

		public IDialog MakeConfirmSynchronizationDialog()
		{
			return new ConfirmSynchronizationDialog();
		}

		public SyncWizardPage WrapPage(bool isFirstPage, bool isLastPage, ISynchronizationWizardPage page)
		{
			return new SyncWizardPage(isFirstPage, isLastPage, page);
		}

		/// <summary>
		/// Everything but the two actions comes from the page itself, so the step name a page
		/// changes shows in the step list.
		/// </summary>
		private sealed class TaskPage : ISynchronizationWizardPage
		{
			private readonly ISynchronizationWizardPage m_Page;
			private readonly ProgressTask m_Before;
			private readonly ProgressTask m_After;

			public TaskPage(ISynchronizationWizardPage page, ProgressTask before, ProgressTask after)
			{
				m_Page = page;
				m_Before = before;
				m_After = after;
			}

			public bool IsValid => m_Page.IsValid;

			public HelpPageContext HelpPageContext => m_Page.HelpPageContext;

			public string SyncStepName => m_Page.SyncStepName;

			public Control Page => m_Page.Page;

			public bool SkipPage
			{
				get => m_Page.SkipPage;
				set => m_Page.SkipPage = value;
			}

			public event EventHandler<ValidEventArgs> IsValidChanged
			{
				add => m_Page.IsValidChanged += value;
				remove => m_Page.IsValidChanged -= value;
			}

			public void OnShowPage() => m_Page.OnShowPage();

			public Task<bool> RunBeforeAction(IProgress<string> message, CancellationToken token) => m_Before(message, token);

			public Task<bool> RunAfterAction(IProgress<string> message, CancellationToken token) => m_After(message, token);
		}
	}
}
