/*
 * Reads each default-object row into a DefaultQueryResult with its id, owner, name and definition
 * text, via QueryResult.CreateFrom.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Queries;

namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
    public class DefaultQueryResult
    {
        public string Text { get; set; }
        public string DefaultName { get; set; }
        public string DefaultOwner { get; set; }
        public int DefaultId { get; set; }

        internal static IEnumerable<DefaultQueryResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
        {
            return QueryResult.CreateFrom(status, resultSet, r =>
                {
                    var a = new DefaultQueryResult();
                    a.DefaultId = (int)r["id"];
                    a.DefaultOwner = (string)r["DefaultOwner"];
                    a.DefaultName = (string)r["DefaultName"];
                    // Text alone tolerates NULL and becomes null; id, owner and name are cast
                    // directly and throw InvalidCastException on NULL.
                    a.Text = r["Text"] as string;
                    return a;
                }
                );
        }
    }
}
