/*
 * Maps each row of a database-user query result to one SqlUserResult through
 * QueryResult.CreateFrom and a per-row lambda. The two flags are guarded by HasColumn and default
 * to false. The remaining descriptive fields are read through GetSafeValue.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlUserResult
    {
        /// <summary>
        /// Name and LoginName (from loginname) use as string, so DBNull gives null.
        /// </summary>
        public string Name { get; set; }
        public string LoginName { get; set; }
        /// <summary>
        /// The value is false when HasColumn("issqluser") fails. When the column is present, as
        /// bool? turns DBNull or a non-bool value into null, and ?? false then makes it false.
        /// IsNTName uses the same steps on isntname.
        /// </summary>
        public bool IsSqlUser { get; set; }
        public bool IsNTName { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Filled from the CertName column, and AsymmetricKeyName from AsymKeyName, both through
        /// GetSafeValue&lt;string&gt;.
        /// </summary>
        public string CertificateName { get; set; }
        public string AsymmetricKeyName { get; set; }
        public string DefaultSchema { get; set; }

        internal static IEnumerable<SqlUserResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r => new SqlUserResult
                                                                 {
                                                                     Name = r["name"] as string, 
                                                                     LoginName = r["loginname"] as string,
                                                                     IsSqlUser =
                                                                         r.HasColumn("issqluser") &&
                                                                         ((r["issqluser"] as bool?) ?? false),
                                                                     IsNTName =
                                                                         r.HasColumn("isntname") &&
                                                                         ((r["isntname"] as bool?) ?? false),
                                                                         Type = r.GetSafeValue<string>("type"),
                                                                         CertificateName = r.GetSafeValue<string>("CertName"),
                                                                         AsymmetricKeyName = r.GetSafeValue<string>("AsymKeyName"),
                                                                         DefaultSchema = r.GetSafeValue<string>("DefaultSchema")
                                                                 });
        }
    }
}
