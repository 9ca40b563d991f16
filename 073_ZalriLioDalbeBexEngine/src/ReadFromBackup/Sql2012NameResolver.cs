/*
 * Builds the CREATE VIEW statements for the objects, indexes and tables views, and passes every
 * other view id to Sql2008NameResolver. Each case first asks m_BackupViews to index source tables,
 * then returns SQL that exposes raw table columns under catalog-style names. Boolean and numeric
 * columns are decoded from status bit flags. The tables view selects from the view that
 * GetView(15) returns, reading column names that the objects case defines. Also declares an
 * exception type that carries a message and an optional inner exception.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System;

    class Sql2012NameResolver : Sql2008NameResolver
    {
        public Sql2012NameResolver(BackupViews backupViews) : base(backupViews)
        {
        }

        /// <summary>
        /// The int is cast only to choose a case; the original int is still what GetViewName and
        /// the base class receive.
        /// </summary>
        internal override string GetSqlCmd(int view)
        {
            var tempView = (BackupViewTypesSql2005)view;

            switch (tempView)
            {
                // Index requests are issued before the SQL text is returned.
                case BackupViewTypesSql2005.ObjectsDollar:
                    m_BackupViews.CreateIndexOnTable(10, new[] { "id" });
                    m_BackupViews.CreateIndexOnTable(10, new[] { "type", "status" });
                    m_BackupViews.CreateIndexOnTable(10, new[] { "name" });
                    m_BackupViews.CreateIndexOnTable(10, new[] { "id", "type" });
                    m_BackupViews.CreateIndexOnTable(10, new[] { "id", "nsclass", "pclass" });
                    m_BackupViews.CreateIndexOnTable(2, new[] { "depid", "class" });
                    // Each boolean column tests one status bit; for example, status 5 (1+4) makes
                    // is_ms_shipped and is_system_named true. Several columns test the same bit
                    // and so always hold equal values in a row; bit 256 feeds four of them. The
                    // referential actions shift instead of masking: (status/4096)&3 gives 2 for
                    // status 8192, and (status/16384)&3 gives 1 for 16384. principal_id is NULL
                    // when no class-97 row joins, and only rows with nsclass 0 and pclass 1 are
                    // kept.
                    return "CREATE VIEW " + GetViewName(view) + @"
                                    AS
                                    SELECT
	                                    scho.name AS name,
	                                    scho.id AS object_id,
	                                    sor.indepid AS principal_id,
	                                    scho.nsid AS schema_id,
	                                    scho.pid AS parent_object_id,
	                                    scho.type AS type,
	                                    scho.intprop AS property,
	                                    scho.created AS create_date,
	                                    scho.modified AS modify_date,	
	                                    ((scho.status&(1))=1) AS is_ms_shipped,
	                                    ((scho.status&(2))=2) AS is_auto_dropped,
	                                    ((scho.status&(4))=4) AS is_system_named,
 	                                    ((scho.status&(16))=16) AS is_published,
	                                    ((scho.status&(64))=64) AS is_schema_published,
	                                    ((scho.status&(256))=256) AS lock_on_bulk_load,
	                                    ((scho.status&(256))=256) AS is_disabled,
	                                    ((scho.status&(256))=256) AS is_auto_executed,
	                                    ((scho.status&(256))=256) AS is_activation_enabled,
	                                    ((scho.status&(512))=512) AS has_opaque_metadata,
	                                    ((scho.status&(512))=512) AS is_not_for_replication,
	                                    ((scho.status&(512))=512) AS is_receive_enabled,
	                                    ((scho.status&(1024))=1024) AS is_not_trusted,
	                                    ((scho.status&(1024))=1024) AS is_enqueue_enabled,
	                                    ((scho.status&(1024))=1024) AS with_check_option,
	                                    ((scho.status&(2048))=2048) AS is_retention_enabled,
 	                                    ((scho.status&(2048))=2048) AS has_unchecked_assembly_data,
	                                    (((scho.status/(4096))&(3))) AS update_referential_action,
	                                    (((scho.status/(16384))&(3))) AS delete_referential_action,
	                                    ((scho.status&(4096))=4096) AS is_replicated,
	                                    ((scho.status&(4096))=4096) AS is_execution_replicated,
	                                    ((scho.status&(8192))=8192) AS has_replication_filter,
	                                    ((scho.status&(8192))=8192) AS is_repl_serializable_only,
	                                    ((scho.status&(16384))=16384) AS is_merge_published,
	                                    ((scho.status&(16384))=16384) AS skips_repl_constraints,
	                                    ((scho.status&(32768))=32768) AS is_sync_tran_subscribed,
	                                    ((scho.status&(262144))=262144) AS uses_ansi_nulls,
                                        ((scho.status & 524288)=524288) AS uses_quoted_identifier,
	                                    ((scho.status&(2097152))=2097152) AS null_on_null_input,
	                                    ((scho.status&(1048576))=1048576) AS uses_database_collation,
	                                    ((scho.status&(16777216))=16777216) AS is_row_security_on,
	                                    ((scho.status&(33554432))=33554432) AS large_value_types_out_of_row
                                    FROM sysschobjs scho
                                    LEFT OUTER JOIN syssingleobjrefs sor ON sor.depid = scho.id AND sor.class = 97 AND sor.depsubid = 0
                                    WHERE scho.nsclass = 0 AND scho.pclass=1
                                    ";
                // PopulateSQLSRC runs before the index requests and before the SQL text is built.
                // GetTableName(2) and GetTableName(41) supply the names of the two joined tables.
                case BackupViewTypesSql2005.Indexes:
                    PopulateSQLSRC();
                    m_BackupViews.CreateIndexOnTable(16, new[] { "id", "indid", "type" });
                    m_BackupViews.CreateIndexOnTable(41, new[] { "id" });
                    // When no ds row matches, data_space_id falls back to 1 - (status & 256)/256,
                    // which is 0 when bit 256 is set and 1 otherwise. allow_row_locks and
                    // allow_page_locks invert their bits the same way. filter_definition holds the
                    // joined text only when bit 131072 is set, otherwise NULL. The WHERE clause
                    // keeps only rows with status bit 1 set.
                    return "CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT i.id AS object_id,  
                                      i.name AS name,  
                                      i.indid AS index_id,  
                                      i.type AS type,   
                                      ((i.status & 8)=8) AS is_unique,   
                                      ifnull(ds.indepid, 1 - (i.status & 256)/256) as data_space_id,
                                      ((i.status & 4)=4) AS ignore_dup_key,  
                                      ((i.status & 32)=32) AS is_primary_key, 
                                      ((i.status & 64)=64) AS is_unique_constraint,  
                                      i.fillfact AS fill_factor,  
                                      ((i.status & 16)=16) AS is_padded,   
                                      ((i.status & 128)=128) AS is_disabled, 
                                      ((i.status & 256)=256) AS is_hypothetical, 
                                      (1 - (i.status & 512)/512) AS allow_row_locks, 
                                      (1 - (i.status & 1024)/1024) AS allow_page_locks,
                                      ((i.status & 131072)=131072) AS has_filter,
                                      (CASE WHEN ((i.status & 131072)=131072) THEN ss.text ELSE NULL END) AS filter_definition,
                                     ((i.status & 8388608)=8388608) AS incremental
                                     FROM sysidxstats i  
                                 	 LEFT JOIN " + GetTableName(2).Name + @" ds ON ds.depid = i.id AND ds.class = 7 AND ds.depsubid = i.indid	-- SRC_INDEXTODS
                                     LEFT JOIN " + GetTableName(41).Name + @" ss
                                     ON ss.id = i.id AND ss.number = i.indid AND ss.valclass=66 
                                     WHERE (i.status & 1) <> 0";
                

                // The view is fetched first because its ViewName is spliced into the FROM clause.
                case BackupViewTypesSql2005.Tables:
                    BackupView viewInfo = m_BackupViews.GetView(15);

                    m_BackupViews.CreateIndexOnTable(16, new[] { "id", "indid" });
                    m_BackupViews.CreateIndexOnTable(2, new[] { "depid", "class" });
                    // lob_data_space_id is 0 when no class-8 row matches, and max_column_id_used
                    // is taken from the objects view's property column. text_in_row_limit comes
                    // from the object's sysidxstats rows with indid at most 1, and is_filetable is
                    // always 0. Only rows whose type equals the two-character literal 'U ',
                    // trailing space included, are kept.
                    return "CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                      o.name AS name, 
                                      o.object_id AS object_id, 
                                      o.principal_id AS principal_id, 
                                      o.schema_id AS schema_id, 
                                      o.parent_object_id AS parent_object_id,  
                                      o.type AS type,  
                                      o.create_date AS create_date, 
                                      o.modify_date AS modify_date,  
                                      o.is_ms_shipped AS is_ms_shipped, 
                                      o.is_published AS is_published, 
                                      o.is_schema_published AS is_schema_published,  
                                      ifnull(ds.indepid, 0) AS lob_data_space_id,  
                                      rfs.indepid AS filestream_data_space_id,  
                                      o.property AS max_column_id_used,  
                                      o.lock_on_bulk_load AS lock_on_bulk_load, 
                                      o.uses_ansi_nulls AS uses_ansi_nulls, 
                                      o.is_replicated AS is_replicated, 
                                      o.has_replication_filter AS has_replication_filter,  
                                      o.is_merge_published AS is_merge_published, 
                                      o.is_sync_tran_subscribed AS is_sync_tran_subscribed, 
                                      o.has_unchecked_assembly_data AS has_unchecked_assembly_data,  
                                      lob.intprop AS text_in_row_limit,  
                                      o.large_value_types_out_of_row AS  large_value_types_out_of_row,
                                      0 as is_filetable
                                     FROM " + viewInfo.ViewName + @" o  
                                     LEFT JOIN sysidxstats lob ON lob.id = o.object_id AND lob.indid <= 1  
                                     LEFT JOIN syssingleobjrefs rfs ON rfs.depid = o.object_id AND rfs.class = 42 AND rfs.depsubid = 0   
                                     LEFT JOIN syssingleobjrefs ds ON ds.depid = o.object_id AND ds.class = 8 AND ds.depsubid <= 1  
                                     WHERE o.type = 'U '";
                // Any other view id is built by Sql2008NameResolver.
                default:
                    return base.GetSqlCmd(view);
            }
        }
    }

    /// <summary>
    /// The inner exception is optional and is null when not given.
    /// </summary>
    public class SQLBackupReaderLoadException : Exception
    {
        public SQLBackupReaderLoadException(string message, Exception exception = null) : base(message, exception)
        {
        }
    }
}
