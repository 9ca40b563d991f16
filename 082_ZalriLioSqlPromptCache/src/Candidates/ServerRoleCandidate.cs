/*
 * Represents a server-level role as a completion candidate. It reports the Role object type and
 * draws the role icon from the shared resource cache.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class ServerRoleCandidate : DbObjectBase, IRoleCandidate
    {
        public ServerRoleCandidate(string name) : base(name)
        {
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Role; }
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("RoleNormal");
        }

        /// <summary>
        /// No owner object is returned, so any walk up the Owner chain stops at this candidate.
        /// </summary>
        public override IDbObject Owner
        {
            get { return null; }
        }
    }
}
