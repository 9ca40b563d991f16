namespace ToggleStates
{
	/// <summary>
	/// The application's help (AppHost.Help). Written for this build from its one caller, which
	/// only creates it; the original class is in no file and no line asks it for a topic.
	/// </summary>
	internal class HelpProvider
	{
	}
}
