/*
 * Turns each row of a user-defined type query result into a SqlUdtResult through
 * QueryResult.CreateFrom and a per-row lambda. The assembly and table-type columns are optional
 * and guarded by HasColumn. Length, precision and scale are converted numerically instead of
 * unboxed.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlUdtResult
    {
        /// <summary>
        /// AssemblyClass and Assembly are null when HasColumn fails for assembly_class or assembly;
        /// as string also maps DBNull to null.
        /// </summary>
        public string AssemblyClass { get; set; }
        public string Assembly { get; set; }
        /// <summary>
        /// False when HasColumn("is_assembly_type") fails. A present column holding DBNull throws
        /// at the cast. IsTableType follows the same rule for is_table_type.
        /// </summary>
        public bool IsAssemblyType { get; set; }
        /// <summary>
        /// Filled from allownulls with a hard bool cast, so the column must hold a boxed bool.
        /// </summary>
        public bool AllowNulls { get; set; }
        public string UDTName { get; set; }
        public string UDTOwner { get; set; }
        /// <summary>
        /// Read through GetSafeValue, while UDTOwner and UDTName use the indexer with as string.
        /// </summary>
        public string UDTSchema { get; set; }
        public string BaseType { get; set; }
        public bool IsTableType { get; set; }
        /// <summary>
        /// RuleOwner, RuleName, DefaultOwner and DefaultName are read with as string, so a DBNull
        /// value becomes null.
        /// </summary>
        public string RuleOwner{get;set;}
        public string RuleName{get;set;}
        public string DefaultOwner{get;set;}
        public string DefaultName{get;set;}
        /// <summary>
        /// Scale, Precision (from prec) and Length all map DBNull to 0 and otherwise go through
        /// Convert.ToInt32. That call accepts any numeric type, so a boxed short 10 becomes 10
        /// where an (int) unbox would throw.
        /// </summary>
        public int Scale { get; set; }
        public int Precision { get; set; }
        public int Length { get; set; }

        internal static IEnumerable<SqlUdtResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new SqlUdtResult
                                                                 {
                                                                     UDTSchema = r.GetSafeValue<string>("UDTSchema"), 
                                                                     UDTOwner = r["UDTOwner"] as string,
                                                                     UDTName = r["UDTName"] as string, 
                                                                     AllowNulls = (bool) r["allownulls"],
                                                                     IsAssemblyType = r.HasColumn("is_assembly_type") && (bool) r["is_assembly_type"],
                                                                     AssemblyClass = r.HasColumn("assembly_class") ? r["assembly_class"] as string : null,
                                                                     Assembly = r.HasColumn("assembly") ? r["assembly"] as string : null,
                                                                     BaseType = r["BaseType"] as string,
                                                                     Length = r["length"] is System.DBNull ? 0 : System.Convert.ToInt32(r["length"]),
                                                                     Precision = r["prec"] is System.DBNull ? 0 : System.Convert.ToInt32(r["prec"]),
                                                                     Scale = r["scale"] is System.DBNull ? 0 : System.Convert.ToInt32(r["scale"]),
                                                                     DefaultName = r["DefaultName"] as string,
                                                                     DefaultOwner = r["DefaultOwner"] as string,
                                                                     RuleName = r["RuleName"] as string,
                                                                     RuleOwner = r["RuleOwner"] as string,
                                                                     IsTableType = r.HasColumn("is_table_type") && (bool)r["is_table_type"]
                                                                 });
        }
    }
}
