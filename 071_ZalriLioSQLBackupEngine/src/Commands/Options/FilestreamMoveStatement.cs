/*
 * A MOVE whose source is the FILESTREAMS keyword rather than a file name, so IsKeywordMove is
 * true.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class FilestreamMoveStatement : MoveStatement
    {
        public FilestreamMoveStatement(String to)
            : base(to)
        {
        }

        public override String From
        {
            get { return "FILESTREAMS"; }
        }

        public override Boolean IsKeywordMove
        {
            get { return true; }
        }
    }
}
