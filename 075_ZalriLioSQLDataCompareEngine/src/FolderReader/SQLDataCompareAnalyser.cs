using System;
using System.IO;
using System.Linq;
using System.Text;
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Errors;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.Rewriter.Analysis;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    // We assume that we have one insert statement (with its updates) per line
    // and that the rewriter always breaks on a new line
    internal class SQLDataCompareAnalyser : Analyser<Element>, IDisposable
    {
        #region Member Variables
        /// <summary>
        /// Token type numbers compared against the parser's lookahead.
        /// </summary>
        private const int BatchDelimKeyword = 733;
        private const int CommentDelimiter = 734;
        private const int EndOfFile = 1;
        private const int InsertKeyword = 825;

        private IStructureParser m_Parser;
        private readonly SQLDataCompareScriptAnalysisDelegate m_AnalysisDelegate;
        private readonly SQLDataCompareScriptAnalysis m_Analysis; // we need to know about this, because we're interested in why it stopped
        private bool m_FoundInsertStatement;
        private bool m_Disposed;
        private readonly Stream m_SubvertedStream;
        #endregion

        #region Constructor
        internal SQLDataCompareAnalyser(Stream stream, Encoding fileEncoding)
        {
            m_SubvertedStream = stream;
            m_AnalysisDelegate = new SQLDataCompareScriptAnalysisDelegate(m_SubvertedStream, fileEncoding);
            // The analysis is kept in a field so its state can be checked after each parse stops.
            AddPerformer(m_Analysis = new SQLDataCompareScriptAnalysis());
        }
        #endregion

        public void Dispose()
        {
            if (!m_Disposed)
            {
                m_AnalysisDelegate.Dispose();
                GC.SuppressFinalize(this);
            }
            // Repeated calls are harmless; the delegate is disposed only once.
            m_Disposed = true;
        }

        protected override void HandleThreadReaderClose()
        {
        }

        /// <summary>
        /// Returns false if the stream did not land exactly on the position; the reader and parser
        /// are cleared only on success, so the next parse starts fresh from there.
        /// </summary>
        public bool SeekToPosition(int streamPosition)
        {
            m_Analysis.Reset();
            bool retVal = m_SubvertedStream.Seek(streamPosition, SeekOrigin.Begin) == streamPosition;
            if (retVal)
            {
                m_AnalysisDelegate.ClearTextReader();
                m_Parser = null;
            }
            return retVal;
        }

        public SQLDataCompareRow NextDataCompareStatement()
        {
            // Saved states are cleared first so each call reports only the statement it reads now.
            m_Analysis.ResetSavedStates();
            if (m_Analysis.NeedRunParse)
            {
                m_FoundInsertStatement = false;
                StartAnalysisInBackground(m_AnalysisDelegate);
                WaitForBackgroundThread();
            }
            // Returns null only when there is neither an insert nor any update, which marks the
            // end of input.
            if (m_Analysis.CurrentInsert == null)
            {
                if (m_Analysis.CurrentUpdates == null || m_Analysis.CurrentUpdates.Count == 0)
                {
                    return null;
                }
            }
            //If we have no column value pairs then the insert wasn't parsed correctly (or finished IP without reaching the end!)
            if ((m_Analysis.CurrentInsert != null) && (!m_Analysis.CurrentInsert.ColumnValues.Any()))
                LastParseErrors.Add(new Error(null, null, null, m_Analysis.CurrentInsert, new Exception("No column names specified")));

            // A row with no column values is still returned, alongside the recorded error.
            return new SQLDataCompareRow(m_Analysis.CurrentInsert, m_Analysis.CurrentUpdates);
        }

        /// <summary>
        /// Parsing stops at the second insert keyword, so each parse covers one insert and its
        /// updates; delimiters and end of file always continue.
        /// </summary>
        public override bool ContinueParsing(IStructureParser pa)
        {
            int i = pa.LA(1);
            // Hack to use batch delimeter to confirm parsing over insert statement.
            // This allows us to support legacy code which relies on a semicolon at the end of tokens.
            if((i == BatchDelimKeyword) || (i == CommentDelimiter))
                return true;
            if (i == EndOfFile)
                return true;

            if (!m_FoundInsertStatement && pa.LA(1) == InsertKeyword)
            {
                m_FoundInsertStatement = true;
                return true;
            }
            return !(pa.LA(1) == InsertKeyword);
        }

        public override IStructureParser Parser
        {
           get
           {
               // The parser is cached until a seek clears it, so the next access builds a new one.
               if (m_Parser == null)
               {
                   m_Parser = base.Parser;
               }
               return m_Parser;
           }
        }

    }
}
