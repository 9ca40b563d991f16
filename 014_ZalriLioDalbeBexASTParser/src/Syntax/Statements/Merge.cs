/*
 * Validates and reads a merge node. Its first child wraps the top part; the top part's sibling
 * holds target, source and search condition, followed by the action list, output and options. The
 * accessors chain from TopPart, so each one depends on the positions before it. CheckStructure
 * walks them in order, checking either each node's type or the type of its parent.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public class Merge : Element, IOutput, ITop
    {
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST failingElement = base.CheckStructure();
            if (failingElement != null)
                return failingElement;
            // Accessor casts throw InvalidCastException when a node has another type, and that is
            // reported as a structural failure instead of being propagated.
            try
            {
                if (TopPart == null || TopPart.Type != ASTParserConstants.TopPart)
                    return this;
                if (Target == null || Target.Parent.Type != ASTParserConstants.MergeTargetTable)
                    return this;
                if (Source == null || Source.Parent.Type != ASTParserConstants.MergeSource)
                    return this;
                if (MergeOn == null || MergeOn.Type != ASTParserConstants.SearchCondition)
                    return this;
                // The first action sits inside a wrapper, so its Parent's type is what is checked.
                Element MergeAction = ActionListPart.getFirstChild();
                if (MergeAction == null || MergeAction.Parent.Type != ASTParserConstants.MergeAction)
                    return this;
                if (Output == null || Output.Type != ASTParserConstants.OutputPart)
                    return this;
                if (OptionPart == null || OptionPart.Type != ASTParserConstants.Options)
                    return this;
                // The options part must be the last child.
                if (OptionPart.getNextSibling() != null)
                    return this;
            }
            catch (InvalidCastException)
            {
                return this;
            }
            return null;
        }

        public TopPart TopPart
        {
            get { return (TopPart)getFirstChild().getFirstChild(); }
        }

        public Element Target
        {
            // Target and Source are the first children of wrapper nodes, so CheckStructure
            // verifies their Parent's type.
            get { return TopPart.getNextSibling().getFirstChild().getFirstChild(); }
        }

        public Element Source
        {
            get { return TopPart.getNextSibling().getFirstChild().getNextSibling().getFirstChild(); }
        }

        public SearchCondition MergeOn
        {
            get { return (SearchCondition)(TopPart.getNextSibling().getFirstChild().getNextSibling().getNextSibling()); }
        }

        public Element ActionListPart
        {
            get { return TopPart.getNextSibling().getNextSibling(); }
        }

        public Element Output
        {
            get { return ActionListPart.getNextSibling(); }
        }

        public Element OptionPart
        {
            get { return Output.getNextSibling(); }
        }
    }
}
