/*
 * Writes Oracle ILM ADD POLICY clauses as text, either inline after a table definition or as a
 * standalone string. AppendPolicy builds the clause in a fixed order: the keyword, an
 * action-specific part, the scope, and then either an ON clause naming a custom function or an
 * AFTER ... OF time condition. ConvertConditionDays turns the condition's day count into years,
 * months or days.
 */
namespace ZalriLio.Oracle.SchemaCompare.Scripters.Clauses
{
    using System.Linq;
    using ObjectModel;
    using ObjectModel.Interfaces;
    using ObjectModel.Interfaces.Enums;
    using ZalriLio.Oracle.Utils;

    internal static class IlmClauseScripter
    {

        /// <summary>
        /// Appends the inline ILM clause
        /// </summary>
        /// <remarks>
        /// Inline ILM clauses (single policies) can be added to the table creation statement:
        /// CREATE TABLE ... ILM ADD POLICY delete_or_compress SEGMENT;
        /// https://docs.oracle.com/database/121/VLDBG/GUID-5A7A2D9E-1B89-44DE-9C57-EB02B586E63B.htm#VLDBG1613
        /// </remarks>
        public static void AppendInlineIlmClause(StringWriter sw, ITable table, IScriptInformation scriptInfo)
        {
            // Only a table with zero or one policy gets an inline clause, and two or more write
            // nothing here. With zero policies, FirstOrDefault yields null and AppendPolicy
            // returns without writing anything.
            if (table.IlmPolicies.Count > 1)
            {
                return;
            }

            var ilmPolicy = table.IlmPolicies.FirstOrDefault();
            AppendPolicy(sw, ilmPolicy, scriptInfo, true);
        }

        public static string GetPolicy(IIlmPolicy policy, IScriptInformation scriptInfo)
        {
            // Uses a fresh writer without the leading space, so the result starts directly with
            // ILM ADD POLICY.
            var sw = new StringWriter();
            AppendPolicy(sw, policy, scriptInfo);
            return sw.ToString();
        }

        public static void AppendPolicy(StringWriter sw, IIlmPolicy policy, IScriptInformation scriptInfo, bool includeLeadingSpace = false)
        {
            if (policy == null)
            {
                return;
            }
            if (includeLeadingSpace)
            {
                sw.Append(" ");
            }
            sw.Append("ILM ADD POLICY ");
            // Only Compression and Storage actions add text between the keyword and the scope. Any
            // other action type goes straight on to the scope.
            if (policy.ActionType == IlmPolicyActionType.Compression)
            {
                AppendCompressionClause(sw, policy, scriptInfo);
            }

            if (policy.ActionType == IlmPolicyActionType.Storage)
            {
                AppendTieringClause(sw, policy);
            }

            sw.AppendFormat(" {0}", policy.Scope);
            // A custom function replaces the time condition, so one of the two is written and
            // never both.
            if (!string.IsNullOrWhiteSpace(policy.CustomFunction))
            {
                sw.AppendFormat(" ON {0}", policy.CustomFunction.QualifyName());
            }
            else
            {
                sw.AppendFormat(" AFTER {0} OF {1}", ConvertConditionDays(policy.ConditionDays), policy.ConditionType);
            }
        }

        private static string ConvertConditionDays(int numberOfDays)
        {
            // Years are tested before months, so the largest whole unit wins: 730 gives "2 YEARS",
            // 360 gives "12 MONTHS" (it is not divisible by 365), 45 gives "45 DAYS", and 0 gives
            // "0 YEARS".
            if (numberOfDays % 365 == 0)
            {
                int years = numberOfDays/365;
                return string.Format("{0} YEAR{1}", years, years == 1 ? string.Empty : "S");
            }

            if (numberOfDays % 30 == 0)
            {
                int months = numberOfDays/30;
                return string.Format("{0} MONTH{1}", months, months == 1 ? string.Empty : "S");
            }

            return string.Format("{0} DAY{1}", numberOfDays, numberOfDays == 1 ? string.Empty : "S");
        }

        private static void AppendTieringClause(StringWriter sw, IIlmPolicy policy)
        {
            sw.AppendFormat("TIER TO {0}{1}", policy.TierTableSpace.QualifyName(), policy.TierReadOnly ? " READ ONLY" : "");
        }

        private static void AppendCompressionClause(StringWriter sw, IIlmPolicy policy, IScriptInformation scriptInfo)
        {
            sw.Append(policy.CompressionLevel.ToString(scriptInfo.TargetDatabaseVersion));
        }
    }
}
