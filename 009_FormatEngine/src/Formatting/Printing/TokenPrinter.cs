/*
 * Lays out a parsed T-SQL token list and writes it to a script writer. The alignment provider
 * first processes the whole list, and then each token is walked in order. While formatting is
 * switched off, a token is unswapped and handed to the unformatted printer, and that printer's
 * output passes straight through. Otherwise a computed whitespace token, if there is one, is
 * emitted before a factory copy of the token. The previous token and its alignment are carried
 * between iterations so that spacing can depend on both neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Format.Engine.Formatting.Options;
using System.Threading;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Printing
{
    class TokenPrinter
    {
        private readonly IAlignmentProvider m_AlignmentProvider;
        private readonly LayoutOptions m_Options;
        private readonly IList<TSqlParserToken> m_ScriptTokens;
        private readonly IScriptWriter m_ScriptWriter;
        private readonly IWhitespaceProvider m_WhitespaceProvider;

        public TokenPrinter(IScriptWriter scriptWriter, IList<TSqlParserToken> scriptTokens, LayoutOptions options, IAlignmentProvider alignmentProvider, IWhitespaceProvider whitespaceProvider)
        {
            m_ScriptWriter = scriptWriter;
            m_ScriptTokens = scriptTokens;
            m_Options = options;
            m_AlignmentProvider = alignmentProvider;
            m_WhitespaceProvider = whitespaceProvider;

        }

        public void Print(CancellationToken cancellationToken)
        {
            // Enumerating this iterator is what triggers all layout work, and tokens with null or
            // empty text produce no writer call.
            foreach (var token in GetLaidOutTokens(cancellationToken))
            {
                if (!String.IsNullOrEmpty(token.Text))
                {
                    m_ScriptWriter.Append(token.Text, token.Offset);
                }
            }
        }

        /// <summary>
        /// Runs lazily as an iterator, so even the Process call below happens only once Print
        /// starts enumerating.
        /// </summary>
        private IEnumerable<TSqlParserToken> GetLaidOutTokens(CancellationToken cancellationToken)
        {
            var tokenFactory = new TokenFactory(m_Options);

            TSqlParserToken lastToken = null;
            CalculatedAlignment lastAlignment = null;
            
            // Must run over the full list before the loop, because FinalAlignmentForToken below
            // reads its results.
            m_AlignmentProvider.Process(m_ScriptTokens);

            var unformattedTokenPrinter = new UnformattedTokenPrinter(m_AlignmentProvider, tokenFactory);
            var formattingTokenUnswapper = new FormattingTagTokenUnswapper(m_AlignmentProvider);

            foreach (var tokenIn in m_ScriptTokens)
            {
                var currentToken = tokenIn;
                // Checked once per input token, so cancellation surfaces from inside Print's
                // enumeration.
                cancellationToken.ThrowIfCancellationRequested();
                
                if (!unformattedTokenPrinter.IsFormattingEnabled)
                {
                    currentToken = formattingTokenUnswapper.GetUnswappedToken(currentToken);
                }

                // Materialised once so the same tokens can be yielded and then tested with Any
                // without a second enumeration.
                var tokens = unformattedTokenPrinter.GetTokens(currentToken).ToArray();

                foreach (var token in tokens)
                {
                    yield return tokenFactory.NewToken(token);
                }
                
                // if we have a whitespace, continue because we have no need to add whitespace
                // if unformatted tokens were produced, continue as they have already been returned
                if (currentToken.IsOfType(TSqlTokenType.WhiteSpace) || tokens.Any())
                {
                    continue;
                }

                var calculatedAlignment = m_AlignmentProvider.FinalAlignmentForToken(currentToken);

                var whitespaceToken = m_WhitespaceProvider.WhitespaceToken(calculatedAlignment, lastAlignment, lastToken, currentToken, tokenFactory);

                if (whitespaceToken != null)
                {
                    yield return whitespaceToken;
                }

                var newToken = tokenFactory.NewToken(currentToken);
                yield return newToken;
                
                // Only tokens from the formatted path update this state, so whitespace and
                // unformatted output never become the previous token.
                lastToken = newToken;
                lastAlignment = calculatedAlignment;
            }
        }
    }
}
