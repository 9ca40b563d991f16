/*
 * Pairs a display title with an untyped command object; both are fixed at construction.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
	internal sealed class NavigationObject
	{
		internal NavigationObject(string title, object command)
		{
			Title = title;
			Command = command;
		}

		internal string Title
		{
			get;
		}

		internal object Command
		{
			get;
		}
	}
}
