/*
 * Drives the synchronization wizard and holds the state its pages share. That state includes the
 * selected objects, the dependencies to show and to include, sync issues and warnings, and the
 * deployment result. It also holds the user's choices: the action, backup, saving the script and a
 * snapshot, script encoding, and recompare or explorer steps after sync. StartWizard returns the
 * first page. NextPage and PrevPage run asynchronously, report progress as strings, take a
 * cancellation token and return the page to show. Events announce changes to page validity, the
 * action, issues, dependencies, the script and the backup choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using ZalriLio.Compare.CommonUI.Interfaces.SettingsService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	[Obfuscation(Exclude = true)]
	public interface ISynchronizationWizardController : IComponent, IDisposable
	{
		DeployStepUserControl DeployStepUserControl { get; }

		HelpPageContext HelpPageContext { get; }

		bool CanSynchronize { get; }

		bool CanUpdateScriptsFolder { get; }

		SynchronizationAction SyncAction { get; set; }

		/// <summary>
		/// Being a set, it holds each selected row at most once.
		/// </summary>
		ISet<IDifferenceRow> SelectedObjects { get; }

		IDictionary<IDifferenceRow, IList<IDifferenceRow>> DependenciesToDisplay { get; }

		ICollection<IDifferenceRow> IncludedDependencies { get; }

		ICollection<NotifyIssue> SyncIssues { get; }

		ICollection<IWarning> SyncWarnings { get; }

		IDeploymentResult DeploymentResult { get; }

		bool RecompareAfterSync { get; set; }

		bool OpenExplorerAfterSync { get; set; }

		EncodingType ScriptEncodingType { get; set; }

		bool SaveSyncScript { get; set; }

		FileInfo SaveSyncScriptFileInfo { get; set; }

		bool SaveSnapshot { get; set; }

		FileInfo SaveSnapshotFileInfo { get; set; }

		string ExternalAppLocation { get; }

		SynchronizationDirection Direction { get; }

		bool BackupTarget { get; set; }

		bool ShowBackupCheckbox { get; }

		bool IncludeAllDependencies { get; set; }

		string SourceName { get; }

		string TargetName { get; }

		event EventHandler<ValidEventArgs> PageValidChanged;

		event EventHandler SyncActionChanged;

		event EventHandler SyncIssuesChanged;

		event EventHandler DependenciesChanged;

		event EventHandler SyncScriptChanged;

		event EventHandler BackupChoiceChanged;

		bool IsGhostObject(IDifferenceRow differenceRow);

		SyncWizardPage StartWizard();

		IList<string> GetSyncStepNames();

		List<IStepNodeInfo> GetSyncStepLabels();

		Task<SyncWizardPage> NextPage(IProgress<string> progress, CancellationToken token);

		Task<SyncWizardPage> PrevPage(IProgress<string> progress, CancellationToken token);

		void UpdateSyncSteps();

		bool IsTargetEmptyFolder();

		IEnumerable<IResolutionType> GetResolutions();

		void SetStepsList(List<IStepNodeInfo> stepNodeInfo);
	}
}
