/*
 * Sequence candidate owned by a schema. The schema is the Owner, so the qualifying base class
 * completes it with the schema name, and the sequence icon is shown.
 */
using System.Drawing;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	class SequenceCandidate : QualifiableCandidateBase
	{
		/// <summary>
		/// Set once from the constructor's schema argument and returned by Owner.
		/// </summary>
		private readonly ISchemaCandidate _owner;

		public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Sequence;

		public override IDbObject Owner => _owner;

		public SequenceCandidate(int id,
								 string name,
								 ISchemaCandidate schema)
			: base(name)
		{
			_owner = schema;
		}

		public override Image GetImage()
		{
			return ResourceCache<Icons>.GetBitmap("SequenceNormal");
		}
	}
}
