/*
 * Disk-backed set of DMV caches: each result type gets its own subfolder and its own serializer
 * under one root folder.
 */
using System.IO;
using ZalriLio.DalbeBex.Engine.Registration.QueryResult;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental.QueryResultSerializers;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql.Incremental
{
    /// <summary>
    /// IDmvCaches whose five caches are persistent and exposed through the same properties as the
    /// in-memory DmvCaches.
    /// </summary>
    internal class PersistentDmvCaches : IDmvCaches
    {
        private readonly IDmvCache<IndexQueryResult> m_Indexes;
        private readonly IDmvCache<CommentQueryResult> m_Comments;
        private readonly IDmvCache<SqlViewColumnWithDetailsResult> m_ViewColumnWithDetails;
        private readonly IDmvCache<FieldQueryResult> m_Fields;
        private readonly IDmvCache<SqlProcedureResult> m_Procedures;

        /// <summary>
        /// Only the folder paths are set up here. The cache objects are created once, and each is
        /// paired with the serializer for its row type.
        /// </summary>
        public PersistentDmvCaches(string cacheFolder)
        {
            // Each subfolder name must be distinct from the others, so that result types never
            // share or overwrite each other's files.
            m_Indexes = new PersistentDmvCache<IndexQueryResult>(Path.Combine(cacheFolder, "indexes"), new IndexQueryResultSerializer());
            m_Comments = new PersistentDmvCache<CommentQueryResult>(Path.Combine(cacheFolder, "comments"), new CommentQueryResultSerializer());
            m_ViewColumnWithDetails = new PersistentDmvCache<SqlViewColumnWithDetailsResult>(Path.Combine(cacheFolder, "viewColumnWithDetails"), new ViewColumnWithDetailsQueryResultSerializer());
            m_Fields = new PersistentDmvCache<FieldQueryResult>(Path.Combine(cacheFolder, "fields"), new FieldQueryResultSerializer());
            m_Procedures = new PersistentDmvCache<SqlProcedureResult>(Path.Combine(cacheFolder, "procedures"), new SqlProcedureResultSerializer());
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
