/*
 * Builds the text that adds or drops a PERIOD FOR definition. For example, period P with start S
 * and end E gives ADD PERIOD FOR P (S, E), and dropping it gives DROP (PERIOD FOR P).
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Scripters.Clauses
{
    internal static class PeriodForScripter
    {
        internal static string AppendCreatePeriodFor(IPeriodFor periodFor, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter("ADD PERIOD FOR ");
            sw.Append(periodFor.Name);

            // When Flags is true, the start and end list is left out and only the name is written.
            if (!periodFor.Flags)
            {
                sw.Append(" (");
                sw.Append(periodFor.PeriodStart);
                sw.Append(", ");
                sw.Append(periodFor.PeriodEnd);
                sw.Append(")");
            }

            return sw.ToString();
        }

        internal static string AppendDropPeriodFor(IPeriodFor periodFor, IScriptInformation scriptInfo)
        {
            var sw = new StringWriter("DROP (PERIOD FOR ");
            sw.Append(periodFor.Name);
            sw.Append(")");

            return sw.ToString();
        }
    }
}
