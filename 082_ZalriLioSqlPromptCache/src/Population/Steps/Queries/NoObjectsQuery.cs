using System.Collections.Generic;
using System.Data;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Cache.Population.Steps.Queries
{
    // Serves as a placeholder query in the database population process, indicating that no objects of the specified
    // type `T` should be added to the cache.
    // Used within `IPopulationStepQueryFactory` implementations to opt out of querying for specific types of objects.
    internal sealed class NoObjectsQuery<T> : BaseQuery<T>
    {
        /// <summary>
        /// Returns a fresh empty array, so callers iterate nothing and report a count of 0.
        /// </summary>
        public override ICollection<T> Execute(IDbCommand command) => new T[0];
    }
}
