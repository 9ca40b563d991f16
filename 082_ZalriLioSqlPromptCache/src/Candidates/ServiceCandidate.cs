/*
 * Represents a service as a qualifiable completion candidate owned by a database candidate. It
 * reports the Service object type and uses the service icon from the shared resource cache.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class ServiceCandidate : QualifiableCandidateBase, IServiceCandidate
    {
        readonly IDatabaseCandidate _owner;

        public override IDbObject Owner { get { return _owner; } }

        /// <summary>
        /// The id argument is not stored. The database candidate passed as schema becomes the
        /// Owner.
        /// </summary>
        public ServiceCandidate(int id, string name, IDatabaseCandidate schema) : base(name)
        {
            _owner = schema;
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Service; }
        }

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("ServiceNormal");
        }
    }
}
