/*
 * A check-constraint candidate built from a name alone. It reports CheckConstraint as its type,
 * its Owner is always null, and its icon comes from the resource cache.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class CheckConstraintCandidate : QualifiableCandidateBase, IConstraintCandidate
	{
		public CheckConstraintCandidate(string name) : base(name)
		{
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.CheckConstraint; }
		}

		public override Metadata.Metadata_Interfaces.IDbObject Owner => null;

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("CheckConstraintNormal");
		}
	}
}
