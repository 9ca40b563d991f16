/*
 * Checks and reads the parse tree of a synonym create-or-alter statement. CheckStructure accepts
 * the node only with exactly three children, the first two wrapping Name nodes, and the accessors
 * then read those names directly.
 */
using System.Diagnostics.CodeAnalysis;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    [SuppressMessage("ReSharper", "PartialTypeWithSinglePart")]
    public sealed class Synonym : CreateOrAlterStatement
    {
        public override antlr.collections.AST CheckStructure()
        {
            // A non-null result means failure, whether from the base check or from this node; null
            // means the structure passed.
            antlr.collections.AST result = base.CheckStructure();

            if (result != null) return result;

            antlr.collections.AST first = this.getFirstChild();
            if (first == null) return this;

            antlr.collections.AST second = first.getNextSibling();
            if (second == null) return this;

            antlr.collections.AST third = second.getNextSibling();
            if (third == null) return this;

            // A fourth child also fails, so exactly three are required; the third child's type is
            // never checked.
            if (third.getNextSibling() != null) return this;

            if (first.Type != StructureParserTokenTypes.SynonymName) return this;
            if (!(first.getFirstChild() is Name)) return this;

            if (second.Type != StructureParserTokenTypes.SynonymObject) return this;
            if (!(second.getFirstChild() is Name)) return this;

            return result;
        }

        /// <summary>
        /// Call this only after CheckStructure passes; otherwise a missing child makes it throw.
        /// </summary>
        public override Name NewObjectNode =>
            this.getFirstChild().getFirstChild() as Name;

        public override SqlObjectType NewObjectType =>
            SqlObjectType.Synonym;

        /// <summary>
        /// Any token type other than CreateSynonymStatement counts as alter.
        /// </summary>
        public override bool IsAlter => this.Type != StructureParserTokenTypes.CreateSynonymStatement;

        /// <summary>
        /// The name of the synonym's target comes from inside the second child, the SynonymObject
        /// node.
        /// </summary>
        public Name SynonymFor =>
            this.getFirstChild().getNextSibling().getFirstChild() as Name;
    }
}
