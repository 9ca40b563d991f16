using System;
using System.IO;
using System.Windows.Forms;

/// <summary>
/// The program's help and licence gates. Help opens topics of the help file beside the program.
/// No licence is held, so the gates refuse: saving and running recovery scripts and copying
/// them in bulk stay blocked (the callers return at once when a gate answers true).
/// </summary>
internal static class AppHelp
{
	/// <summary>
	/// Help topic of the backup files dialog (BackupFileEditor's F1).
	/// </summary>
	internal const int BackupsDialog = 1565;

	private const string FeatureBlockedMessage = "This feature is not available: the program is not licensed.";

	private static string HelpFile
	{
		get { return Path.Combine(Application.StartupPath, "LogRescue.chm"); }
	}

	internal static bool IsFeatureBlocked(IWin32Window owner, bool showMessage)
	{
		if (showMessage)
		{
			MessageBox.Show(owner, FeatureBlockedMessage, "Log recovery", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
		return true;
	}

	internal static bool IllegalBulkCopy(IWin32Window owner, bool showMessage)
	{
		return IsFeatureBlocked(owner, showMessage);
	}

	internal static bool IllegalBulkCopy(bool showMessage)
	{
		return IsFeatureBlocked(null, showMessage);
	}

	internal static string LicenseKeyText()
	{
		return "Unlicensed";
	}

	internal static string GetDefaultFolder()
	{
		return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
	}

	internal static void LaunchHelp()
	{
		Help.ShowHelp(null, HelpFile);
	}

	internal static void ShowHelp(int contextId)
	{
		Help.ShowHelp(null, HelpFile, HelpNavigator.TopicId, contextId.ToString());
	}

	internal static void ShowTopic(int topicId)
	{
		ShowHelp(topicId);
	}

	internal static void DisplayHelpFromId(int topicId)
	{
		ShowHelp(topicId);
	}
}
