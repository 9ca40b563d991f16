/*
 * Decides whether an identifier needs escaping, how a candidate's name is escaped, and which
 * candidate qualifies another.
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;

namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    public interface INamingStrategy
    {
        bool IdentifierRequiresEscaping(string identifier);
        string GetEscapedName(ICandidate candidate);
        ICandidate GetCandidateToQualifyWith(ICandidate candidate);
    }
}
