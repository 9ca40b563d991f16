using System;
using System.IO;

namespace ZalriLio.Shared.Controls.SQL
{
    /// <summary>
    /// A long text the SQL viewer reads line by line (an execution block behind an adapter). Disposing it
    /// disposes the text behind it.
    /// </summary>
    public interface IIndexableLongString : IDisposable
    {
        long LineCount { get; }

        long CharCount { get; }

        Line GetLine(int lineIndex);

        Stream GetStream();
    }

    /// <summary>
    /// One line of an <see cref="IIndexableLongString"/> and the character position it starts at.
    /// </summary>
    public class Line
    {
        public Line(string contents, long startIndex)
        {
            Contents = contents;
            StartIndex = startIndex;
        }

        public string Contents { get; }

        public long StartIndex { get; }
    }
}
