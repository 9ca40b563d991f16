/*
 * Exposes an ExecutionBlock through IIndexableLongString by forwarding each member to it; only
 * GetLine converts its result, into the viewer's Line type.
 */
using System.IO;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using Line = ZalriLio.Shared.Controls.SQL.Line;

namespace ZalriLio.SQLDataGenerator.UI.Forms.SQLScript
{
    /// <summary>
    /// Light wrapper around a <see cref="ExecutionBlock"/> to make it implement the interface required by
    /// the <see cref="SqlViewer"/>.
    /// </summary>
    internal class ExecutionBlockAdapter : IIndexableLongString
    {
        public ExecutionBlockAdapter(ExecutionBlock underlying)
        {
            this.Underlying = underlying;
        }

        public ExecutionBlock Underlying { get; }

        /// <summary>
        /// Disposing the adapter disposes the wrapped block, so the adapter owns it.
        /// </summary>
        public void Dispose()
        {
            Underlying.Dispose();
        }

        public long LineCount
        {
            get { return Underlying.LineCount; }
        }

        public long CharCount
        {
            get { return Underlying.CharCount; }
        }

        /// <summary>
        /// Each call builds a new Line from the block's contents and start index.
        /// </summary>
        public Line GetLine(int lineIndex)
        {
            var line = Underlying.GetLine(lineIndex);
            return new Line(line.Contents, line.StartIndex);
        }

        public Stream GetStream()
        {
            return Underlying.GetStream();
        }
    }
}
