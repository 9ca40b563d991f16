using System.Linq;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Serializable]
    public class Expression : Element
    {
        /// <summary>
        /// Null when the node has no first child or the first child is not an Expressions.Node;
        /// callers must check.
        /// </summary>
        public Expressions.Node Root
        {
            get { return getFirstChild() as Expressions.Node; }
        }

        public static bool IsExpressionNode(int tokenType)
        {
            switch (tokenType)
            {
                case 88:
                case 101:
                case 129:
                case 130:
                case 131:
                case 132:
                case 133:
                case 135:
                case 136:
                case 137:
                case 138:
                case 139:
                case 140:
                case 141:
                case 142:
                case 143:
                case 144:
                case 145:
                case 146:
                case 147:
                case 148:
                case 149:
                case 157:
                case 158:
                case 159:
                case 169:
                case 747:
                case 754:
                case 770:
                case 781:
                case 788:
                case 798:
                case 836:
                case 1026:
                case 1028:
                case 1092:
                case 1132:
                case 1248:
                case 1269:
                case 1270:
                case 1271:
                case 1272:
                case 1273:
                case 1274:
                case 1291:
                case 1292:
                case 1320:
                case 1397:
                case 1398:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsSearchNode(int tokenType)
        {
            switch (tokenType)
            {
                case 103:
                case 104:
                case 105:
                case 106:
                case 107:
                case 108:
                case 109:
                case 110:
                case 111:
                case 112:
                case 113:
                case 114:
                case 115:
                case 116:
                case 117:
                case 133:
                case 778:
                case 787:
                case 792:
                case 909:
                case 1047:
                case 1183:
                case 1257:
                case 1258:
                case 1260:
                case 1261:
                case 1262:
                case 1266:
                case 1267:
                case 1268:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns null when the node is well formed, otherwise the offending node; a failure from
        /// the base check is returned first so the deepest reported fault wins.
        /// </summary>
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();

            if (result != null)
                return result;

            // Reads child.Type without a null check, so this relies on the base check rejecting a
            // childless node.
            var child = getFirstChild();

            // Token type 100 takes its child from the search-node set, every other type from the
            // expression set; 133 is in both sets.
            if (Type == 100)
            {
                if (!IsSearchNode(child.Type))
                    return this;
            }
            else if (!IsExpressionNode(child.Type))
                return this;

            // Type 117 passes IsSearchNode but need not be an Expressions.Node; every other
            // accepted child must be one, which keeps Root non-null for valid nodes.
            if (child.Type != 117 && !(child is Expressions.Node))
                return this;

            return null;
        }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Serializable]
    public class ExpressionList : Element
    {
        /// <summary>
        /// An empty list is rejected only when the base check passed; a base failure is returned
        /// unchanged.
        /// </summary>
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            var child  = getFirstChild();

            if (result == null && child == null)
                return this;

            // Every child, not just the first, must have token type 99.
            while (child != null)
            {
                if (child.Type != 99)
                    return result ?? this;

                child = child.getNextSibling();
            }

            return result;
        }

    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance")]
    [System.Serializable]
    public class FromPart : Element
    {
        public override AST CheckStructure()
        {
            // Unlike the other checks, children are scanned even when the base check already
            // failed, but the base result is still what is returned if all children are
            // TableSource.
            var result = base.CheckStructure();

            // The FROM part of a query should consist only of TableSource
            foreach (Element child in GetChildren())
            {
                // An empty FROM part passes this loop.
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
        public override AST CheckStructure()
        {
            var result = base.CheckStructure();
            var child  = getFirstChild();

            // An empty GROUP part is accepted. Otherwise the children must run 86, 6, 87 and the
            // first child's own first child must be 99; each step dereferences without null
            // checks, so a shorter child chain throws instead of returning this.
            if (result == null && child != null)
            {
                if (child.Type != 86)
                    return this;

                if (child.getFirstChild().Type != 99)
                    return this;

                if (child.getNextSibling().Type != 6)
                    return this;

                if (child.getNextSibling().getNextSibling().Type != 87)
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
        private System.Collections.Generic.List<Element> m_Assignments;
        private System.Collections.Generic.List<Alias>  m_Aliases;
        private System.Collections.Generic.List<AliasExpression> m_Expressions;

        private bool m_Cached;
        private bool m_HasAssignments;
        private bool m_HasExpressions;

        public override AST CheckStructure()
        {
            var result = base.CheckStructure();

            if (result == null)
            {
                // Children are checked only when the base check passed; an empty list passes.
                foreach (Element child in GetChildren())
                {
                    // 20 or 21: Assignment syntax
                    // 22: Alias syntax
                    if (child.Type != 22 &&
                        child.Type != 20 &&
                        child.Type != 21)
                        return this;
                }
            }

            return result;
        }

        /// <summary>
        /// Computes both flags in one pass and memoises them; nothing resets m_Cached, so the flags
        /// reflect the children seen on first access.
        /// </summary>
        private void CacheElements()
        {
            if (m_Cached)
                return;

            // Both flags are cleared first so a list with no matching children reports false for
            // each.
            m_HasAssignments = m_HasExpressions = false;

            for (var node = getFirstChild(); node != null; node = node.getNextSibling())
            {
                if (node.Type == 20 ||
                    node.Type == 21)
                    m_HasAssignments = true;

                if (node.Type == 22)
                    m_HasExpressions = true;
            }

            m_Cached = true;
        }

        /// <summary>
        /// Built lazily once from the children of type 20 or 21 and never refreshed; later changes
        /// to the children are not reflected.
        /// </summary>
        public System.Collections.Generic.ICollection<Element> Assignments
        {
            get
            {
                if (m_Assignments == null)
                {
                    m_Assignments = GetChildren().Where(IsAssignment).ToList();
                }

                return m_Assignments;
            }
        }

        static bool IsAssignment(Element element)
        {
            return (element.Type == 20 || element.Type == 21);
        }

        public System.Collections.Generic.ICollection<AliasExpression> Expressions
        {
            get
            {
                if (m_Expressions != null)
                    return m_Expressions;

                // The cast throws if a type-22 child is not an AliasExpression; like Aliases, this
                // selects the same type-22 children, viewed as a different type.
                m_Expressions = GetChildren().Where(e => e.Type == 22).Cast<AliasExpression>().ToList();
                return m_Expressions;
            }
        }

        public System.Collections.Generic.ICollection<Alias> Aliases
        {
            get
            {
                if (m_Aliases == null)
                {
                    // Selects the same type-22 children as Expressions, so each must also be an
                    // Alias or the cast throws.
                    m_Aliases = GetChildren().Where(t => t.Type == 22).Cast<Alias>().ToList();
                }

                return m_Aliases;
            }
        }

        /// <summary>
        /// Equivalent to Assignments being non-empty, but goes through the flag cache instead of
        /// building the list.
        /// </summary>
        public bool HasAssignments
        {
            get
            {
                CacheElements();
                return m_HasAssignments;
            }
        }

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
