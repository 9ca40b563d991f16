/*
 * Presents an execution block as an indexable long string, passing line and character counts, the
 * stream and disposal straight through, and copying each line into the controls' own line type.
 */
using System.IO;
using JetBrains.Annotations;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Controls.SQL;
using Line = ZalriLio.Shared.Controls.SQL.Line;

namespace ZalriLio.SqlServer.SharedGUI.Forms
{
    [UsedImplicitly]
    internal class ExecutionBlockAdapter : IIndexableLongString
    {
        public ExecutionBlockAdapter(ExecutionBlock underlying)
        {
            Underlying = underlying;
        }

        public ExecutionBlock Underlying { get; }

        public void Dispose()
        {
            Underlying.Dispose();
        }

        public long LineCount => Underlying.LineCount;

        public long CharCount => Underlying.CharCount;

        public Line GetLine(int lineIndex)
        {
            var lineIn = Underlying.GetLine(lineIndex);
            // A new Line is built on every call from the block line's contents and start index.
            return new Line(lineIn.Contents, lineIn.StartIndex);
        }

        public Stream GetStream()
        {
            return Underlying.GetStream();
        }
    }
}
