using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Partner.View
{
	// Written from the callers: the two windows' .xaml is in no file. SqlServerProjectService
	// sets their DataContext (LaunchPartnerProgramViewModel, LaunchPartnerProgramNoSaveViewModel)
	// and reads DialogResult; nothing else of them is used.

	/// <summary>Asks where to save an unsaved project before the partner program opens it.</summary>
	public class LaunchPartnerProgramWindow : Window
	{
	}

	/// <summary>Confirms opening the saved project in the partner program.</summary>
	public class LaunchPartnerProgramNoSaveWindow : Window
	{
	}
}
