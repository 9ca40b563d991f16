/*
 * Alias for a table source that lists column aliases after the aliased table and the alias name.
 * When its properties are set, it passes a table alias property up to the nearest enclosing
 * ITableAliasTarget.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Tables
{
    [Serializable]
    public class RealTableAlias : TableAlias
	{
        public override ICollection<string> GetColumnAliases()
        {
            // The first child is the aliased table and the second the alias itself; the children
            // after them are the column aliases.
            return GetChildren().Skip(2).Select(x => Name.RemoveQuotesFromIdentifier(x.getText())).ToList();
        }

        /// <summary>
        /// Climbs parent by parent to the nearest ancestor implementing ITableAliasTarget, stopping
        /// with null past the root. The property value is AliasedTo when set, else a variable's
        /// text, else the Object part of a Name or of a function's name. When none of these
        /// applies, only the base properties are set.
        /// </summary>
        protected override void SetProperties(bool caseSensitive)
        {
            ITableAliasTarget target = null;
            Element currentNode = this;
            do
            {
                currentNode = currentNode.Parent;
                target = currentNode as ITableAliasTarget;
            } while (target == null && currentNode != null);
            string stringValue = AliasedTo;
            Name name = AliasedElement as Name;
            Function function = AliasedElement as Function;
            if (stringValue == null && AliasedElement != null && AliasedElement.Type == StructureParserTokenTypes.Variable)
                stringValue = AliasedElement.getText();
            if (stringValue == null && function != null)
                name = function.FunctionName;
            if (stringValue == null && name == null)
            {
                base.SetProperties(caseSensitive);
                return;
            }
            TableAliasProperty property = new TableAliasProperty(stringValue ?? name.Object, caseSensitive);
            // Without a target, the property is built but not applied. In both cases the base call
            // follows exactly once.
            if (target != null)
            {
                target.ApplyAlias(property, this);
            }
            base.SetProperties(caseSensitive);
        }
	}
}
