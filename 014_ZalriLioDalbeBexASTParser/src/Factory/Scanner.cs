/*
 * Extends the ANTLR character scanner to track an absolute character offset alongside line and
 * column, and to stamp each token with the offset where its text began. mark and rewind save and
 * restore offset, column and line together, so backtracking keeps all three consistent. It also
 * lowercases text before the literal-table lookup and supplies its own lower-casing rule.
 */
using System;
using System.Collections.Generic;
using antlr;

namespace ZalriLio.DalbeBex.ASTParser.Factory
{
    public class Scanner : CharScanner
    {
        #region Properties

        /// <summary>
        /// Snapshot of the position taken at a mark, so rewind can restore it.
        /// </summary>
        class Marker
        {
            public readonly int AbsoluteChar;
            public readonly int Column;
            public readonly int Line;

            public Marker(int absoluteChar, int column, int line)
            {
                AbsoluteChar = absoluteChar;
                Column = column;
                Line = line;
            }
        }

        /// <summary>
        /// Count of characters consumed since the last resetState, which is the zero-based offset
        /// of the next character.
        /// </summary>
        private int m_AbsoluteCharacter;
        /// <summary>
        /// Offset captured at resetText, as a new token's text starts; makeToken copies it into
        /// SqlToken.Start.
        /// </summary>
        private int m_TokenStartAbsolute;
        /// <summary>
        /// Number of marks taken minus rewinds done; when it reaches zero the saved snapshots are
        /// dropped.
        /// </summary>
        private int m_NumMarkers;
        /// <summary>
        /// Created lazily on the first mark and keyed by the id that base.mark returns; a later
        /// mark with the same id overwrites the entry.
        /// </summary>
        private IDictionary<int, Marker> m_MarkerState;

        public Scanner()
        {
        }

        public Scanner(LexerSharedInputState state)
            : base(state)
        {
        }

        public Scanner(InputBuffer ib)
            : base(ib)
        {
        }

        public int AbsoluteCharacter
        {
            get { return m_AbsoluteCharacter; }
            set { m_AbsoluteCharacter = value; }
        }

        #endregion

        public override void consume()
        {
            // Counted before delegating, once per consumed character.
            m_AbsoluteCharacter++;
            base.consume();
        }

        public override void resetState(InputBuffer ib)
        {
            m_AbsoluteCharacter = 0;
            base.resetState(ib);
        }

        // ReSharper disable RedundantOverridenMember

        // We want to set the token start positions as well - copied this from StructureParser
        public override void resetText()
        {
            m_TokenStartAbsolute = m_AbsoluteCharacter;
            base.resetText();
        }

        public override int mark()
        {
            var result = base.mark();
            if (m_MarkerState == null)
            {
                m_MarkerState = new Dictionary<int, Marker>();
            }

            ++m_NumMarkers;
            m_MarkerState[result] = new Marker(m_AbsoluteCharacter, getColumn(), getLine());
            return result;
        }

        public override void rewind(int pos)
        {
            // The base restores the input position; the lines below restore the counters it does
            // not track.
            base.rewind(pos);

            --m_NumMarkers;

            Marker marker;
            // Throws for a position that was never marked, or whose snapshot was dropped when the
            // count reached zero.
            if (!m_MarkerState.TryGetValue(pos, out marker))
            {
                throw new InvalidOperationException("Unable to rewind to a marker that does not exist");
            }

            m_AbsoluteCharacter = marker.AbsoluteChar;
            setColumn(marker.Column);
            setLine(marker.Line);
            if (m_NumMarkers <= 0)
            {
                m_MarkerState = null;
            }
        }

        protected override IToken makeToken(int t)
        {
            var token = new SqlToken {Type = t};
            token.setColumn(getColumn());
            token.setLine(getLine());
            token.setFilename(getFilename());
            token.Start = m_TokenStartAbsolute;
            return token;
        }
        // ReSharper restore RedundantOverridenMember

        public override int testLiteralsTable(int ttype)
        {
            // Copies the buffered token text in lower case, so the literal table is searched with
            // lower-case text whatever case the input used.
            var b = new char[bufferedTextLen];
            for (var i = 0; i < bufferedTextLen; i++)
                b[i] = toLower(bufferedText[i]);
            return testLiteralsTable(new string(b), ttype);
        }

        private static readonly System.Globalization.CultureInfo s_InvariantCulture =
            System.Globalization.CultureInfo.InvariantCulture;

        public override char toLower(int c)
        {
            /*
             * Global.toLower has an unused parameter _loc_. To avoid changing ANTLR, this seems to be the best
             * we can do. Also, the original toLower crashed when handling a null character.
             */
            if ((c >= 'A') && (c <= 'Z'))
                c += ('a' - 'A');
            // Only non-ASCII characters go through invariant-culture lowering; other ASCII values,
            // including '\0', pass through unchanged. For example, 'Q' (81) becomes 113, 'q'.
            if (c > 127)
            {
                c = char.ToLower((char) c, s_InvariantCulture);
            }

            return (char) c;
        }
    }
}
