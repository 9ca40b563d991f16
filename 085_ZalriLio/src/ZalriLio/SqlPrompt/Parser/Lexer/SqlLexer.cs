using System;
using System.IO;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SqlPrompt.Parser.Lexer
{
	/// <summary>
	/// Wrapper class around SqlParser that allows tokens to be obtained sequentially and
	/// with information relating to their offset within the text.
	/// </summary>
	public class SqlLexer : ILexer<int, int>
	{
		private Scanner scanner;
		private IToken<int, int> m_token;
		private readonly ServerType m_serverType;
		/// <summary>
		/// Offset added to every token returned, including those from the split-token paths.
		/// </summary>
		private int m_starting;
		private bool m_subsequent;
		private bool m_multitoken;
		private int m_subsequenttoken;
		private int m_subsequentoffset;

		/// <summary>
		/// Construct a new lexer for the given server type.
		/// </summary>
		/// <param name="serverType">The type of server to analyse.</param>
		public SqlLexer(ServerType serverType)
		{
			scanner = new Scanner(serverType);
			m_serverType = serverType;
		}

		/// <summary>
		/// Set the source text of the lexer with the given starting offset.
		/// </summary>
		/// <param name="input">Text to analyse lexically.</param>
		/// <param name="startingshift">Starting offset in the original source to move the text along.</param>
		public void SetSource(string input, int startingshift)
		{
			m_starting = startingshift;
			scanner.SetSource(input, 0);
			scanner.Reset();
		}

		public void Reset()
		{
			scanner.Reset();
		}

		/// <summary>
		/// Type of server for this lexer.
		/// </summary>
		public ServerType ServerType
		{
			get { return m_serverType; }
		}

		/// <summary>
		/// Gets the token for the current lexical unit.
		/// </summary>
		/// <value>Instance of a struct that describes the token for the api.</value>
		public IToken<int, int> Current
		{
			get { return m_token; }
		}

		/// <summary>
		/// Move the lexer on to the next lexical unit.
		/// </summary>
		/// <returns>True if there are more lexical units (tokens), false if all the text has been parsed.</returns>
		public bool GetNext()
		{
			string t;
			int r;
			// Gives back one single-space whitespace token per call until m_subsequentoffset
			// reaches the colon position.
			if (m_subsequent)
			{
				r = SqlTokens.WHITESPACE;
				t = " ";
				m_token = new TrivialToken(r, m_subsequentoffset, m_subsequentoffset + 1, t);
				m_token.Shift(m_starting);
				m_subsequentoffset++;
				if (m_subsequentoffset == m_subsequenttoken)
				{
					m_subsequent = false;
				}
				return true;
			}
			// The :: part is given only after any whitespace tokens, so tokens come back in source
			// order.
			if (m_multitoken)
			{
				// a multi-token we need to split appears thus: NONCLUSTERED::INDEX and so we need to split it into 3
				m_multitoken = false;
				r = SqlTokens.COLCOL;
				t = "::";
				m_token = new TrivialToken(r, m_subsequenttoken, m_subsequenttoken + t.Length, t);
				m_token.Shift(m_starting);
				return true;
			}
			int start = scanner.TokenEndOrdinal;
			r = scanner.yylex ();

			if (r == SqlTokens.EOF)
			{
				return false;
			}

			// need to convert quoted identifiers so that the rest of the grammar doesn't think that they're the label tokens
			if ((r == SqlTokens.ESCAPEDIDENTIFIER) || (r == SqlTokens.ESCAPEDIDENTIFIER_EOF))
			{
				r = SqlTokens.IDENTIFIER;
			}
			if (r == SqlTokens.CLASSCOLCOL)
			{
				// a multi-token we need to split appears thus: NONCLUSTERED::INDEX and so we need to split it into 3
				m_multitoken = true;
				r = SqlTokens.IDENTIFIER;
				// Worked example: "begin ::" at start 10 gives the colon at offset 16 and a space
				// at offset 15, so one whitespace token is given before the ::.
				t = scanner.buffer.GetString(start, scanner.TokenEndOrdinal);
				// determine the index of the second part
				m_subsequenttoken = t.IndexOf(':') + start;
				// determine if there's any space just before the :: in the split off, e.g. begin ::
				m_subsequentoffset = t.IndexOf(' ');
				// A space at index 0 is ignored, since 0 is taken to mean no gap.
				if (m_subsequentoffset > 0)
				{
					// ok - calculate where the ::
					m_subsequentoffset = t.IndexOf(' ') + start;
					m_subsequent = true;
				}
				// Only the text before the first colon becomes this token's text, with trailing
				// whitespace trimmed.
				t = t.Split(new char[]{':'})[0].TrimEnd(new char[0]);

				// check to see if we need to give a different kind of token back. But probably we don't.
				int tokenid;
				if (SqlTokens.GetTokens(m_serverType).IsKeyword(t, out tokenid))
				{
					r = tokenid;
				}
				else
				{
					r = SqlTokens.IDENTIFIER;
				}
				m_token = new TrivialToken(r, start, start + t.Length, t);
				m_token.Shift(m_starting);
				return true;
			}

			t = scanner.buffer.GetString (start, scanner.TokenEndOrdinal);
			m_token = new TrivialToken(r,start, start + t.Length, t);
			m_token.Shift(m_starting);
			return true;
		}

		public void SetSource(Stream source)
		{
			scanner = new Scanner(source, m_serverType);
		}
	}
}
