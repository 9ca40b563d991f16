/*
 * Represents a filegroup as a completion candidate built from its name alone. It adds only the
 * Filegroup object type and its icon to the base behaviour.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    // Filegroup Candidate

    internal class FilegroupCandidate : CandidateBase, IFilegroupCandidate
    {
        public FilegroupCandidate(string name)
            : base(name)
        {
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Filegroup;

        public override Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("FilegroupNormal");
        }
    }
}
