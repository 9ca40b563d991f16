/*
 * Tags an element with a column alias. Equality ignores case when either side is not
 * case-sensitive and both aliases are strings; otherwise it falls back to Alias.Equals, and
 * Ordering takes no part. The hash always ignores case for string aliases, so aliases that compare
 * equal also hash alike.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Properties
{
    public sealed class ColumnAliasProperty : Property
    {
        public ColumnAliasProperty(string alias, bool caseSensitive, int ordering)
        {
            Alias = alias;
            CaseSensitive = caseSensitive;
            Ordering = ordering;
        }

        public ColumnAliasProperty(string alias, bool caseSensitive)
        {
            Alias = alias;
            CaseSensitive = caseSensitive;
        }

        /// <summary>
        /// All column aliases share one group, identified by this type.
        /// </summary>
        public override object GroupIdentifier
        {
            get { return typeof(ColumnAliasProperty); }
        }

        public object Alias { get; }

        public bool CaseSensitive { get; }

        /// <summary>
        /// Stays -1 when the two-argument constructor is used.
        /// </summary>
        public int Ordering { get; } = -1;

        public override int GetHashCode()
        {
            var s = Alias as string;
            return s != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(s) : Alias.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var caprop = obj as ColumnAliasProperty;
            if (caprop == null)
                return false;
            var thatAlias = caprop.Alias;
            if (!CaseSensitive || !caprop.CaseSensitive)
            {
                var thisString = Alias as string;
                var thatString = thatAlias as string;
                if (thisString != null && thatString != null)
                    return thisString.Equals(thatString, StringComparison.OrdinalIgnoreCase);
            }
            return Alias.Equals(thatAlias);
        }
    }
}
