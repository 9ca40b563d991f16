/*
 * Holds one run of text formatting: where it starts, foreground and background colours, and
 * boldness. Only Start can change, so a provider can keep one value and move it along a line. The
 * three-argument constructor makes the run not bold.
 */
using System.Drawing;

namespace ZalriLio.SQLPrompt.CommonUI.Controls.SQLScript
{
	public struct CharacterFormat
	{
		private int _start;

		public readonly Color ForeColor;

		public readonly Color BackColor;

		public readonly bool Bold;

		public int Start
		{
			get
			{
				return _start;
			}
			set
			{
				_start = value;
			}
		}

		public CharacterFormat(int start, Color foreColor, Color backColor)
			: this(start, foreColor, backColor, false)
		{
		}

		public CharacterFormat(int start, Color foreColor, Color backColor, bool bold)
		{
			_start = start;
			ForeColor = foreColor;
			BackColor = backColor;
			Bold = bold;
		}
	}
}
