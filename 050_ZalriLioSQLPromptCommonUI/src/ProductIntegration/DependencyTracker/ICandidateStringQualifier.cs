/*
 * Turns a database object into its qualified candidate string.
 */
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker {
    internal interface ICandidateStringQualifier {
        string GetQualifiedCandidate(IDbObject candidate);
    }
}
