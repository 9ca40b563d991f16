/*
 * Checks the shape of parsed query syntax trees for expression, expression-list, FROM, GROUP BY
 * and select-list nodes. Each CheckStructure override runs the base check first, then inspects the
 * node's children by token type. It returns null when the shape is acceptable; otherwise it
 * returns either this node or the base result to point at the failure. Expression picks one of two
 * allowed sets of root token types, depending on whether the node is a search condition. ListPart
 * also builds lazy views of its children, split into assignments and alias expressions, and keeps
 * them once built.
 */
using System.Linq;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Serializable]
    public class Expression : Element
    {
        /// <summary>
        /// The root of an expression is its first child, typed as an Expressions.Node; it is null
        /// when there is no child or the child is some other AST class.
        /// </summary>
        public Expressions.Node Root
        {
            get { return getFirstChild() as Expressions.Node; }
        }

        /// <summary>
        /// Lists the token types allowed as the root of a value expression: literals, columns,
        /// variables, operators and function forms. Function also appears in IsSearchNode, so a
        /// function call is accepted in both kinds of context.
        /// </summary>
        public static bool IsExpressionNode(int tokenType)
        {
            switch (tokenType)
            {
                case StructureParserTokenTypes.GrandTotal:
                case StructureParserTokenTypes.Subquery:
                case StructureParserTokenTypes.UnaryPlus:
                case StructureParserTokenTypes.UnaryMinus:
                case StructureParserTokenTypes.IdentityFunction:
                case StructureParserTokenTypes.AtTimeZone:
                case StructureParserTokenTypes.Function:
                case StructureParserTokenTypes.CastFunction:
                case StructureParserTokenTypes.ConvertFunction:
                case StructureParserTokenTypes.NextValueForFunction:
                case StructureParserTokenTypes.ParseFunction:
                case StructureParserTokenTypes.IifFunction:
                case StructureParserTokenTypes.PercentileFunction:
                case StructureParserTokenTypes.ApproxPercentileFunction:
                case StructureParserTokenTypes.StringAggFunction:
                case StructureParserTokenTypes.TrimFunctionSimple:
                case StructureParserTokenTypes.TrimFunctionExtended:
                case StructureParserTokenTypes.TrimFunctionWithDirection:
                case StructureParserTokenTypes.FirstOrLastValueFunction:
                case StructureParserTokenTypes.LagOrLeadFunction:
                case StructureParserTokenTypes.CaseFunctionSimple:
                case StructureParserTokenTypes.CaseFunctionSearched:
                case StructureParserTokenTypes.Modulo:
                case StructureParserTokenTypes.Column:
                case StructureParserTokenTypes.Constant:
                case StructureParserTokenTypes.ColumnName:
                case StructureParserTokenTypes.JsonObjectFunction:
                case StructureParserTokenTypes.Integer:
                case StructureParserTokenTypes.Variable:
                case StructureParserTokenTypes.NULL:
                case StructureParserTokenTypes.ODBCFunction:
                case StructureParserTokenTypes.COLLATE:
                case StructureParserTokenTypes.HexLiteral:
                case StructureParserTokenTypes.Real:
                case StructureParserTokenTypes.DOT:
                case StructureParserTokenTypes.MINUS:
                case StructureParserTokenTypes.COLCOL:
                case StructureParserTokenTypes.STAR:
                case StructureParserTokenTypes.PLUS:
                case StructureParserTokenTypes.DIVIDE:
                case StructureParserTokenTypes.AMPERSAND:
                case StructureParserTokenTypes.VERTICALLINE:
                case StructureParserTokenTypes.CIRCUMFLEX:
                case StructureParserTokenTypes.TILDE:
                case StructureParserTokenTypes.STRING_AGG:
                case StructureParserTokenTypes.OVER:
                case StructureParserTokenTypes.Money:
                case StructureParserTokenTypes.ASCIIStringLiteral:
                case StructureParserTokenTypes.UnicodeStringLiteral:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Lists the token types allowed as the root of a search condition: comparisons,
        /// IS/LIKE/BETWEEN/IN tests, quantified sets, full-text predicates, boolean connectives and
        /// the LOJ/ROJ tokens.
        /// </summary>
        public static bool IsSearchNode(int tokenType)
        {
            switch (tokenType)
            {
                case StructureParserTokenTypes.IsNull:
                case StructureParserTokenTypes.IsNotNull:
                case StructureParserTokenTypes.IsDistinctFrom:
                case StructureParserTokenTypes.IsNotDistinctFrom:
                case StructureParserTokenTypes.NotLike:
                case StructureParserTokenTypes.NotBetween:
                case StructureParserTokenTypes.NotIn:
                case StructureParserTokenTypes.SomeSet:
                case StructureParserTokenTypes.AllSet:
                case StructureParserTokenTypes.AnySet:
                case StructureParserTokenTypes.LessThanOrEqual:
                case StructureParserTokenTypes.GreaterThanOrEqual:
                case StructureParserTokenTypes.NotEquals:
                case StructureParserTokenTypes.EqualsPercentPercent:
                case StructureParserTokenTypes.Match:
                case StructureParserTokenTypes.Function:
                case StructureParserTokenTypes.EQUALS:
                case StructureParserTokenTypes.NOT:
                case StructureParserTokenTypes.OR:
                case StructureParserTokenTypes.AND:
                case StructureParserTokenTypes.IN:
                case StructureParserTokenTypes.EXISTS:
                case StructureParserTokenTypes.LIKE:
                case StructureParserTokenTypes.BETWEEN:
                case StructureParserTokenTypes.CONTAINS:
                case StructureParserTokenTypes.FREETEXT:
                case StructureParserTokenTypes.LESSTHAN:
                case StructureParserTokenTypes.GREATERTHAN:
                case StructureParserTokenTypes.LOJ:
                case StructureParserTokenTypes.ROJ:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null when valid, or the node that breaks the structure; a failure reported by
        /// the base check is passed on unchanged.
        /// </summary>
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();

            if (result != null)
                return result;

            var child = getFirstChild();

            // The node's own token type picks the rule set. For example, a SearchCondition whose
            // first child is PLUS fails here, while an ordinary expression with the same child
            // passes this step.
            if (Type == StructureParserTokenTypes.SearchCondition)
            {
                if (!IsSearchNode(child.Type))
                    return this;
            }
            else if (!IsExpressionNode(child.Type))
                return this;

            // Beyond the token type, the child must also be an Expressions.Node instance. Match is
            // the one exception, so a Match root can be any AST class.
            if (child.Type != StructureParserTokenTypes.Match && !(child is Expressions.Node))
                return this;

            return null;
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Serializable]
    public class ExpressionList : Element
    {
        /// <summary>
        /// Requires at least one child when the base check passes, and requires every child to be
        /// an Expression node.
        /// </summary>
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            var child  = getFirstChild();

            // An empty list is treated as malformed, unless the base check already reported a
            // failure, in which case that result is kept.
            if (result == null && child == null)
                return this;

            while (child != null)
            {
                // On the first non-Expression child, a base failure takes priority over this node.
                // If base passed, the list itself is returned as the faulty node.
                if (child.Type != StructureParserTokenTypes.Expression)
                    return result ?? this;

                child = child.getNextSibling();
            }

            // Reached only when all children are Expression nodes, so this is null unless the base
            // check failed.
            return result;
        }

    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    [System.Serializable]
    public class FromPart : Element
    {
        /// <summary>
        /// An empty FROM part passes this loop, leaving the base result. If any child is not a
        /// TableSource, this node is returned even when the base check failed with another node.
        /// </summary>
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();

            // The FROM part of a query should consist only of TableSource
            foreach (Element child in GetChildren())
            {
                if (!(child is Tables.TableSource))
                    return this;
            }

            return result;
        }

    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    [System.Serializable]
    public class GroupPart : Element
    {
        /// <summary>
        /// The child checks run only when the base check passed and a first child exists, so an
        /// empty group part is accepted. The expected order of siblings is GroupBy, then Options,
        /// then GroupByWith, and the GroupBy node's own first child must be an Expression.
        /// </summary>
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            var child  = getFirstChild();

            if (result == null && child != null)
            {
                if (child.Type != StructureParserTokenTypes.GroupBy)
                    return this;

                if (child.getFirstChild().Type != StructureParserTokenTypes.Expression)
                    return this;

                if (child.getNextSibling().Type != StructureParserTokenTypes.Options)
                    return this;

                if (child.getNextSibling().getNextSibling().Type != StructureParserTokenTypes.GroupByWith)
                    return this;
            }

            return result;
        }

    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    [System.Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public class ListPart : Element
    {
        /// <summary>
        /// Lazily built lists behind the Assignments, Aliases and Expressions properties. Each is
        /// filled on first read from the children present at that moment and never rebuilt.
        /// </summary>
        private System.Collections.Generic.List<Element> m_Assignments;
        private System.Collections.Generic.List<Alias>  m_Aliases;
        private System.Collections.Generic.List<AliasExpression> m_Expressions;

        /// <summary>
        /// m_Cached guards CacheElements so that the child scan for the two Has flags runs at most
        /// once per instance.
        /// </summary>
        private bool m_Cached;
        private bool m_HasAssignments;
        private bool m_HasExpressions;

        /// <summary>
        /// Accepts a select list whose children are alias expressions, plain assignments or
        /// compound assignments, in any mix and order; an empty list passes when the base check
        /// passes.
        /// </summary>
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();

            if (result == null)
            {
                foreach (Element child in GetChildren())
                {
                    // 20 or 21: Assignment syntax
                    // 22: Alias syntax
                    if (child.Type != StructureParserTokenTypes.AliasExpression &&
                        child.Type != StructureParserTokenTypes.Assignment &&
                        child.Type != StructureParserTokenTypes.CompoundAssignment)
                        return this;
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the sibling chain once and sets each flag if any child of the matching kind
        /// exists.
        /// </summary>
        private void CacheElements()
        {
            if (m_Cached)
                return;

            // Both flags are cleared before the scan, so a list with no children ends with both
            // false.
            m_HasAssignments = m_HasExpressions = false;

            for (var node = getFirstChild(); node != null; node = node.getNextSibling())
            {
                if (node.Type == StructureParserTokenTypes.Assignment ||
                    node.Type == StructureParserTokenTypes.CompoundAssignment)
                    m_HasAssignments = true;

                if (node.Type == StructureParserTokenTypes.AliasExpression)
                    m_HasExpressions = true;
            }

            // Set only after the scan completes, so later calls return the stored flags without
            // walking the children again.
            m_Cached = true;
        }

        public System.Collections.Generic.ICollection<Element> Assignments
        {
            get
            {
                if (m_Assignments == null)
                {
                    // Keeps the children's original order and includes both Assignment and
                    // CompoundAssignment nodes, using the same test as HasAssignments.
                    m_Assignments = GetChildren().Where(IsAssignment).ToList();
                }

                return m_Assignments;
            }
        }

        /// <summary>
        /// Shared predicate for Assignments, matching the two token types that CheckStructure
        /// accepts as assignment syntax.
        /// </summary>
        static bool IsAssignment(Element element)
        {
            return (element.Type == StructureParserTokenTypes.Assignment || element.Type == StructureParserTokenTypes.CompoundAssignment);
        }

        public System.Collections.Generic.ICollection<AliasExpression> Expressions
        {
            get
            {
                if (m_Expressions != null)
                    return m_Expressions;

                // Filters on the AliasExpression token type and then casts each match to
                // AliasExpression. The cast throws if a matching child is not an instance of that
                // class.
                m_Expressions = GetChildren().Where(e => e.Type == StructureParserTokenTypes.AliasExpression).Cast<AliasExpression>().ToList();
                return m_Expressions;
            }
        }

        /// <summary>
        /// Selects the same AliasExpression-typed children as Expressions, but exposes them as
        /// Alias and stores them in a separate list.
        /// </summary>
        public System.Collections.Generic.ICollection<Alias> Aliases
        {
            get
            {
                if (m_Aliases == null)
                {
                    // Cast throws an InvalidCastException for any matching child that is not an
                    // Alias instance.
                    m_Aliases = GetChildren().Where(t => t.Type == StructureParserTokenTypes.AliasExpression).Cast<Alias>().ToList();
                }

                return m_Aliases;
            }
        }

        /// <summary>
        /// Goes through the one-time scan rather than building the Assignments list, so calling it
        /// does not fill m_Assignments.
        /// </summary>
        public bool HasAssignments
        {
            get
            {
                CacheElements();
                return m_HasAssignments;
            }
        }

        /// <summary>
        /// True if at least one AliasExpression child was found during the one-time scan; it reads
        /// the same cached pass as HasAssignments.
        /// </summary>
        public bool HasExpressions
        {
            get
            {
                CacheElements();
                return m_HasExpressions;
            }
        }
    }
}
