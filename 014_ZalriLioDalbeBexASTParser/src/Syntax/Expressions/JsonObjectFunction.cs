/*
 * Checks and reads a function node whose first child is a PROPERTY_LIST and whose second is an
 * OVERARGS node. That OVERARGS holds an optional LIST of arguments, which may be followed by a
 * NULL_CLAUSE. CheckStructure enforces this layout token by token. CacheAppliesTo collects the
 * expression under each PROPERTY in the LIST as the node's operands, and JsonNullClause renders
 * the clause's three tokens as text. If the second child is missing, the base AppliesTo probe
 * meets a NullReferenceException and reports the node malformed.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
    [System.Serializable]
    public class JsonObjectFunction : Node
    {
        private const int PROPERTY = 99;
        private const int OVERARGS = 134;
        private const int PROPERTY_LIST = 168;
        private const int LIST = 748;
        private const int NULL_CLAUSE = 749;
        private const int CHECK_EXPRESSION = 761;
        private const int ON_NULL_CLAUSE = 779;
        private const int NULL = 781;
        private const int STRING_LITERAL = 789;
        private const int ABSENT = 1254;

        public Name FunctionName
        {
            get
            {
                return (Name)getFirstChild();
            }
        }
        public string JsonNullClause
        {
            get
            {
                // Path: second child (OVERARGS), its first child (LIST), the LIST's next sibling
                // (NULL_CLAUSE), then that clause's first token. The null-conditional steps give
                // null when the LIST or the clause is absent.
                var node = (Element)this.getFirstChild().getNextSibling().getFirstChild()?.getNextSibling()?.getFirstChild();
                if (node == null)
                {
                    return null;
                }
                var node2 = node.getNextSibling();
                // The three clause tokens are joined with single spaces, each in its string form.
                return $"{node} {node2} {node2.getNextSibling()}";
            }
        }

        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            if (result == null)
            {
                var propertyListNode = getFirstChild();
                if (propertyListNode == null)
                {
                    return this;
                }
                var arg1 = propertyListNode.getNextSibling();
                if (arg1 == null)
                {
                    return this;
                }
                if (propertyListNode.Type != PROPERTY_LIST)
                {
                    return this;
                }
                if (arg1.Type != OVERARGS)
                {
                    return this;
                }
                var child = arg1.getFirstChild();
                // OVERARGS may be empty, but a first child that is present must be a LIST.
                if (child != null && child.Type != LIST)
                {
                    return this;
                }

                if (child != null)
                {
                    var position = 0;
                    AST lastChild = null;
                    for (var actualChild = child.getFirstChild(); actualChild != null; actualChild = actualChild.getNextSibling())
                    {
                        // Positions follow a repeating pattern. Every even position must be
                        // PROPERTY, positions 1, 5, 9 and so on must be STRING_LITERAL, and
                        // positions 3, 7, 11 and so on must be CHECK_EXPRESSION. For example,
                        // PROPERTY, STRING_LITERAL, PROPERTY, CHECK_EXPRESSION, PROPERTY passes.
                        if ((position % 2 == 0 && actualChild.Type != PROPERTY) ||
                            (position % 4 == 1 && actualChild.Type != STRING_LITERAL) ||
                            (position % 4 == 3 && actualChild.Type != CHECK_EXPRESSION))
                        {
                            return this;
                        }

                        lastChild = actualChild;
                        position++;
                    }

                    // The list must end on a PROPERTY, so a four-entry list ending in
                    // CHECK_EXPRESSION is rejected. An empty LIST leaves lastChild null and
                    // passes.
                    if (lastChild != null && lastChild.Type != PROPERTY)
                    {
                        return this;
                    }
                
                    // A NULL_CLAUSE may follow the LIST. It must hold ABSENT or NULL, then
                    // ON_NULL_CLAUSE, then NULL, in that order.
                    var propertyNullClause = child.getNextSibling();
                    if (propertyNullClause != null && propertyNullClause.Type != NULL_CLAUSE)
                    {
                        return this;
                    }

                    if (propertyNullClause != null)
                    {
                        var nullClauseFirstChild = propertyNullClause.getFirstChild();
                        if (nullClauseFirstChild.Type != ABSENT && nullClauseFirstChild.Type != NULL)
                        {
                            return this;
                        }

                        nullClauseFirstChild = nullClauseFirstChild.getNextSibling();
                        if (nullClauseFirstChild.Type != ON_NULL_CLAUSE)
                        {
                            return this;
                        }

                        nullClauseFirstChild = nullClauseFirstChild.getNextSibling();
                        if (nullClauseFirstChild.Type != NULL)
                        {
                            return this;
                        }
                    }
                }
            }
            return result;
        }

        protected override Node[] CacheAppliesTo()
        {
            // Reaches the LIST's first entry. The result is null when OVERARGS is empty or the
            // LIST has no entries.
            var child = getFirstChild().getNextSibling().getFirstChild()?.getFirstChild();
            if (child == null)
            {
                return null;
            }
            var list = new List<Node>();
            while (child != null)
            {
                // Only PROPERTY entries add an operand, each by its first child, so the entries
                // between them are not operands.
                if (child.Type == PROPERTY)
                {
                    list.Add((Node)child.getFirstChild());
                }

                child = child.getNextSibling();
            }
            return list.ToArray();
        }
    }
}
