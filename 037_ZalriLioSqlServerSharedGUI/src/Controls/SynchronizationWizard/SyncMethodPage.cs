using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
	/// <summary>
	/// First page of the wizard: how to deploy, and what to do around it. Every choice is written
	/// straight to the controller, which keeps the settings. Deploying runs the synchronization, or
	/// updates the target when it is a scripts folder; the other choice generates a script and
	/// opens it in the external editor.
	/// </summary>
	internal sealed class SyncMethodPage : SyncPageBase
	{
		private readonly ISynchronizationWizardController m_Controller;
		private readonly ProgressTask m_RunFindSyncIssues;
		private readonly RadioButton m_DeployRadio = new RadioButton { AutoSize = true };
		private readonly RadioButton m_ScriptRadio = new RadioButton { AutoSize = true, Text = "&Generate a deployment script and open it in the SQL editor" };
		private readonly CheckBox m_BackupCheck = new CheckBox { AutoSize = true, Text = "&Back up the target before deployment" };
		private readonly CheckBox m_RecompareCheck = new CheckBox { AutoSize = true, Text = "&Recompare after deployment" };
		private readonly CheckBox m_SaveScriptCheck = new CheckBox { AutoSize = true, Text = "&Save a copy of the deployment script" };
		private readonly CheckBox m_ExplorerCheck = new CheckBox { AutoSize = true, Text = "&Open the scripts folder after deployment" };

		public SyncMethodPage(ISynchronizationWizardController controller, ProgressTask runFindSyncIssues)
		{
			m_Controller = controller;
			m_RunFindSyncIssues = runFindSyncIssues;
			SyncStepName = "Deployment method";
			m_DeployRadio.Text = controller.CanUpdateScriptsFolder ? "&Update the scripts folder" : "&Deploy using this application";
			m_DeployRadio.Enabled = controller.CanSynchronize || controller.CanUpdateScriptsFolder;

			var layout = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(20), WrapContents = false };
			layout.Controls.AddRange(new Control[] { m_DeployRadio, m_ScriptRadio, m_BackupCheck, m_RecompareCheck, m_SaveScriptCheck, m_ExplorerCheck });
			Controls.Add(layout);

			m_DeployRadio.CheckedChanged += (s, e) =>
			{
				if (m_DeployRadio.Checked)
					m_Controller.SyncAction = m_Controller.CanUpdateScriptsFolder ? SynchronizationAction.UpdateScriptsFolder : SynchronizationAction.GenerateWithNoSyncScript;
			};
			m_ScriptRadio.CheckedChanged += (s, e) =>
			{
				if (m_ScriptRadio.Checked)
					m_Controller.SyncAction = SynchronizationAction.AlterTarget;
			};
			m_BackupCheck.CheckedChanged += (s, e) => m_Controller.BackupTarget = m_BackupCheck.Checked;
			m_RecompareCheck.CheckedChanged += (s, e) => m_Controller.RecompareAfterSync = m_RecompareCheck.Checked;
			m_SaveScriptCheck.CheckedChanged += (s, e) => m_Controller.SaveSyncScript = m_SaveScriptCheck.Checked;
			m_ExplorerCheck.CheckedChanged += (s, e) => m_Controller.OpenExplorerAfterSync = m_ExplorerCheck.Checked;
			m_Controller.SyncActionChanged += (s, e) => ShowChoices();
			m_Controller.BackupChoiceChanged += (s, e) => ShowChoices();
			ShowChoices();
		}

		public override HelpContextId HelpContextId => HelpContextId.NoContext;

		/// <summary>
		/// With the dependencies page shown, the controller's task finds nothing here and that page
		/// searches for the sync issues instead.
		/// </summary>
		public override Task<bool> RunAfterAction(IProgress<string> message, CancellationToken token)
		{
			return m_RunFindSyncIssues(message, token);
		}

		private void ShowChoices()
		{
			SynchronizationAction action = m_Controller.SyncAction;
			m_DeployRadio.Checked = action != SynchronizationAction.AlterTarget;
			m_ScriptRadio.Checked = action == SynchronizationAction.AlterTarget;
			m_BackupCheck.Visible = m_Controller.ShowBackupCheckbox;
			m_BackupCheck.Checked = m_Controller.BackupTarget;
			m_RecompareCheck.Checked = m_Controller.RecompareAfterSync;
			m_SaveScriptCheck.Checked = m_Controller.SaveSyncScript;
			m_SaveScriptCheck.Visible = action == SynchronizationAction.GenerateWithNoSyncScript;
			m_ExplorerCheck.Checked = m_Controller.OpenExplorerAfterSync;
			m_ExplorerCheck.Visible = action == SynchronizationAction.UpdateScriptsFolder;
		}
	}
}
