/*
 * Reads and adjusts an update node. Its children are the top part, a wrapper holding the target,
 * the set list, output, the from part, and a wrapper holding the where condition followed by
 * options. SetProperties wraps the target in a new alias node when it cannot already serve as an
 * alias, so later readers such as TableName may find either a Name or a TableAlias there.
 * ApplyAlias pushes an alias property onto the set list and target with Clash, and onto the where
 * condition with Replace.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public class Update : Element, ITableAliasTarget, IFrom, IWhere, IOutput, ITop
    {
        #region ITableAliasTarget Members

        public void ApplyAlias(TableAliasProperty prop, TableAlias alias)
        {
            if (alias.Parent.Type == ASTParserConstants.TableNameWithHints)
            {
                // The set list and target receive the alias with Clash; the where condition
                // receives it with Replace, so any value already there is overwritten.
                SetList?.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Clash, alias);

                UpdateWhat?.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Clash, alias);

                WherePart?.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Replace, alias);
            }
            else
            {
                SetList?.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Clash, alias);

                UpdateWhat?.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Clash, alias);

                WherePart?.ApplyProperty(prop, PropertyAxis.Children, PropertyConflict.Replace, alias);
            }
        }

        #endregion

        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST failingElement = base.CheckStructure();
            if (failingElement == null)
                return null;

            // Casting accessors such as TopPart and FromPart throw InvalidCastException on a node
            // of another type, which is reported as a failure of this node.
            try
            {
                if (UpdateWhat == null || UpdateWhat.Parent.Type != ASTParserConstants.TableNameWithHints)
                    return this;
                if (TopPart == null || TopPart.Type != ASTParserConstants.TopPart)
                    return this;
                if (SetList == null || SetList.Type != ASTParserConstants.UpdateList)
                    return this;
                if (Output == null || Output.Type != ASTParserConstants.OutputPart)
                    return this;
                if (FromPart == null || FromPart.Type != ASTParserConstants.From)
                    return this;
                if (OptionPart == null || OptionPart.Type != ASTParserConstants.Options)
                    return this;
            }
            catch (InvalidCastException)
            {
                return this;
            }
            return failingElement;
        }

        protected override void SetProperties(bool caseSensitive)
        {
            // Base properties are set first, so the target's TableAliasProperty value can be
            // looked up below.
            base.SetProperties(caseSensitive);

            var NeedsAlias = false;

            var updateWhat = UpdateWhat;
            if (updateWhat is Name)
            {
                Element value = null;
                if
                // If there are any dots, then this can't be an alias
                (((Name) updateWhat).Count > 1)
                    NeedsAlias = true;
                else if (((Name) updateWhat).Count == 1)
                    value =
                        (Element)
                            ((Name) updateWhat).ValueForProperty(new TableAliasProperty(((Name) updateWhat).Object,
                                caseSensitive));
                // A single-part name that resolves to no alias value, or a name with no parts,
                // also gets a wrapper. For example, a target dbo.T has Count 2 and is wrapped
                // without any lookup.
                if (value == null)
                    NeedsAlias = true;
            }
            else if (updateWhat.Type == ASTParserConstants.DerivedTable)
                NeedsAlias = true;

            if (NeedsAlias)
            {
                // The wrapper replaces the target in its parent's child chain: the target is
                // detached and becomes the alias's only child, and the alias takes over its next
                // sibling and its position.
                TableAlias tableAlias = new RealTableAlias();
                var updateStatement = updateWhat.Parent;
                var nextSibling = updateWhat.getNextSibling();
                Element prevSibling = null;
                // The previous sibling is found by scanning the parent's children, because nodes
                // only link forward.
                if (updateStatement.getFirstChild() != updateWhat)
                {
                    foreach (Element element in updateStatement.GetChildren())
                    {
                        if (element.getNextSibling() == updateWhat)
                            prevSibling = element;
                    }
                }
                tableAlias.Type = ASTParserConstants.Alias;
                tableAlias.TreeStart = updateWhat.TreeStart;
                tableAlias.TreeEnd = updateWhat.TreeEnd;
                // Clearing the target's next sibling keeps the rest of the chain from hanging
                // under the alias.
                updateWhat.setNextSibling(null);
                tableAlias.setFirstChild(updateWhat);
                tableAlias.setNextSibling(nextSibling);
                if (prevSibling != null)
                    prevSibling.setNextSibling(tableAlias);
                else
                    updateStatement.setFirstChild(tableAlias);

                // The new alias gets its own default properties, since base.SetProperties ran
                // before it existed.
                tableAlias.SetDefaultProperties(caseSensitive);
            }
        }

        public Element UpdateWhat
        {
            // The second child's first child; after SetProperties it may be the TableAlias wrapper
            // instead of the original target.
            get { return getFirstChild().getNextSibling().getFirstChild(); }
        }

        public TopPart TopPart
        {
            get { return (TopPart)(getFirstChild()); }
        }

        public Element SetList
        {
            get { return getFirstChild().getNextSibling().getNextSibling(); }
        }

        public Element Output
        {
            get { return getFirstChild().getNextSibling().getNextSibling().getNextSibling(); }
        }

        public FromPart FromPart
        {
            get { return (FromPart)(getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling()); }
        }

        public SearchCondition WherePart
        {
            // Uses as, so a sixth child whose first node is not a SearchCondition gives null.
            get { return getFirstChild().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getNextSibling().getFirstChild() as SearchCondition; }
        }

        /// <summary>
        /// Returns null when there is no WHERE condition, because WherePart is then null.
        /// </summary>
        public Element OptionPart
        {
            get { return WherePart?.getNextSibling(); }
        }

        ///<summary>
        /// Returns the update statement table name 
        /// e.g. UPDATE tableName SET column1 = 0 FROM tableName WHERE blah = 1
        /// Will return tableName
        /// </summary>
        public string TableName
        {
            get
            {
                // Unwraps an alias to the Name inside it, then casts the target to Name.
                return UpdateWhat != null ? ((Name)(UpdateWhat is TableAlias ? UpdateWhat.getFirstChild() : UpdateWhat)).ToTableQuotedString() : null;
            }
        }
    }
}
