using System;

namespace ZalriLio.SqlPrompt.Parser.Lexer 
{
	// define a general class containing the tokens. This will contain the general, ubiquitous tokens.
	[Serializable]
	public class Sql2008Tokens: SqlTokens
	{
		public Sql2008Tokens() : base("ZalriLio.SqlPrompt.Parser.Lexer.SQL2008.keywords2008.txt",
									   "ZalriLio.SqlPrompt.Parser.Lexer.SQL2008.semikeywords2008.txt")
		{
		}

		/// <summary>
		/// Built lazily on first use with no locking, so two threads that arrive together can each
		/// build an instance.
		/// </summary>
		private static Sql2008Tokens son;
		/// <summary>
		/// Returns one shared instance, so the embedded keyword files are read only once per
		/// process.
		/// </summary>
		public static Sql2008Tokens Instance
		{
			get
			{ 
				if (son == null)
				{
					son = new Sql2008Tokens();
				}
				return son;
			}
		}
	}
}
