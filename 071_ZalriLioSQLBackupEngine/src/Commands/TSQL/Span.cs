using System;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL
{
    /// <summary>
    /// A class for tracking the location of tokens in .tsql files (and therefore of errors and warnings).
    /// </summary>
    public class Span
    {
        private readonly int m_EndColumn;
        private readonly int m_EndLine;
        private readonly int m_StartColumn;
        private readonly int m_StartLine;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="startLine">The first line of the span. This should be the index of the line, starting at 0 for the first line.</param>
        /// <param name="startColumn">The first column of the span. This should be the index of the column, starting at 0 for the first column.</param>
        /// <param name="endLine">The last line of the span. This should be the index of the line, starting at 0 for the first line.</param>
        /// <param name="endColumn">The last column of the span. This should be the index of the column, starting at 0 for the first column.</param>
        public Span(int startLine, int startColumn, int endLine, int endColumn)
        {
            m_StartLine = startLine;
            m_StartColumn = startColumn;
            m_EndLine = endLine;
            m_EndColumn = endColumn;
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="start">The span with the earliest start location</param>
        /// <param name="end">The span with the end location</param>
        public Span(Span start, Span end)
        {
            // This check applies only to the two-span constructor. The end span must not start
            // before the start span, and must not end before it either. Otherwise the merged range
            // would run backwards.
            if (end.m_StartLine < start.m_StartLine
             || (end.m_StartLine == start.m_StartLine && end.m_StartColumn < start.m_StartColumn)
             || end.m_EndLine < start.m_EndLine
             || (end.m_EndLine == start.m_EndLine && end.m_EndColumn < start.m_EndColumn))
            {
                // Both spans are compared on line first and column second. For example, a start of
                // 2:5-2:9 with an end of 2:7-3:1 passes. The same start with an end of 2:3-2:4
                // throws.
                throw new ArgumentException("end");
            }
            // The result takes its start from the first span and its end from the second. Anything
            // between the two spans is covered too.
            m_StartLine = start.m_StartLine;
            m_StartColumn = start.m_StartColumn;
            m_EndLine = end.m_EndLine;
            m_EndColumn = end.m_EndColumn;
        }

        internal static Span Invalid
        {
            get { return s_UniqueInvalid; }
        }

        /// <summary>
        /// This is a single shared instance with every coordinate set to -1. ToString prints it as
        /// "?:?-?:?". It is not accepted as either argument of the merging constructor without the
        /// ordering checks above applying to its negative values.
        /// </summary>
        private static readonly Span s_UniqueInvalid = new Span(-1, -1, -1, -1);

        /// <summary>
        /// The number of the line on which the span starts. This will be the index of the line, starting
        /// at 0 for the first line.
        /// </summary>
        public int StartLine
        {
            get { return m_StartLine; }
        }

        /// <summary>
        /// The number of the column on which the span starts. This will be the index of the column, starting
        /// at 0 for the first column.
        /// </summary>
        public int StartColumn
        {
            get { return m_StartColumn; }
        }

        /// <summary>
        /// The number of the line on which the span ues. This will be the index of the line, starting
        /// at 0 for the first line.
        /// </summary>
        public int EndLine
        {
            get { return m_EndLine; }
        }

        /// <summary>
        /// The number of the column on which the span ends. This will be the index of the column, starting
        /// at 0 for the first column.
        /// </summary>
        public int EndColumn
        {
            get { return m_EndColumn; }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            StringBuilder b = new StringBuilder();
            // Each coordinate is printed on its own. A negative value becomes "?" so that an
            // unknown position is visibly marked. For example, Span(0, 4, 1, 2) prints as
            // "0:4-1:2".
            b.Append(StartLine < 0 ? "?" : StartLine.ToString());
            b.Append(":");
            b.Append(StartColumn < 0 ? "?" : StartColumn.ToString());
            b.Append("-");
            b.Append(EndLine < 0 ? "?" : EndLine.ToString());
            b.Append(":");
            b.Append(EndColumn < 0 ? "?" : EndColumn.ToString());
            return b.ToString();
        }
    }
}
