/*
 * Orders completion candidates of one object type. Table aliases come before other tables, then
 * higher rank comes first, then name ignoring case, then objects in the dbo schema before others,
 * and the rest are ordered by owner name ignoring case.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class DbObjectComparer : Comparer<ICandidate>
    {
        private const string defaultSchema = "dbo";

        public static IComparer<ICandidate> Instance = new DbObjectComparer();

        private DbObjectComparer()
        {
        }

        /// <summary>
        /// Both candidates are expected to share an object type; the assertion checks this only in
        /// debug builds.
        /// </summary>
        public override int Compare(ICandidate x, ICandidate y)
        {
            System.Diagnostics.Debug.Assert(x.ObjectType == y.ObjectType, "Don't know how to compare cross-types here!");

            var comparer = StringComparer.OrdinalIgnoreCase;
            // special case
            if (x.ObjectType == SqlPromptObjectType.Table)
            {
                
                var xIsTableAlias = x is ITBVAliasCandidate;

                var yIsTableAlias = y is ITBVAliasCandidate;

                if (xIsTableAlias && !yIsTableAlias)
                {
                    
                    return -1;

                }
                if (!xIsTableAlias && yIsTableAlias)
                {
                    return 1;
                }
            }

            var xCandidateWithRank = x as ICandidateWithRank;
            var yCandidateWithRank = y as ICandidateWithRank;

            var xRank = xCandidateWithRank == null ? 0 : xCandidateWithRank.CandidateRank;
            var yRank = yCandidateWithRank == null ? 0 : yCandidateWithRank.CandidateRank;

            // Subtracting x's rank from y's puts higher ranks first: ranks 5 and 2 give -3, so x
            // sorts ahead. Candidates without a rank count as 0.
            if (xRank != yRank)
                return yRank - xRank;

            var compareResult = comparer.Compare(x.Name, y.Name);
            if (compareResult != 0)
                return compareResult;

            var xOwner = x.OwnerCandidateName;
            var yOwner = y.OwnerCandidateName;

            // The dbo check is exact and case-sensitive, so an owner named "DBO" falls through to
            // the case-insensitive comparison.
            if (xOwner == defaultSchema)
            {
                if (yOwner == defaultSchema)
                    return 0;
                else
                    return -1;
            }
            else
            {
                if (yOwner == defaultSchema)
                    return 1;
                else
                    return comparer.Compare(xOwner, yOwner);
            }
        }
    }
}
