/*
 * A MOVE whose source is the DATAFILES keyword rather than a file name, so IsKeywordMove is true.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class DataFileMoveStatement : MoveStatement
    {
        public DataFileMoveStatement(String to)
            : base(to)
        {
        }

        public override String From
        {
            get { return "DATAFILES"; }
        }

        public override Boolean IsKeywordMove
        {
            get { return true; }
        }
    }
}
