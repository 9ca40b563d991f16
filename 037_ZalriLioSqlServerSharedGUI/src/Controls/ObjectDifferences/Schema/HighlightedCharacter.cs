/*
 * Wraps one character of a compared value with a flag saying whether it differs. It exposes a WPF
 * background brush that highlights differing characters and is transparent for the rest.
 */
using System.Windows.Media;
using ZalriLio.SqlServer.SharedGUI.Colors;

namespace ZalriLio.SqlServer.SharedGUI.Controls.ObjectDifferences.Schema
{
	public class HighlightedCharacter
	{
		protected HighlightedCharacter(string character, bool isDifference)
		{
			Character = character;
			IsDifference = isDifference;
		}

		private bool IsDifference { get; }

		public string Character { get; }

		public Brush BackgroundColor
		{
			get
			{
				if (IsDifference)
				{
					return UIColors.ToWpfBrush(UIColors.DetailedDiffHighlightBrush);
				}
				return Brushes.Transparent;
			}
		}

		public static HighlightedCharacter Create(string character, bool isDifference)
		{
			// A carriage return or line feed becomes a NewlineCharacter showing the text CR or LF,
			// so line-ending differences are visible.
			if (character == "\r" || character == "\n")
			{
				return new NewlineCharacter(character.Replace("\r", "CR").Replace("\n", "LF"), isDifference);
			}
			return new HighlightedCharacter(character, isDifference);
		}
	}
}
