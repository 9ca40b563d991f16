/*
 * Renders single nodes on a GraphPanel with a Graphics. SetDefaultSize takes the node, DrawShadow
 * also takes the selected state, and DrawConnectednessHeat takes both the selected and highlighted
 * states.
 */
namespace App.Graph
{
	using System.Drawing;
	
	public interface INodeRenderer
	{
		void SetDefaultSize(ZalriLio.DependencyViewer.Graph.GraphPanel graphPanel, Graphics graphics, INode node);
		void DrawShadow(ZalriLio.DependencyViewer.Graph.GraphPanel graphPanel, Graphics graphics, INode node, bool selected);
		void DrawConnectednessHeat(ZalriLio.DependencyViewer.Graph.GraphPanel graphPanel, Graphics graphics, INode node, bool selected, bool highlighted);
	}
}
