/*
 * In-memory caches: a generic cache that keeps the latest result set and its time, and a container
 * with one such cache per DMV result type. The cache only holds what was last given to
 * UpdateResults, so anything stored is lost when the object goes away.
 */
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// In-memory IDmvCache that keeps a single snapshot and replaces it wholesale on every update.
    /// </summary>
    internal class DmvCache<T> : IDmvCache<T>
        where T : ICacheableQueryResult
    {
        /// <summary>
        /// Both fields stay null until the first UpdateResults call.
        /// </summary>
        private System.Collections.Generic.IEnumerable<T> m_LastResults;
        private System.Nullable<System.DateTime> m_LastUpdate;

        /// <summary>
        /// Stores the collection reference itself, so later changes made to that collection by the
        /// caller show through this cache.
        /// </summary>
        public void UpdateResults(System.DateTime updateTime, System.Collections.Generic.ICollection<T> newResults)
        {
            m_LastUpdate = updateTime;
            m_LastResults = newResults;
        }

        /// <summary>
        /// Builds a new DmvCacheResult on each call. Before any update it carries a null date and
        /// null rows, the same content as DmvCacheResult.Empty.
        /// </summary>
        public DmvCacheResult<T> GetLastResults()
        {
            return new DmvCacheResult<T>(m_LastUpdate, m_LastResults);
        }
    }

    /// <summary>
    /// IDmvCaches backed only by memory, with five independent caches created once per instance.
    /// </summary>
    internal class DmvCaches : IDmvCaches
    {
        private readonly IDmvCache<IndexQueryResult> m_Indexes;
        private readonly IDmvCache<CommentQueryResult> m_Comments;
        private readonly IDmvCache<SqlViewColumnWithDetailsResult> m_ViewColumnWithDetails;
        private readonly IDmvCache<FieldQueryResult> m_Fields;
        private readonly IDmvCache<SqlProcedureResult> m_Procedures;

        public DmvCaches()
        {
            m_Indexes = new DmvCache<IndexQueryResult>();
            m_Comments = new DmvCache<CommentQueryResult>();
            m_ViewColumnWithDetails = new DmvCache<SqlViewColumnWithDetailsResult>();
            m_Fields = new DmvCache<FieldQueryResult>();
            m_Procedures = new DmvCache<SqlProcedureResult>();
        }

        public IDmvCache<IndexQueryResult> Indexes
        {
            get { return m_Indexes; }
        }

        public IDmvCache<CommentQueryResult> Comments
        {
            get { return m_Comments; }
        }

        public IDmvCache<SqlViewColumnWithDetailsResult> ViewColumnWithDetails
        {
            get { return m_ViewColumnWithDetails; }
        }

        public IDmvCache<FieldQueryResult> Fields
        {
            get { return m_Fields; }
        }

        public IDmvCache<SqlProcedureResult> Procedures
        {
            get { return m_Procedures; }
        }
    }
}
