/*
 * Represents a statistics object on a table as a qualifiable completion candidate. The table
 * passed to the constructor is exposed as Owner, the object type is Statistic, and the icon comes
 * from the shared resource cache.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class StatisticsCandidate : QualifiableCandidateBase, IStatisticCandidate
    {
        private readonly ITableCandidate _owner;

        /// <summary>
        /// Only the name and owner are kept, and id is accepted but not stored. A null owner simply
        /// makes Owner return null.
        /// </summary>
        public StatisticsCandidate(int id, string name, ITableCandidate owner) : base(name)
        {
            _owner = owner;
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Statistic; }
        }

        public override IDbObject Owner
        {
            get { return _owner; }
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("StatisticsNormal");
        }
    }
}
