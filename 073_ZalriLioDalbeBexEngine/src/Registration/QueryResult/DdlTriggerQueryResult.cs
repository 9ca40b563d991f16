/*
 * Projects each DDL trigger row into a DdlTriggerQueryResult through QueryResult.CreateFrom. Each
 * result covers the id, name, instead-of flag, assembly, class and method binding, execute-as,
 * trigger type, event type and several boolean settings.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class DdlTriggerQueryResult
    {
        public bool IsDisabled { get; set; }
        public bool QuotedIdentifier { get; set; }
        public bool AnsiNulls { get; set; }
        public bool Encrypted { get; set; }
        public string EventType { get; set; }
        public string DdlTriggerType { get; set; }
        public string ExecuteAs { get; set; }
        public string AssemblyMethod { get; set; }
        public string AssemblyClass { get; set; }
        public string Assembly { get; set; }
        public bool InsteadOf { get; set; }
        public string DdlTriggerName { get; set; }
        public int TriggerID { get; set; }

        internal static IEnumerable<DdlTriggerQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                {
                    var a = new DdlTriggerQueryResult();
                    // Only id, DdlTriggerName and IsInsteadOfTrigger are cast directly and throw
                    // on NULL. The assembly, class, method, execute-as and trigger-type columns
                    // become null through "as string" when they are NULL or not strings.
                    a.TriggerID = (int)r["id"];
                    a.DdlTriggerName = (string)r["DdlTriggerName"];
                    a.InsteadOf = (bool)r["IsInsteadOfTrigger"];
                    a.Assembly = r["assembly"] as string;
                    a.AssemblyClass = r["assembly_class"] as string;
                    a.AssemblyMethod = r["assembly_method"] as string;
                    a.ExecuteAs = r["execute_as"] as string;
                    a.DdlTriggerType = r["DdlTriggerType"] as string;
                    // The last five columns go through GetSafeValue instead of direct casts, so
                    // how they handle NULL depends on that helper rather than on this mapping.
                    a.EventType = r.GetSafeValue<string>("EventType");
                    a.Encrypted = r.GetSafeValue<bool>("encrypted");
                    a.AnsiNulls = r.GetSafeValue<bool>("AnsiNulls");
                    a.QuotedIdentifier = r.GetSafeValue<bool>("QuotedIdentifier");
                    a.IsDisabled = r.GetSafeValue<bool>("IsDisabled");
                    return a;
                }
                );
        }
    }
}
