/*
 * A MOVE whose source is the FULLTEXTCATALOGS keyword rather than a file name, so IsKeywordMove is
 * true.
 */
using System;

namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public class FullTextCatalogMoveStatement : MoveStatement
    {
        public FullTextCatalogMoveStatement(String to)
            : base(to)
        {
        }

        public override String From
        {
            get { return "FULLTEXTCATALOGS"; }
        }

        public override Boolean IsKeywordMove
        {
            get { return true; }
        }
    }
}
