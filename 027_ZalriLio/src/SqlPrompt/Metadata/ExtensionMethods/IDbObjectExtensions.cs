/*
 * Extensions on IDbObject. One builds an owner-qualified name, passing null for the owner part
 * when there is no owner. The other climbs the Owner chain to the first object that is itself a
 * database candidate.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    public static class IDbObjectExtensions
    {
        public static string GetFullyQualifiedName(this IDbObject dbObject)
        {
            return IdentifierNameUtils.BuildFullyQualifiedName(dbObject.Owner != null ? dbObject.Owner.Name : null, dbObject.Name);
        }

        public static IDatabaseCandidate FindDatabase(this IDbObject dbObject)
        {
            if (dbObject == null) return null;
            if (dbObject is IDatabaseCandidate) return (IDatabaseCandidate)dbObject;
            // Recursion ends at a database candidate, or at a null owner, which gives null.
            return dbObject.Owner.FindDatabase();
        }
    }
}
