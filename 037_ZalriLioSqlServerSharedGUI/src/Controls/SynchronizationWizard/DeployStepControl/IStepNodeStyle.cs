/*
 * The four colors used to paint a step node: back, edge, fore and label.
 */
using System.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.DeployStepControl
{
	public interface IStepNodeStyle
	{
		Color NodeBackColor { get; }

		Color NodeEdgeColor { get; }

		Color NodeForeColor { get; }

		Color NodeLabelColor { get; }
	}
}
