/*
 * Groups one DMV cache per result type: indexes, comments, view columns with details, fields and
 * procedures.
 */
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    internal interface IDmvCaches
    {
        IDmvCache<IndexQueryResult> Indexes { get; }
        IDmvCache<CommentQueryResult> Comments { get; }
        IDmvCache<SqlViewColumnWithDetailsResult> ViewColumnWithDetails { get; }
        IDmvCache<FieldQueryResult> Fields { get; }
        IDmvCache<SqlProcedureResult> Procedures { get; }
    }
}
