/*
 * Top filter panel control exposing its client area, a drop-down left offset and a small-size
 * flag.
 */
using System.Drawing;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
	public interface IFilterTopPanel : IControl
	{
		bool ProcessTabKey(bool forward);
		Rectangle ClientRectangle { get; }
		int DropDownLeftPos { get; }
		bool IsSmallControl { get; set; }
	}
}
