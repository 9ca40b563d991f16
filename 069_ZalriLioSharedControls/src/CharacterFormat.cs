/*
 * Holds per-run text display data: the Start position, foreground and background colors, and
 * whether the run is selected.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ZalriLio.Shared.Controls
{
	public struct CharacterFormat
	{
		public int Start;
		public Color ForeColor;
		public Color BackColor;
		public bool Selected;

		public CharacterFormat(int start, Color foreColor, Color backColor, bool selected)
		{
			Start = start;
			ForeColor = foreColor;
			BackColor = backColor;
			Selected = selected;
		}
	}
}
