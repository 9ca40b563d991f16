/*
 * Maps each constraint row to a ConstraintQueryResult holding the owning table, constraint name,
 * definition text, flags, column name, object id and column id, via QueryResult.CreateFrom.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class ConstraintQueryResult
    {
        public int SysobjectID { get; set; }
        public string ColumnName { get; set; }
        public bool NoCheck { get; set; }
        public string Text { get; set; }
        public bool NotForReplication { get; set; }
        public bool Disabled { get; set; }
        public bool IsSystemNamed { get; set; }
        public string ConstraintName { get; set; }
        public string TableName { get; set; }
        public string TableOwner { get; set; }
        public int ColId { get; set; }

        internal static IEnumerable<ConstraintQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                {
                    var a = new ConstraintQueryResult();
                    // String columns use "as string" and become null on NULL. The three bool flags
                    // and Constraint_id are cast directly and throw InvalidCastException on NULL.
                    // is_system_named goes through GetSafeValue.
                    a.TableOwner = r["TableOwner"] as string;
                    a.TableName = r["TableName"] as string;
                    a.ConstraintName = r["ConstraintName"] as string;
                    a.IsSystemNamed = r.GetSafeValue<bool>("is_system_named");
                    a.Disabled = (bool) r["Disabled"];
                    a.NotForReplication = (bool) r["NotForReplication"];
                    a.Text = r["Text"] as string;
                    a.NoCheck = (bool) r["WithNoCheck"];
                    a.ColumnName = r["ColumnName"] as string;
                    a.SysobjectID = (int) r["Constraint_id"];
                    // Convert.ToInt32 accepts whatever integer type colid comes back as, so a
                    // boxed short 2 yields 2, where an unboxing cast to int would throw.
                    a.ColId = Convert.ToInt32(r["colid"]);
                    return a;
                }
                );
        }
    }
}
