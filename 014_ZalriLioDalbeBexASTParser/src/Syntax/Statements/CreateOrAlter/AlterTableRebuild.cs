/*
 * Validates the child shape of a rebuild command node. RebuildAll is true when the first child is
 * an Options token. CheckStructure accepts either an Options child or a DataMaskingAdd child that
 * itself has at least two children.
 */
namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    using antlr;
    using antlr.collections;
    using ZalriLio.DalbeBex.ASTParser;
    using ZalriLio.DalbeBex.ASTParser.Resolvers;
    using System;

    public class AlterTableRebuild : AlterTableCommand
    {
        public bool RebuildAll
        {
            get
            {
                // Assumes at least one child exists; with none, the dereference throws.
                return (this.getFirstChild().Type == StructureParserTokenTypes.Options);
            }
        }

        /// <summary>
        /// Runs the base check first, and a non-null base result is returned unchanged; otherwise a
        /// null return means the shape passed and returning this flags this node.
        /// </summary>
        public override AST CheckStructure()
        {
            AST ast = base.CheckStructure();
            if (ast == null)
            {
                AST firstChild = base.getFirstChild();
                if (firstChild == null)
                {
                    return this;
                }
                // DataMaskingAdd needs a first child followed by a sibling, e.g. a DataMaskingAdd
                // with a single child returns this.
                if (firstChild.Type == StructureParserTokenTypes.DataMaskingAdd)
                {
                    AST grandChild = firstChild.getFirstChild();
                    if (grandChild == null)
                    {
                        return this;
                    }
                    AST nextSibling = grandChild.getNextSibling();
                    if (nextSibling == null)
                    {
                        return this;
                    }
                }
                else if (firstChild.Type != StructureParserTokenTypes.Options)
                {
                    return this;
                }
            }
            return ast;
        }
    }
}
