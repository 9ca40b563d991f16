using System.Drawing;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
	/// <summary>
	/// Placement helpers for what the grids draw in their cells.
	/// </summary>
	public static class GridUtil
	{
		/// <summary>A rectangle of the given size centred in rect (069's DrawingUtils.CentredRectangle).</summary>
		public static Rectangle CenterInRect(this Rectangle rect, Size size)
		{
			return ZalriLio.Shared.Controls.Utils.DrawingUtils.CentredRectangle(rect, size);
		}
	}
}
