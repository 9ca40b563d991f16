using System;

namespace ZalriLio.SqlPrompt.Parser.Lexer 
{
	// define a general class containing the tokens. This will contain the general, ubiquitous tokens.
	[Serializable]
	public class Sql2005Tokens: SqlTokens
	{
		public Sql2005Tokens() : base("ZalriLio.SqlPrompt.Parser.Lexer.SQL2005.keywords2005.txt",
			"ZalriLio.SqlPrompt.Parser.Lexer.SQL2005.semikeywords2005.txt")
		{
		}

		/// <summary>
		/// Built lazily on first use with no locking, so two threads that arrive together can each
		/// build an instance.
		/// </summary>
		private static Sql2005Tokens son;
		/// <summary>
		/// Returns one shared instance, so the embedded keyword files are read only once per
		/// process.
		/// </summary>
		public static Sql2005Tokens Instance
		{
			get
			{ 
				if (son == null)
				{
					son = new Sql2005Tokens();
				}
				return son;
			}
		}
	}
}
