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
			switch (SQLSpecialWords.GetWordType(word))
			{
				case WordType.Function:
					return FormattingType.Whitespace;
				case WordType.Comment:
					return FormattingType.Comment;
				case WordType.String:
					return FormattingType.String;
				case WordType.Type:
					return FormattingType.DataType;
				case WordType.DataAccess:
					return FormattingType.DataAccess;
				case WordType.System:
					return FormattingType.Global;
				case WordType.Expression:
					return FormattingType.Flow;
				case WordType.Unaccented:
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
				case FormattingType.DataAccess:
					return DefaultColorScheme.GetFormattingColor(WordType.DataAccess);
				case FormattingType.String:
					return DefaultColorScheme.GetFormattingColor(WordType.String);
				case FormattingType.DataType:
					return DefaultColorScheme.GetFormattingColor(WordType.Type);
				case FormattingType.Flow:
					return DefaultColorScheme.GetFormattingColor(WordType.Expression);
				case FormattingType.Global:
					return DefaultColorScheme.GetFormattingColor(WordType.System);
				case FormattingType.Keyword:
					return DefaultColorScheme.GetFormattingColor(WordType.Unaccented);
				default:
					return SystemColors.WindowText;
			}
		}
	}
}
