/*
 * Adds layout rules for a TRY…CATCH statement in a fixed order. It formats the TRY block, puts the
 * CATCH block's range under an alignment rule, then formats the CATCH block. Every step goes
 * through the shared rule collector and options.
 */
using Format.Engine.Formatting.Options;
using Format.Engine.Formatting.RuleCollection;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Format.Engine.Formatting.RuleProviders.BlockRuleProviders
{
    internal class TryCatchRuleProvider : IRuleProvider<TryCatchStatement>
    {
        private readonly IRuleCollector m_Rules;
        private readonly LayoutOptions m_Options;

        public TryCatchRuleProvider(IRuleCollector rules, LayoutOptions options)
        {
            m_Rules = rules;
            m_Options = options;
        }

        public void ProvideFor(TryCatchStatement fragment)
        {
            FormatTryBlock(fragment);
            PlaceCatchBlockOnNewLine(fragment);
            FormatCatchBlock(fragment);
        }

        private void FormatTryBlock(TryCatchStatement fragment)
        {
            var tryBlockDetails = new TryBlockDetails(fragment);
            var tryFormatter = new BlockFormatter(m_Rules, m_Options, tryBlockDetails);
            tryFormatter.Format();
        }

        private void PlaceCatchBlockOnNewLine(TryCatchStatement fragment)
        {
            var catchBlockDetails = new CatchBlockDetails(fragment);
            // The range runs from the CATCH block's BEGIN through its END.
            var catchTokenRange = catchBlockDetails.GetBlock();
            m_Rules.AddRuleFor(catchTokenRange).WhichAligns().With(1, false, false, false);
        }

        private void FormatCatchBlock(TryCatchStatement fragment)
        {
            // A fresh details object is built here. It holds only the statement, so it finds the
            // same tokens as the one built in the previous step.
            var catchBlockDetails = new CatchBlockDetails(fragment);
            var catchFormatter = new BlockFormatter(m_Rules, m_Options, catchBlockDetails);
            catchFormatter.Format();
        }
    }
}
