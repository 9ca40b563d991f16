/*
 * Paints a GraphPanel's background into a Graphics, given the clip rectangle and a flag for
 * whether the output is for printing.
 */
namespace App.Graph
{
	using System.Drawing;
	
	public interface IBackgroundPainter
	{
		void Paint(ZalriLio.DependencyViewer.Graph.GraphPanel graphPanel, Graphics graphics, Rectangle clipRectangle, bool printing);
	}
}
