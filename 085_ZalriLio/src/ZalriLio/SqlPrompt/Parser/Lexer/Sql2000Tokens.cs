using System;

namespace ZalriLio.SqlPrompt.Parser.Lexer 
{
	// define a general class containing the tokens. This will contain the general, ubiquitous tokens.
	[Serializable]
	public class Sql2000Tokens: SqlTokens
	{
		public Sql2000Tokens() : base("ZalriLio.SqlPrompt.Parser.Lexer.SQL2000.keywords2000.txt",
			"ZalriLio.SqlPrompt.Parser.Lexer.SQL2000.semikeywords2000.txt")
		{
		}

		/// <summary>
		/// Built lazily on first use with no locking, so two threads that arrive together can each
		/// build an instance.
		/// </summary>
		private static Sql2000Tokens son;
		/// <summary>
		/// Returns one shared instance, so the embedded keyword files are read only once per
		/// process.
		/// </summary>
		public static Sql2000Tokens Instance
		{
			get
			{ 
				if (son == null)
				{
					son = new Sql2000Tokens();
				}
				return son;
			}
		}
	}
}
