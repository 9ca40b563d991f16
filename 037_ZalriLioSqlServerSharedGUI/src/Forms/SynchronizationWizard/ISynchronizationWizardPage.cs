/*
 * One synchronization wizard page: its control, step name, help context, a validity flag with a
 * change event, and a skip flag. RunBeforeAction and RunAfterAction are asynchronous hooks. Each
 * takes a progress sink and a cancellation token and returns a bool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	public interface ISynchronizationWizardPage
	{
		bool IsValid { get; }

		HelpPageContext HelpPageContext { get; }

		string SyncStepName { get; }

		Control Page { get; }

		bool SkipPage { get; set; }

		event EventHandler<ValidEventArgs> IsValidChanged;

		void OnShowPage();

		Task<bool> RunBeforeAction(IProgress<string> message, CancellationToken token);

		Task<bool> RunAfterAction(IProgress<string> message, CancellationToken token);
	}
}
