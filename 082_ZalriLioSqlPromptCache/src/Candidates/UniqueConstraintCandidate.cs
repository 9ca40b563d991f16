/*
 * Represents a unique constraint candidate built from a name alone, with no schema passed in;
 * Owner is always null and GetImage loads the unique-constraint icon.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
  internal class UniqueConstraintCandidate : QualifiableCandidateBase, IConstraintCandidate
  {
    public UniqueConstraintCandidate(string name)
      : base(name)
    {
    }

    public override SqlPromptObjectType ObjectType => SqlPromptObjectType.UniqueConstraint;
    public override IDbObject Owner => null;

    public override Image GetImage() => ResourceCache<Icons>.GetBitmap("UniqueConstraintNormal");
  }
}
