/*
 * Tells whether a parsed index statement defines a table index: true only when it lists at least
 * one column, and false when Columns is null or empty.
 */
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    using Index = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Index;

    internal static class CreateOrAlterIndexExtension
    {
        internal static bool IsTableIndex(this Index indexAst)
        {
            return indexAst.Columns != null && indexAst.Columns.Any();
        }
    }
}
