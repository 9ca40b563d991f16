/*
 * Represents one permission entry: the token texts of its first child form the permission name,
 * and an optional second child holds columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public sealed class PermissionGroup : Element
    {
        public override antlr.collections.AST CheckStructure()
        {
            // The structure fails only when the joined name is empty; the base check is not called
            // here.
            if (String.IsNullOrEmpty(Permission))
                return this;
            return null;
        }

        public ICollection<Element> Columns
        {
            get
            {
                // Null when there is no second child, that is, when no columns are listed.
                return ((Element)getFirstChild().getNextSibling())?.GetChildren();
            }
        }

        public string Permission
        {
            get
            {
                // Joins token texts with single spaces; for example, children VIEW and DEFINITION
                // give "VIEW DEFINITION".
                return string.Join(" ", getFirstChild().GetChildren().Select(x => x.getText()).ToArray());
            }
        }
    }
}
