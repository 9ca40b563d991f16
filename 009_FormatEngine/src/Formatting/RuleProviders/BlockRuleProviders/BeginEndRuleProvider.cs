/*
 * Formats each BEGIN…END block in two steps. It first picks the token-lookup details that fit the
 * block's kind. It then passes those details, with the shared rule collector and layout options,
 * to a new block formatter, whose Format call adds the rules.
 */
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal class BeginEndRuleProvider : IRuleProvider<BeginEndBlockStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public BeginEndRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(BeginEndBlockStatement fragment)
        {
            var blockFormatter = GetBlockFormatter(fragment);
            blockFormatter.Format();
        }

        private BlockFormatter GetBlockFormatter(BeginEndBlockStatement fragment)
        {
            var blockDetails = GetBlockDetailsProvider(fragment);
            return new BlockFormatter(m_Rules, m_Options, blockDetails);
        }

        private static IBlockDetails GetBlockDetailsProvider(BeginEndBlockStatement blockStatement)
        {
            // An atomic block gets its own details. Any other block uses BeginEndBlockDetails.
            if (blockStatement is BeginEndAtomicBlockStatement)
                return new BeginEndAtomicBlockDetails(blockStatement);
            return new BeginEndBlockDetails(blockStatement);
        }
    }
}
