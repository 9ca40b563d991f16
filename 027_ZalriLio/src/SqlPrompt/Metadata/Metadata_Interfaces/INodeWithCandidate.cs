/*
 * A tree node that also carries the candidate it is linked to.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Utils;

namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface INodeWithCandidate : IBasicTreeNode
    {
        ICandidate Candidate { get; }
    }
}
