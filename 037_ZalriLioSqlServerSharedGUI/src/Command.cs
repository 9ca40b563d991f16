/*
 * Enumerates every user command, covering project, application, differences, current-project,
 * help, licensing and report actions. None is the zero default. ICommandService looks commands up
 * by these values.
 */
namespace ZalriLio.SqlServer.SharedGUI
{
	public enum Command
	{
		None,
		ProjectNew,
		ProjectOpen,
		ProjectOpenMine,
		ProjectSave,
		ProjectSaveAs,
		ProjectEdit,
		ProjectOptions,
		ProjectClose,
		ScriptsFolderCreate,
		CustomSnapshotCreate,
		ApplicationExit,
		ApplicationOptions,
		DifferencesIncludeAll,
		DifferencesExcludeAll,
		DifferencesFind,
		DifferencesGroupBy,
		CurrentProjectToggleFilterPanelVisibility,
		CurrentProjectRefreshComparison,
		CurrentProjectSwitchSynchronizationDirection,
		CurrentProjectSynchronizationWizard,
		HelpContents,
		HelpProvideFeedback,
		HelpSupportForum,
		HelpAbout,
		ManageLicenses,
		ReportsCreateReport
	}
}
