/*
 * Hands back, for a token met while printing, the token it was swapped with during alignment, and
 * later the original when that partner comes up. GetUnswappedToken first checks its own map of
 * pending reverse swaps, then asks the alignment provider, and otherwise returns the token
 * unchanged.
 */
using System.Collections.Generic;
using Format.Engine.Formatting.Alignment;
using Format.Engine.Formatting.Helpers;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.Printing
{
    internal class FormattingTagTokenUnswapper
    {
        private readonly IAlignmentProvider m_AlignmentProvider;
        /// <summary>
        /// Keyed by the partner of a swap already handled, with the token to hand back when that
        /// partner is reached.
        /// </summary>
        private readonly Dictionary<TSqlParserToken, TSqlParserToken> m_SwappedTokens = new Dictionary<TSqlParserToken, TSqlParserToken>();

        public FormattingTagTokenUnswapper(IAlignmentProvider alignmentProvider)
        {
            m_AlignmentProvider = alignmentProvider;
        }

        public TSqlParserToken GetUnswappedToken(TSqlParserToken actualToken)
        {
            TSqlParserToken swappedToken;
            
            if (m_SwappedTokens.TryGetValue(actualToken, out swappedToken))
            {
                // Each pending entry is used once and removed, so a second lookup of the same
                // token falls through to the provider.
                m_SwappedTokens.Remove(actualToken);
                return swappedToken;
            }
            if (m_AlignmentProvider.HasTokenBeenSwapped(actualToken, out swappedToken))
            {
                ListHelpers.SwapTokenProperties(actualToken, swappedToken);
                // Dictionary.Add throws if the partner already has a pending entry.
                m_SwappedTokens.Add(swappedToken, actualToken);
                
                return swappedToken;
            }

            return actualToken;
        }
    }
}
