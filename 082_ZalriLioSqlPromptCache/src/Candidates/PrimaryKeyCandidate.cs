/*
 * Primary key constraint candidate known only by its name. It reports a null Owner, the PrimaryKey
 * object type and the primary key icon.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	class PrimaryKeyCandidate : QualifiableCandidateBase, IConstraintCandidate
	{
		public PrimaryKeyCandidate(string name)
			: base(name)
		{
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.PrimaryKey; }
		}

		public override IDbObject Owner
		{
			// No owning table or schema is recorded, so callers walking up through Owner stop
			// here.
			get { return null; }
		}

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("PrimaryKeyNormal");
		}
	}
}
