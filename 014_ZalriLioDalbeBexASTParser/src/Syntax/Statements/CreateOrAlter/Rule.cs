/*
 * Validates and exposes the parts of a rule create-or-alter statement node. CheckStructure
 * confirms the child layout that NewObjectNode and Condition then read with unchecked casts, so
 * those accessors assume CheckStructure returned null.
 */
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Interfaces;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class Rule : CreateOrAlterStatement
    {
        public override AST CheckStructure()
        {
            // A non-null result from the base check is passed straight up; null means no problem
            // was found so far.
            var ast = base.CheckStructure();
            if (ast != null)
                return ast;

            var nameNode = getFirstChild();
            if (nameNode == null)
                return this;

            var bodyNode = nameNode.getNextSibling();
            if (bodyNode == null)
                return this;

            // Exactly three children are required (name, condition and a trailing keyword); any
            // missing one returns this node as the failing node.
            var nextKeyword = bodyNode.getNextSibling();
            if (nextKeyword == null)
                return this;

            //Make sure there isn't another clause after this
            if (nextKeyword.getNextSibling() != null)
                return this;

            if (nameNode.Type != StructureParserTokenTypes.RuleName)
                return this;
            if (!(nameNode.getFirstChild() is Name))
                return this;

            if (bodyNode.Type != StructureParserTokenTypes.RuleCondition)
                return this;
            if (!(bodyNode.getFirstChild() is Expression))
                return this;

            // ast is null at this point, which signals that every check passed.
            return ast;
        }

        public override Name NewObjectNode => (Name)getFirstChild().getFirstChild();

        public override SqlObjectType NewObjectType => SqlObjectType.Rule;
        /// <summary>
        /// Any node type other than CreateRuleStatement counts as an alter.
        /// </summary>
        public override bool IsAlter => Type != StructureParserTokenTypes.CreateRuleStatement;

        public Expression Condition => (Expression)getFirstChild().getNextSibling().getFirstChild();
    }
}
