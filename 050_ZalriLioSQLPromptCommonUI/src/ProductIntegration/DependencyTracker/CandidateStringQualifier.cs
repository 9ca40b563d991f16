/*
 * Builds a bracket-quoted, dot-separated name for a database object by walking its Owner chain.
 * Each owner's name is prefixed until the next owner is the server, so a table Orders in schema
 * dbo of database Shop yields [Shop].[dbo].[Orders].
 */
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class CandidateStringQualifier : ICandidateStringQualifier
    {
        public string GetQualifiedCandidate(IDbObject candidate)
        {
            var result = $"[{candidate.Name}]";
            while (!(candidate.Owner is IServerCandidate))
            {
                // Triggers get special prefixes. A non-DML trigger joins its owner with "..",
                // giving [Shop]..[T]. A DML trigger adds no prefix, so its table's name is skipped
                // and a trigger T on dbo.Orders yields [Shop].[dbo].[T].
                if (candidate is ITriggerCandidate)
                {
                    if (!(candidate is IDmlTriggerCandidate))
                    {
                        result = $"[{candidate.Owner.Name}].." + result;
                    }
                }
                else
                {
                    result = "[" + candidate.Owner.Name + "]." + result;
                }

                candidate = (IDbObject)candidate.Owner;
            }

            return result;
        }
    }
}
