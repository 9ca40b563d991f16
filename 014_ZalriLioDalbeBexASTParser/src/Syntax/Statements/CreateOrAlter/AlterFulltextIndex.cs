/*
 * Reads the parts of a parsed ALTER FULLTEXT INDEX node by position: the first child wraps the
 * table Name, the second child's token type selects the alteration, and the third child is an
 * Options node. CheckStructure requires exactly four children with these types before the
 * accessors are used, because the accessors walk siblings and cast without null checks. Columns,
 * AlteredColumn and SearchPropertyList each call AlterationType first and throw
 * InvalidOperationException when it is not their kind. They then read the content of the second
 * child.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterFulltextIndex : Element
    {
        /// <summary>
        /// Returns null when the node is well formed and this when it is not. A failure reported by
        /// the base check is passed through unchanged.
        /// </summary>
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            if (result == null)
            {
                // Child order is fixed: table wrapper, alteration node, options node, then one
                // trailing node.
                antlr.collections.AST onTable = getFirstChild();
                if (onTable == null)
                    return this;

                antlr.collections.AST withNoPopulation = onTable.getNextSibling();
                if (withNoPopulation == null)
                    return this;

                antlr.collections.AST alter = withNoPopulation.getNextSibling();
                if (alter == null)
                    return this;

                antlr.collections.AST changeTracking = alter.getNextSibling();
                if (changeTracking == null)
                    return this;

                // A fifth child fails the check, so there are exactly four children.
                if (changeTracking.getNextSibling() != null)
                    return this;

                if (onTable.Type != StructureParserTokenTypes.FulltextIndexTable)
                    return this;

                // TableName casts this grandchild directly, so it must be a Name.
                if (!(onTable.getFirstChild() is Name))
                    return this;

                // The second child's token type must map to a known alteration, otherwise the node
                // fails.
                if (this.AlterationType == FulltextIndexAlterationType.Unknown)
                    return this;

                // The third child must be an Options node, because WithNoPopulation scans its
                // children.
                if (alter.Type != StructureParserTokenTypes.Options)
                    return this;
            }

            return result;
        }

        /// <summary>
        /// The direct cast throws InvalidCastException if the grandchild is some other element.
        /// </summary>
        public Name TableName { get { return (Name)getFirstChild().getFirstChild(); } }
        public FulltextIndexAlterationType AlterationType 
        { 
            get
            {
                // The alteration is chosen by the second child's token type alone. For example, a
                // DROP token gives DropColumns and a START token gives StartPopulation.
                antlr.collections.AST alter = getFirstChild().getNextSibling();
                switch (((antlr.collections.AST)alter).Type)
                {
                    case StructureParserTokenTypes.ENABLE:
                        return FulltextIndexAlterationType.Enable;
                    case StructureParserTokenTypes.DISABLE:
                        return FulltextIndexAlterationType.Disable;
                    case StructureParserTokenTypes.FulltextIndexSetChangeTracking:
                        return FulltextIndexAlterationType.SetChangeTracking;
                    case StructureParserTokenTypes.FulltextIndexColumns:
                        return FulltextIndexAlterationType.AddColumns;
                    case StructureParserTokenTypes.FulltextIndexSetStoplist:
                        return FulltextIndexAlterationType.SetStoplist;
                    case StructureParserTokenTypes.FulltextIndexSetSearchPropertyList:
                        return FulltextIndexAlterationType.SetSearchPropertyList;
                    case StructureParserTokenTypes.FulltextIndexAlterColumn:
                        return FulltextIndexAlterationType.AlterColumn;
                    case StructureParserTokenTypes.DROP:
                        return FulltextIndexAlterationType.DropColumns;
                    case StructureParserTokenTypes.START:
                        return FulltextIndexAlterationType.StartPopulation;
                    case StructureParserTokenTypes.STOP:
                        return FulltextIndexAlterationType.StopPopulation;
                    case StructureParserTokenTypes.PAUSE:
                        return FulltextIndexAlterationType.PausePopulation;
                    case StructureParserTokenTypes.RESUME:
                        return FulltextIndexAlterationType.ResumePopulation;
                    default:
                        return FulltextIndexAlterationType.Unknown;
                }
            }
        }

        public System.Collections.Generic.ICollection<Element> Columns
        { 
            get
            {
                // This guard runs AlterationType again, so every call re-reads the second child's
                // token type.
                if (this.AlterationType != FulltextIndexAlterationType.AddColumns)
                    throw new InvalidOperationException("Tried to call Columns on an ALTER FULLTEXT INDEX statement that does not perform an ADD operation");
                // For ADD, the column elements are the children of the alteration node itself.
                return getFirstChild().getNextSibling().GetChildren();
            }
        }

        public FulltextColumn AlteredColumn
        { 
            get
            {
                if (this.AlterationType != FulltextIndexAlterationType.AlterColumn)
                    throw new InvalidOperationException("Tried to call AlteredColumn on an ALTER FULLTEXT INDEX statement that does not perform an ALTER operation");
                // The as-cast returns null, rather than throwing, when the first grandchild is not
                // a FulltextColumn.
                return getFirstChild().getNextSibling().getFirstChild() as FulltextColumn;
            }
        }

        public string SearchPropertyList
        { 
            get
            {
                if (this.AlterationType != FulltextIndexAlterationType.SetSearchPropertyList)
                    throw new InvalidOperationException("Tried to call SearchPropertyList on an ALTER FULLTEXT INDEX statement that does not set a search property list");

                // The first child of the alteration node is either the list's identifier or an OFF
                // token.
                Element name = (Element)getFirstChild().getNextSibling().getFirstChild();
                // OFF yields null. Any other token yields its text with identifier quotes removed.
                if (name.Type != StructureParserTokenTypes.OFF)
                    return Name.RemoveQuotesFromIdentifier(name.getText());
                else
                    return null;
            }
        }

        public bool WithNoPopulation
        {
            get
            {
                // The scan is linear over the options node's children and returns true at the
                // first WithNoPopulation token. An empty options node gives false.
                IEnumerator<Element> childIterator = getFirstChild().getNextSibling().getNextSibling().GetChildren().GetEnumerator();
                while(childIterator.MoveNext())
                {
                    if(childIterator.Current.Type == StructureParserTokenTypes.WithNoPopulation)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
