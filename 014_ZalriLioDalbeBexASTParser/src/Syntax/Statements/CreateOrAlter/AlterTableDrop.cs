/*
 * Exposes every child of an ALTER TABLE DROP node as an item to drop, with no structural check of
 * its own.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterTableDrop : AlterCommand
    {
        public ICollection<Element> ItemsToDrop
        {
            get
            {
                return GetChildren();
            }
        }
    }
}
