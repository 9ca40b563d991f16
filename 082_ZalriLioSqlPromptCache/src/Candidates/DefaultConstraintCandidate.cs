/*
 * Represents a default constraint known only by its name. It reports the DefaultConstraint object
 * type, has no owner, and reuses the icon of plain defaults.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;
using System.Drawing;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class DefaultConstraintCandidate : DbObjectBase, IDefaultCandidate, IConstraintCandidate
    {
        public DefaultConstraintCandidate(string name) : base(name)
        {
        }

        /// <summary>
        /// A null owner means this candidate is not placed under any table or schema.
        /// </summary>
        public override IDbObject Owner => null;

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.DefaultConstraint;

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("DefaultNormal");
        }
    }
}
