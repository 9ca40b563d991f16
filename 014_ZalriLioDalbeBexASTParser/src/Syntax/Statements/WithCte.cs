/*
 * Represents one named common table expression: its first child holds the name and optional column
 * aliases, and its second child wraps the select statement. SetProperties publishes the name as a
 * TableAliasProperty both to the enclosing statement's CTE expression and to this node's children
 * and siblings. CacheChildren collects the column alias texts into a custom cache, which
 * ColumnAliases reads lazily.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ZalriLio.DalbeBex.ASTParser.Syntax.Statements;
using ZalriLio.DalbeBex.ASTParser.Properties;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    [Serializable]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class WithCte : Element
    {
        protected override void SetProperties(bool caseSensitive)
        {
            // Tell the with statement that it is with us
            ((WithCteStatement)(Parent.Parent)).CteExpression.ApplyProperty(new TableAliasProperty(TableAlias, caseSensitive), PropertyAxis.Children, PropertyConflict.Clash, this);
            // ChildrenAndSiblings spreads the alias to this node's siblings as well as its
            // children; the cast above requires Parent.Parent to be a WithCteStatement.
            ApplyProperty(new TableAliasProperty(TableAlias, caseSensitive), PropertyAxis.ChildrenAndSiblings, PropertyConflict.Clash, this);

            base.SetProperties(caseSensitive);
        }

        protected override ElementCache CreateCache()
        {
            return new WithCteCache(this);
        }

        public override void CacheChildren()
        {
            // Returns early when a cache already exists, so the alias list is built only once.
            if (Cache != null)
                return;

            base.CacheChildren();
            var cache = (WithCteCache)Cache;

            // Get a list of all the column aliases if there are any
            var columnAliasesElement = getFirstChild().getFirstChild().getNextSibling();
            // The aliases are every node after the name inside the first child; with none,
            // ColumnAliases stays null instead of an empty list.
            if (columnAliasesElement != null)
            {
                ICollection<string> columnAliases = new List<string>();
                for (var child = columnAliasesElement; child != null; child = child.getNextSibling())
                    columnAliases.Add(child.getText());

                cache.ColumnAliases = columnAliases;
            }
        }

        private class WithCteCache : ElementCache
        {
            public ICollection<string> ColumnAliases;

            public WithCteCache(Element owner)
                : base(owner) { }
        }

        public string TableAlias
        {
            get { return Name.RemoveQuotesFromIdentifier(getFirstChild().getFirstChild().getText()); }
        }

        public ICollection<string> ColumnAliases
        {
            get
            {
                // Builds the cache on first access.
                if (Cache == null)
                    CacheChildren();
                return ((WithCteCache) Cache).ColumnAliases;
            }
        }

        public Element SelectStatement
        {
            get { return getFirstChild().getNextSibling().getFirstChild(); }
        }

        public Select SelectExpression
        {
            get { return (Select)SelectStatement.getFirstChild(); }
        }
    }
}
