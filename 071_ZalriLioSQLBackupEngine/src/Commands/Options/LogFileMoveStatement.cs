/*
 * A MOVE whose source is the LOGFILES keyword rather than a file name, so IsKeywordMove is true.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class LogFileMoveStatement : MoveStatement
    {
        public LogFileMoveStatement(String to)
            : base(to)
        {
        }

        public override String From
        {
            get { return "LOGFILES"; }
        }

        public override Boolean IsKeywordMove
        {
            get { return true; }
        }
    }
}
