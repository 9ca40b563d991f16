/*
 * Filters a token stream by dropping whitespace and comment tokens and, when active, turning a GO
 * name that starts a line into a StatementSeparator token. nextToken pulls tokens from upstream
 * through a small lookahead queue, and every token, kept or dropped, passes through UpdateToken
 * and then UpdateState. UpdateState tracks whether the position is still at the start of a line,
 * and UpdateToken reads that state to decide whether a GO counts. AnsiNulls and QuotedIdentifiers
 * are forwarded to upstream.
 */
using System;
using System.Collections.Generic;
using antlr;

namespace ZalriLio.DalbeBex.ASTParser
{
    internal class StructureFilter : ITokenStreamWithOptions
    {
        private readonly bool m_Active;
        private readonly ITokenStreamWithOptions m_Upstream;
        /// <summary>
        /// Holds tokens read ahead from upstream but not yet returned; GetNextToken drains this
        /// before reading upstream again, so token order is kept.
        /// </summary>
        private readonly Queue<IToken> m_Queue = new Queue<IToken>();
        /// <summary>
        /// Starts at SeenNewLine, the first enum value, so a GO at the very start of the input is
        /// recognized.
        /// </summary>
        private State m_State;

        internal StructureFilter(ITokenStreamWithOptions upstream, bool active)
        {
            if (upstream == null) throw new ArgumentNullException(nameof(upstream));
            m_Upstream = upstream;
            m_Active = active;
        }

        public IToken nextToken()
        {
            IToken token;

            do
            {
                token = GetNextToken();

                if (m_Active)
                {
                    // UpdateToken sees the state left by earlier tokens, so a token's own type
                    // only affects the token after it. Dropped whitespace and comments still pass
                    // through here, which is how they drive the state.
                    UpdateToken(token);
                    UpdateState(token);
                }
            }
            while (IgnoreToken(token));

            return token;
        }

        private static bool IgnoreToken(IToken token)
        {
            switch (token.Type)
            {
                case StructureLexerTokenTypes.WsVertical:
                case StructureLexerTokenTypes.WsHorizontal:
                case StructureLexerTokenTypes.LineComment:
                case StructureLexerTokenTypes.Comment:
                    return true;
                default:
                    return false;
            }
        }

        private IToken GetNextToken()
        {
            return m_Queue.Count == 0 ? m_Upstream.nextToken() : m_Queue.Dequeue();
        }

        private IToken PeekNextToken()
        {
            return LookAhead(1);
        }

        /// <summary>
        /// Tops the queue up from upstream until it holds count tokens and returns the last one
        /// read, so LookAhead(2) right after PeekNextToken gives the second queued token.
        /// </summary>
        private IToken LookAhead(int count)
        {
            if (m_Queue.Count < count)
            {
                IToken token = null;

                while (m_Queue.Count < count)
                {
                    token = m_Upstream.nextToken();
                    m_Queue.Enqueue(token);
                }

                return token;
            }

            return m_Queue.Peek();
        }

        private void UpdateToken(IToken token)
        {
            if (m_State == State.SeenNewLine ||
                m_State == State.SeenComment ||
                m_State == State.SeenWhiteSpace)
            {
                // The match ignores case, so go, GO and Go all count, but only as a whole Name
                // token after a newline, a comment at line start, or leading horizontal
                // whitespace.
                if (token.Type == StructureLexerTokenTypes.Name && ((string)token.getText()).ToLowerInvariant() == "go")
                {
                    var next = PeekNextToken();
                    switch (next.Type)
                    {
                        case StructureLexerTokenTypes.Eof:
                        case StructureLexerTokenTypes.WsVertical:
                        case StructureLexerTokenTypes.LineComment:
                        case StructureLexerTokenTypes.WsHorizontal:
                            // The following token is only peeked, except in the GO n case; for GO
                            // then a newline the text becomes GO plus the newline, which is still
                            // returned later, dropped, and moves the state to SeenNewLine.
                            token.Type = StructureLexerTokenTypes.StatementSeparator;
                            var after = LookAhead(2);
                            if (next.Type == StructureLexerTokenTypes.WsHorizontal &&
                                after.Type == StructureLexerTokenTypes.BatchSeparatorCount)
                            {
                                // we have a GO n
                                GetNextToken(); // consume horizontal whitespace
                                // For input GO 5 the text becomes GO 5, and the whitespace and
                                // number tokens never reach the caller or UpdateState.
                                GetNextToken(); // consume number
                                token.setText(token.getText() + next.getText() + after.getText()); // add to the token that was the go
                            }
                            else
                            {
                                token.setText(token.getText() + next.getText()); // add to the token that was the go
                            }
                            break;
                    }
                }
            }
        }

        private void UpdateState(IToken token)
        {
            var type = token.Type;

            // fold together escaped end-of-lines
            if (type == StructureLexerTokenTypes.Escape &&
                (((string)token.getText()).EndsWith("\n", StringComparison.Ordinal) || ((string)token.getText()).EndsWith("\r", StringComparison.Ordinal)))
            {
                type = StructureLexerTokenTypes.WsVertical;
            }

            switch (m_State)
            {
                case State.SeenNewLine:
                case State.SeenComment:
                    switch (type)
                    {
                        case StructureLexerTokenTypes.WsVertical:
                            m_State = State.SeenNewLine;
                            break;
                        // A comment at line start keeps GO eligible, but after horizontal
                        // whitespace a comment goes to WaitingForNewLine, so in spaces, a comment,
                        // then GO, the GO stays a name.
                        case StructureLexerTokenTypes.Comment:
                            m_State = State.SeenComment;
                            break;
                        case StructureLexerTokenTypes.WsHorizontal:
                            m_State = State.SeenWhiteSpace;
                            break;
                        default:
                            m_State = State.WaitingForNewLine;
                            break;
                    }
                    break;
                case State.SeenWhiteSpace:
                case State.WaitingForNewLine:
                    switch (type)
                    {
                        case StructureLexerTokenTypes.WsVertical:
                            m_State = State.SeenNewLine;
                            break;
                        default:
                            m_State = State.WaitingForNewLine;
                            break;
                    }
                    break;
                default: 
                    throw new ArgumentOutOfRangeException();
            }
        }

        enum State
        {
            SeenNewLine,
            SeenComment,
            SeenWhiteSpace,
            WaitingForNewLine
        }

        /// <summary>
        /// Passes this through AST processing
        /// </summary>
        public bool AnsiNulls
        {
            get
            {
                return m_Upstream.AnsiNulls;
            }
            set
            {
                m_Upstream.AnsiNulls = value;
            }
        }

        /// <summary>
        /// Passes this through AST processing
        /// </summary>
        public bool QuotedIdentifiers
        {
            get { return m_Upstream.QuotedIdentifiers; }
            set { m_Upstream.QuotedIdentifiers = value; }
        }
    }
}
