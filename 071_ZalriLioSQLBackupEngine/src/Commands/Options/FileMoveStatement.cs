/*
 * A MOVE of one named file to a new location; unlike the keyword moves, From is the name the
 * caller supplies.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class FileMoveStatement : MoveStatement
    {
        private readonly String m_from;

        public FileMoveStatement(String from, String to)
            : base(to)
        {
            m_from = from;
        }

        public override String From
        {
            get { return m_from; }
        }

        public override Boolean IsKeywordMove
        {
            get { return false; }
        }
    }
}
