/*
 * The two text values a deployment step node shows: a main text and a node text.
 */
namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl
{
	public interface IStepNodeInfo
	{
		string Text { get; }

		string NodeText { get; }
	}
}
