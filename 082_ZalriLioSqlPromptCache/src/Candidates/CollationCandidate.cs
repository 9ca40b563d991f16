/*
 * Offers a collation name as a keyword candidate. CandidateRank is fixed at 0 and the object type
 * is Collation.
 */
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Candidates;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
	internal class CollationCandidate : CandidateBase, IKeywordCandidate
	{
		public int CandidateRank => 0;

		public CollationCandidate(string name)
			: base(name)
		{
		}

		public override SqlPromptObjectType ObjectType
		{
			get { return SqlPromptObjectType.Collation; }
		}
	}
}
