using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax;

namespace ZalriLio.DalbeBex.ASTParser
{
	/// <summary>
	/// Tells keyword tokens in a parsed tree from names, and changes their case.
	/// </summary>
	public static class KeywordHelper
	{
		private static readonly HashSet<string> s_Keywords = new HashSet<string>(new StructureLexer(System.IO.TextReader.Null).Literals);

		/// <summary>
		/// A node whose own token is one of the lexer's keywords; identifiers and delimited names
		/// never are.
		/// </summary>
		public static bool IsKeyword(Element node)
		{
			if (node.Start < 0 || node.Type == StructureParserTokenTypes.Identifier) return false;
			string text = node.getText();
			return text != null && node.Length == text.Length && s_Keywords.Contains(text.ToLowerInvariant());
		}

		/// <summary>Option 2 gives upper case, 3 lower case; any other leaves the text as it is.</summary>
		public static string ChangeCase(string text, int option)
		{
			if (text == null) return null;
			if (option == 2) return text.ToUpperInvariant();
			if (option == 3) return text.ToLowerInvariant();
			return text;
		}
	}
}
