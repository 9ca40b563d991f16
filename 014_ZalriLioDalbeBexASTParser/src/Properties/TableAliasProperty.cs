/*
 * Tags an element with a table alias. Two aliases compare exactly only when both are
 * case-sensitive and otherwise ignore case, so "T1" equals "t1" unless both sides are
 * case-sensitive. A null alias on either side never compares equal, and its hash is 0.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public sealed class TableAliasProperty : Property
    {
        public TableAliasProperty(string alias, bool caseSensitive)
        {
            Alias = alias;
            CaseSensitive = caseSensitive;
        }

        public override object GroupIdentifier
        {
            get { return typeof(TableAliasProperty); }
        }

        public string Alias { get; }

        public bool CaseSensitive { get; }

        public override int GetHashCode()
        {
            return (Alias == null) ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(Alias);
        }

        public override bool Equals(object obj)
        {
            var prop = obj as TableAliasProperty;
            if ((prop != null) && (prop.Alias != null))
            {
                if (CaseSensitive && prop.CaseSensitive)
                    return String.Equals(Alias, prop.Alias);
                if (Alias != null)
                    return Alias.Equals(prop.Alias, StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
    }
}
