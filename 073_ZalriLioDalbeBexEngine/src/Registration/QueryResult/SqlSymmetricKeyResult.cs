/*
 * Turns each row of a symmetric-key query result into one SqlSymmetricKeyResult. It hands the
 * cancellation status and the result set to QueryResult.CreateFrom, together with a lambda that
 * maps a single row. The properties are plain holders, and only that lambda fills them.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class SqlSymmetricKeyResult
    {
        public string KeyAlgorithm{get;set;}
        public int KeyLength{get;set;}
        public DateTime ModifyDate{get;set;}
        public DateTime CreateDate{get;set;}
        public Guid KeyGuid{get;set;}
        public int ID { get; set; }
        public string Name { get; set; }
        public string Owner{get;set;}

        internal static IEnumerable<SqlSymmetricKeyResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            // Owner and Name are read with as string, so a DBNull or non-string value becomes
            // null. Every other column is unboxed with a hard cast. Such a cast throws
            // InvalidCastException on DBNull, or on a value boxed as a different type, such as a
            // short in id.
            return QueryResult.CreateFrom(status, resultSet, r => new SqlSymmetricKeyResult
                                                             {
                                                                 Owner = r["owner"] as string,
                                                                 Name = r["name"] as string,
                                                                 ID = (int) r["id"],
                                                                 KeyGuid = (Guid) r["KeyGuid"],
                                                                 CreateDate = (DateTime) r["CreateDate"],
                                                                 ModifyDate = (DateTime) r["ModifyDate"],
                                                                 KeyLength = (int) r["KeyLength"],
                                                                 KeyAlgorithm = (string)r["KeyAlgorithm"]
                                                             });
        }
    }
}
