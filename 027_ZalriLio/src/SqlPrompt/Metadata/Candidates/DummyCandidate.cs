/*
 * A placeholder candidate with only a name and an unknown object type; CandidateBase.Unresolved is
 * one.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Candidates
{
    public class DummyCandidate : CandidateBase
    {
        public DummyCandidate(string name) : base(name)
        {
        }

        public override SqlPromptObjectType ObjectType => SqlPromptObjectType.Unknown;
    }
}
