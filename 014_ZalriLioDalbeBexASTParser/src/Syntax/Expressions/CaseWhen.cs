/*
 * Models one WHEN branch of a SQL CASE expression as a tree node. The shared base checks the THEN
 * result and an optional WHEN operand. The searched and simple variants add opposite rules on
 * whether the WHEN operand is boolean. Each CheckStructure returns null when the node is well
 * formed and the node itself when it is not. Subclasses run the base check first, so its error is
 * returned ahead of theirs. Both variants read WHEN from the first child and THEN from the third.
 */
using System;

using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
    public abstract class CaseWhen : Node
    {
        public override AST CheckStructure()
        {
            AST structureError;
            if((structureError = base.CheckStructure()) == null)
            {
                // A missing THEN is accepted only on a node whose token type is CaseWhen_Else.
                if(Then == null && Type != SQLTokenTypes.CaseWhen_Else)
                    return this;
                if((Then != null) && (Then.Root == null))
                    return this;
                // The THEN result must be a value, not a boolean predicate.
                if((Then != null) && (Then.Root.IsBoolean))
                    return this;
                if((When != null) && (When.Root == null))
                    return this;
            }
            return structureError;
        }

        protected override Node[] CacheAppliesTo()
        {
            Expression then = Then;
            Expression when = When;
            // Sized for THEN plus WHEN when a WHEN exists; with both present the result is
            // [Then.Root, When.Root].
            var returnValue = new Node[when != null ? 2 : 1];
            // Without a THEN the node reports nothing it applies to.
            if(then == null)
                return new Node[0];
            returnValue[0] = then.Root;
            if(when != null)
                returnValue[1] = when.Root;
            return returnValue;
        }

        public abstract Expression Then { get; }
        public abstract Expression When { get; }
    }

    public sealed class CaseWhenSearched : CaseWhen
    {
        public override AST CheckStructure()
        {
            AST structureError;
            if((structureError = base.CheckStructure()) == null)
            {
                if(When == null)
                    return this;
                if(When.Root == null)
                    return this;
                // A searched WHEN must be a boolean condition, the opposite of the simple form's
                // rule.
                if(!When.Root.IsBoolean)
                    return this;
            }
            return structureError;
        }

        public override Expression Then
        {
            // THEN is the third child; the second child is skipped.
            get { return (Expression) FirstChild.NextSibling.NextSibling; }
        }

        public override Expression When
        {
            get { return (Expression) FirstChild; }
        }
    }
    public sealed class CaseWhenSimple : CaseWhen
    {
        public override AST CheckStructure()
        {
            AST structureError;
            if((structureError = base.CheckStructure()) == null)
            {
                if(When == null)
                    return this;
                if(When.Root == null)
                    return this;
                // A simple WHEN must be a value, so a boolean root is rejected.
                if(When.Root.IsBoolean)
                    return this;
            }
            return structureError;
        }

        public override Expression Then
        {
            get { return (Expression) FirstChild.NextSibling.NextSibling; }
        }

        public override Expression When
        {
            get { return (Expression) FirstChild; }
        }
    }
}
