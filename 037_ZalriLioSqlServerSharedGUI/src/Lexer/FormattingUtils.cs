using System.Drawing;
using ZalriLio.Compare.CommonUI.Interfaces.LexerService;
using ZalriLio.Shared.Controls.SQL.SQLLexer;

namespace ZalriLio.SqlServer.SharedGUI.Lexer
{
	/// <summary>
	/// Maps SQLSpecialWords categories to formatting types, and formatting types to highlight
	/// colours.
	/// </summary>
	internal static class FormattingUtils
	{
		public static FormattingType GetFormattingType(string word)
		{
			// Word types not listed fall to Other, which is drawn in the plain window text colour.
			// The shared word list has no data-type or data-access category, so nothing is DataType or
			// DataAccess.
			switch (SQLSpecialWords.GetWordType(word))
			{
				case WordType.Function:
					return FormattingType.Other;
				case WordType.Comment:
					return FormattingType.Comment;
				case WordType.String:
					return FormattingType.String;
				case WordType.SystemView:
					return FormattingType.Global;
				case WordType.Operator:
					return FormattingType.Flow;
				case WordType.Keyword:
					return FormattingType.Keyword;
				default:
					return FormattingType.Other;
			}
		}

		/// <summary>
		/// Each formatting type takes the colour of its matching WordType in the default scheme;
		/// Whitespace, Other and anything unlisted use the window text colour.
		/// </summary>
		public static Color GetFormattingColor(FormattingType ft)
		{
			switch (ft)
			{
				case FormattingType.Comment:
					return DefaultColorScheme.GetFormattingColor(WordType.Comment);
				case FormattingType.String:
					return DefaultColorScheme.GetFormattingColor(WordType.String);
				case FormattingType.Flow:
					return DefaultColorScheme.GetFormattingColor(WordType.Operator);
				case FormattingType.Global:
					return DefaultColorScheme.GetFormattingColor(WordType.SystemView);
				case FormattingType.Keyword:
					return DefaultColorScheme.GetFormattingColor(WordType.Keyword);
				default:
					return SystemColors.WindowText;
			}
		}
	}
}
