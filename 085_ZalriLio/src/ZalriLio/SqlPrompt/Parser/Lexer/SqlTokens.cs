using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Parser.Lexer 
{
	// define a general class containing the tokens. This will contain the general, ubiquitous tokens.
	[Serializable]
	public abstract class SqlTokens
	{
		/// <summary>
		/// The two sentinels sit at the top of the int range so they can never collide with the
		/// keyword ids, which are numbered upward from KEYWORDSECTION.
		/// </summary>
		public const int ERRORTOKEN	=	0x7ffffffe;
		public const int maxParseToken =	0x7fffffff;
		public const int EOF = 0 ;
		public const int VARIABLE = 1 ;
		public const int BANG = 2 ;
		public const int MODULUS = 3 ;
		public const int AMPERSAND = 4 ;
		public const int LPAREN = 5 ;
		public const int RPAREN = 6 ;
		public const int STAR = 7 ;
		public const int LOJ = 8 ;
		public const int PLUS = 9 ;
		public const int COMMA = 10 ;
		public const int MINUS = 11 ;
		public const int DIVIDE = 12 ;
		public const int COLON = 13 ;
		public const int COLCOL = 14 ;
		public const int SEMICOLON = 15 ;
		public const int LESSTHAN = 16 ;
		public const int EQUALS = 17 ;
		public const int ROJ = 18 ;
		public const int GREATERTHAN = 19 ;
		public const int CIRCUMFLEX = 20 ;
		public const int VERTICALLINE = 21 ;
		public const int TILDE = 22 ;
		public const int DOT = 23 ;
		public const int MONEY = 24 ;
		public const int ESCAPEDIDENTIFIER = 25 ;
		public const int ESCAPEDIDENTIFIER_EOF = 26 ;
		public const int STRINGLITERAL = 27 ;
		public const int STRINGLITERAL_EOF = 28 ;
		public const int IDENTIFIER = 29 ;
		public const int SLCOMMENT = 30 ;
		public const int MLCOMMENT = 31 ;
		public const int MLCOMMENT_EOF = 32 ;
		public const int CONSTANT = 33 ;
		public const int WHITESPACE = 34 ;
		public const int LABEL = 35 ;
		public const int BATCHSEPARATOR = 36 ;
		public const int LBRACE = 37 ;
		public const int RBRACE = 38 ;
		public const int CLASSCOLCOL = 39 ;
		/// <summary>
		/// Keyword ids are assigned at run time starting at KEYWORDSECTION + 1, so every fixed
		/// constant must stay below 40 or it would clash with the first keyword.
		/// </summary>
		protected const int KEYWORDSECTION = 40 ;		// add new tokens before here...
		protected int SEMIRESERVEDSECTION;
		protected int ENDSECTIONS;			// ...and after here

		/// <summary>
		/// Covers the unterminated forms as well, so text cut off at end of input still counts as a
		/// comment or string.
		/// </summary>
		public bool IsCommentOrString(IToken<int, int> token)
		{
			return token.TokenID == STRINGLITERAL
				|| token.TokenID == SLCOMMENT
				|| token.TokenID == MLCOMMENT
				|| token.TokenID == STRINGLITERAL_EOF
				|| token.TokenID == MLCOMMENT_EOF;
		}

		public bool IsKeyword(string tokenText, out int tokenID)
		{
			return (NamesToValues.TryGetValue(tokenText, out tokenID) && IsKeyword(tokenID));
		}

		public bool IsKeyword(int tokenID)
		{
			// Both bounds are exclusive, and the constructor leaves the values KEYWORDSECTION,
			// SEMIRESERVEDSECTION and ENDSECTIONS themselves unused, so no real keyword is ever
			// lost.
			return (tokenID > KEYWORDSECTION) && (tokenID < ENDSECTIONS);
		}

		public bool IsSemiReservedKeyword(int tokenID)
		{
			// Semi-reserved ids are a tail of the keyword range, so every semi-reserved keyword
			// also passes IsKeyword.
			return (tokenID > SEMIRESERVEDSECTION) && (tokenID < ENDSECTIONS);
		}

		// mapping of token icons to their integer values. Because of casing - e.g. begin, BEGIN, Begin etc. - we need to make sure thast the right case is handled
		// in the dictionaries.
		public readonly IDictionary<string, int> NamesToValues = new Dictionary<string, int> (100, StringComparer.InvariantCultureIgnoreCase);
		public readonly IDictionary<int, string> ValuesToNames = new Dictionary<int, string> (100);
        
		// private constructor allows only specific tokens to be implemented...
		private SqlTokens()
		{
			// populate the token-to-name maps on construction
			Type type = GetType ();
			// Reflection finds the public int constants declared here and on the derived classes;
			// the first name seen for each value wins in both maps.
			foreach (FieldInfo field in type.GetFields(BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Instance|BindingFlags.Public))
			{
				if (field.IsLiteral && field.FieldType == typeof(Int32))
				{
					try
					{
						int token = (int)field.GetRawConstantValue();
						if (!NamesToValues.ContainsKey(field.Name))
						{
							NamesToValues.Add(field.Name, token);
						}
						if (!ValuesToNames.ContainsKey(token))
						{
							ValuesToNames.Add(token, field.Name);
						}
					}
					catch (System.Exception e)
					{
						throw e;
					}
				}
			}
		}

		/// <summary>
		/// Runs the reflection constructor first, so a keyword line that repeats a constant name
		/// keeps the constant's value.
		/// </summary>
		protected SqlTokens(string keywordsFile,string semikeywordsFile) : this()
		{
			Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();

			// initialise the keyword maps from the file specified
			Stream file = thisExe.GetManifestResourceStream(keywordsFile);
			StreamReader reader = new StreamReader(file);
			// Worked example: a file of 3 keywords takes ids 41 to 43 and returns 44;
			// SEMIRESERVEDSECTION then becomes 45, semi-reserved ids start at 46, and ENDSECTIONS
			// is one past the id after the last one.
			int i = KEYWORDSECTION + 1;
			try
			{
				i = InitTokens(reader,i);
			}
			finally
			{
				reader.Dispose();
			}

			// initialise the System.Collections.Generic.Dictionary<T, S> map from the keyword token constant to the name. Unfortunately, we need to start at the
			// next integer, so we have to have fixed-value constants at the moment.

			// time to initialise the semi-reserved keywords
			SEMIRESERVEDSECTION = ++i;
			file = thisExe.GetManifestResourceStream(semikeywordsFile);
			reader = new StreamReader(file);
			// The pre-increment leaves one unused id after SEMIRESERVEDSECTION, so the exclusive
			// test in IsSemiReservedKeyword still admits the first semi-reserved keyword.
			try
			{
				i = InitTokens(reader,++i);
			}
			finally
			{
				reader.Dispose();
			}

			ENDSECTIONS = ++i;
		}

		protected int InitTokens(StreamReader reader, int i)
		{
			string text = "";
			// Every line that does not start with // takes an id, so a blank line also uses up a
			// number and is mapped to the empty name.
			while ((text = reader.ReadLine()) != null)
			{
				// disregard comments
				if (text.StartsWith("//"))
				{
					continue;
				}
			
				// add it into the maps if it's not already there
				if (!NamesToValues.ContainsKey(text))
				{
					// Name lookup ignores case, so a duplicate keyword still uses up an id but
					// keeps its first value.
					NamesToValues.Add(text, i);
				}
				if (!ValuesToNames.ContainsKey(i))
				{
					ValuesToNames.Add(i, text);
				}
				++i;
			}

			return i;
		}

		public static SqlTokens GetTokens(Metadata.ServerType serverType)
		{
			switch (serverType)
			{
				case Metadata.ServerType.SQL2000:
					return Sql2000Tokens.Instance;
				case Metadata.ServerType.SQL2005:
					return Sql2005Tokens.Instance;
				case Metadata.ServerType.SQL2008:
					return Sql2008Tokens.Instance;
			}

			// Any other server type gives null, and callers that call a member straight on the
			// result will then throw.
			return null;
		}
	}

}
