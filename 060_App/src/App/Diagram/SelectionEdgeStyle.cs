/*
 * Changes only two of the base edge colours, the outgoing-from-selection colour and the
 * inter-selection colour.
 */
using System.Drawing;
using App.Graph;

namespace App.Diagram
{
	internal class SelectionEdgeStyle : EdgeStyle
	{
		public SelectionEdgeStyle()
		{
			this.OutgoingFromSelectionColor = Color.FromArgb(0, 80, 255);
			this.InterSelectionColor = ColorUtility.Blend(Color.LawnGreen, Color.DarkGreen, 1, 1);
		}
	}
}
