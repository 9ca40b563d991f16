/*
 * Produces the CREATE VIEW text that rebuilds catalog views from the raw system tables in a
 * backup: table types, partitions, index columns, tables, objects, modules and indexes. GetSqlCmd
 * first reads the view id as a BackupViewTypesSql2008 value, then as a BackupViewTypesSql2005
 * value, and hands any id it does not handle to the base Sql2012NameResolver. Before returning its
 * SQL, most cases ask m_BackupViews to index the backing tables on the columns the view joins or
 * filters by. The Modules and Indexes cases call PopulateSQLSRC first. Views are named through
 * GetViewName and tables through GetTableName.
 */
namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// Overrides only GetSqlCmd; construction and every other member come from Sql2012NameResolver.
    /// </summary>
    internal class Sql2014NameResolver : Sql2012NameResolver
    {
        /// <summary>
        /// Passes backupViews to the base; the cases below reach it as m_BackupViews.
        /// </summary>
        public Sql2014NameResolver(BackupViews backupViews) : base(backupViews)
        {
        }

        /// <summary>
        /// Returns the CREATE VIEW statement for the given view id. Each case returns from inside
        /// its block, so at most one case runs per call.
        /// </summary>
        internal override string GetSqlCmd(int view)
        {
            // Tested first, so an id that matches a case here never reaches the
            // BackupViewTypesSql2005 switch below.
            switch ((BackupViewTypesSql2008) view)
            {
                // User-defined table types.
                case BackupViewTypesSql2008.TableTypes:
                    {
                        // The requested index columns mirror the join keys used below: id for the
                        // type row, and depid plus class for the reference joins.
                        m_BackupViews.CreateIndexOnTable(19, new[] {"id"});
                        m_BackupViews.CreateIndexOnTable(2, new[] {"depid", "class"});
                        // Rows come from sysscalartypes joined to syssingleobjrefs twice. The
                        // class 36 inner join links each type to the object given as
                        // type_table_object_id, so types without that link are dropped. The class
                        // 44 left join supplies principal_id and leaves it null when absent.
                        // is_nullable is 1 minus the status low bit, e.g. status 3 gives 0 and
                        // status 2 gives 1. is_memory_optimized tests bit 8 of the linked object's
                        // status2.
                        return "CREATE VIEW " + GetViewName(view) + @" AS SELECT 
                                        t.name AS name,
		                                t.xtype AS system_type_id,
		                                t.id AS user_type_id,
		                                t.schid AS schema_id,
		                                own.indepid AS principal_id,
		                                t.length AS max_length,
		                                t.prec AS precision,
		                                t.scale AS scale,
		                                t.collationid AS collation_id,
		                                (1 - (t.status & 1)) AS is_nullable,
		                                1 AS is_user_defined,
		                                0 AS is_assembly_type,
		                                0 AS default_object_id,
		                                0 AS rule_object_id,
		                                1 AS is_table_type,
		                                o.indepid AS type_table_object_id,
		                                ((obj.status2 & 8) =  8) AS is_memory_optimized
	                             FROM sysscalartypes t
	                             LEFT JOIN syssingleobjrefs AS own ON own.depid = t.id AND own.class = 44 AND own.depsubid = 0	
	                             INNER JOIN syssingleobjrefs AS o ON o.depid = t.id AND o.class = 36 AND o.depsubid = 0
	                             INNER JOIN sysschobjs obj ON o.indepid = obj.id
";
                    }
                // Partitions view: only sysrowsets rows with ownertype 1, and no extra index is
                // requested. partition_id and hobt_id both carry rowsetid.
                case BackupViewTypesSql2008.Partitions:
                    {
                        return "CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT rs.rowsetid AS partition_id,  
                                  rs.idmajor AS object_id,  
                                  rs.idminor AS index_id,  
                                  rs.numpart AS partition_number,  
                                  rs.rowsetid AS hobt_id,  
                                  rs.fgidfs AS filestream_filegroup_id,  
                                  rs.cmprlevel AS data_compression,  
                                  rs.dbfragid AS database_fragment_id    
                                 FROM sysrowsets rs 
                                WHERE  rs.ownertype = 1";
                    }
            }
            // The same int is now read as a BackupViewTypesSql2005 value.
            switch ((BackupViewTypesSql2005) view)
            {
                // Columns of each index.
                case BackupViewTypesSql2005.IndexColumns:
                    {
                        // Index on the three columns the view exposes as object_id, index_id and
                        // index_column_id.
                        m_BackupViews.CreateIndexOnTable(34, new[] {"idmajor", "idminor", "subid"});
                        // Keeps rows with bit 2 of status set. It then drops included columns (bit
                        // 16) of objects whose status2 has bit 8 set, the bit read as
                        // is_memory_optimized elsewhere here. For example, status 18 on such an
                        // object is excluded while status 2 is kept. The inner join also drops
                        // index columns with no matching sysschobjs row.
                        return "CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT 
                                        sic.idmajor AS object_id,  
                                        sic.idminor AS index_id,  
                                        sic.subid AS index_column_id,  
                                        sic.intprop AS column_id,  
                                        sic.tinyprop1 AS key_ordinal,  
                                        sic.tinyprop2 AS partition_ordinal,  
                                        ((sic.status & 4)=4) AS is_descending_key,  
                                        ((sic.status & 16)=16) AS is_included_column  
                                     FROM sysiscols sic  
	                                 INNER JOIN sysschobjs obj ON obj.id = sic.idmajor
                                     WHERE ((sic.status & 2) <> 0) 
		                             AND (sic.status & 16 = 0 OR obj.status2 & 8 = 0)

";
                    }
                // Tables view, built on top of the Objects view rather than directly on
                // sysschobjs.
                case BackupViewTypesSql2005.Tables:
                    {
                        // GetView supplies the Objects view, whose ViewName is placed in the FROM
                        // clause below.
                        BackupView objectsView = m_BackupViews.GetView((int) BackupViewTypesSql2005.Objects);
                        m_BackupViews.CreateIndexOnTable(16, new[] {"id", "indid"});
                        m_BackupViews.CreateIndexOnTable(2, new[] {"depid", "class"});

                        // Keeps only type 'U ' rows; type codes are two characters, so the
                        // trailing space matters. The three left joins keep tables that lack a
                        // match: lob_data_space_id falls back to 0 via ifnull, while
                        // filestream_data_space_id and text_in_row_limit stay null. is_filetable
                        // is fixed at 0.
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
                                      0 as is_filetable,
                                      o.is_memory_optimized as is_memory_optimized,
                                      o.durability_option as durability_option

                                     FROM " + objectsView.ViewName + @" o  
                                     LEFT JOIN sysidxstats lob ON lob.id = o.object_id AND lob.indid <= 1  
                                     LEFT JOIN syssingleobjrefs rfs ON rfs.depid = o.object_id AND rfs.class = 42 AND rfs.depsubid = 0   
                                     LEFT JOIN syssingleobjrefs ds ON ds.depid = o.object_id AND ds.class = 8 AND ds.depsubid <= 1  
                                     WHERE o.type = 'U '";
                    }
                // Object catalog view built straight over sysschobjs.
                case BackupViewTypesSql2005.ObjectsDollar:
                    {
                        // Several column sets on the same table id are indexed, covering lookups
                        // by id, type with status, name, and class columns.
                        m_BackupViews.CreateIndexOnTable(10, new[] {"id"});
                        m_BackupViews.CreateIndexOnTable(10, new[] {"type", "status"});
                        m_BackupViews.CreateIndexOnTable(10, new[] {"name"});
                        m_BackupViews.CreateIndexOnTable(10, new[] {"id", "type"});
                        m_BackupViews.CreateIndexOnTable(10, new[] {"id", "nsclass", "pclass"});
                        m_BackupViews.CreateIndexOnTable(2, new[] {"depid", "class"});
                        // Each flag turns one status bit into 0 or 1, and several aliases read the
                        // same bit; e.g. 256 feeds lock_on_bulk_load, is_disabled,
                        // is_auto_executed and is_activation_enabled. The two referential actions
                        // are two-bit fields. Status 8192 gives 8192/4096 & 3 = 2 for update and
                        // 8192/16384 & 3 = 0 for delete. principal_id comes from a class 97 left
                        // join and is null when missing. Only rows with nsclass 0 and pclass 1 are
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
	                                    ((scho.status&(33554432))=33554432) AS large_value_types_out_of_row,
                                        ((scho.status2&(8))=8) AS is_memory_optimized,
                                        ((scho.status2&(64))=64) AS durability_option
                                    FROM sysschobjs scho
                                    LEFT OUTER JOIN syssingleobjrefs sor ON sor.depid = scho.id AND sor.class = 97 AND sor.depsubid = 0
                                    WHERE scho.nsclass = 0 AND scho.pclass=1
                                    ";
                    }
                // Module definitions and options.
                case BackupViewTypesSql2005.Modules:
                    {
                        // Called before the statement is returned; the view below left-joins the
                        // SqlSRC table for definition and imageval.
                        PopulateSQLSRC();
                        m_BackupViews.CreateIndexOnTable(10, new[] {"id"});
                        m_BackupViews.CreateIndexOnTable(10, new[] {"id", "pclass", "type"});
                        m_BackupViews.CreateIndexOnTable(2, new[] {"depid", "class"});
                        m_BackupViews.CreateIndexOnTable(12, new[] {"id", "number"});
                        // Gives one row per object with pclass other than 100 that is a trigger,
                        // has one of the listed type codes, or is 'R ' or 'D ' with pid 0.
                        // definition comes from the SqlSRC row with number 0 and is null when none
                        // exists. uses_native_compilation reads bit 512 only for type 'P ' and is
                        // 0 for every other type. execute_as_principal_id comes from a class 22
                        // reference.
                        return "CREATE VIEW " + GetViewName(view) + @" AS  
                                     SELECT o.id AS object_id, 
                                      c.text AS definition,
                                      c.imageval AS imageval,
                                      ((o.status & 262144)=262144) AS uses_ansi_nulls, 
                                      ((o.status & 524288)=524288) AS uses_quoted_identifier,  
                                      (CASE WHEN o.type='P ' THEN (o.status & 512)=512 ELSE 0 END) AS uses_native_compilation,
                                      ((o.status & 131072)=131072) AS is_schema_bound, 
                                      ((o.status & 1048576)=1048576) AS uses_database_collation,  
                                      ((o.status & 4194304)=4194304) AS is_recompiled,    
                                      ((o.status & 2097152)=2097152) AS null_on_null_input, 
                                      x.indepid AS execute_as_principal_id   
                                     FROM sysschobjs o  
                                     LEFT JOIN syssingleobjrefs x ON x.depid = o.id AND x.class = 22 AND x.depsubid = 0
                                     LEFT JOIN " + GetTableName((int) BackupSystemTableSql2005.SqlSRC).Name + @" c ON c.id = o.id AND c.number = 0
                                     WHERE o.pclass <> 100  
                                      AND (o.type = 'TR'  
                                       OR (o.type IN ('P ','V ','FN','IF','TF','RF','IS'))  
                                      OR (o.type IN ('R ','D ') AND o.pid = 0))";
                    }
                // Index definitions.
                case BackupViewTypesSql2005.Indexes:
                    {
                        // Called before the statement is built, as in the Modules case.
                        PopulateSQLSRC();
                        m_BackupViews.CreateIndexOnTable(16, new[] {"id", "indid", "type"});
                        m_BackupViews.CreateIndexOnTable(41, new[] {"id"});
                        // Only rows with status bit 1 set. data_space_id prefers the class 7
                        // reference and otherwise falls back to 1 - (status & 256)/256, so a set
                        // bit 256 gives 0 and a clear one gives 1. allow_row_locks and
                        // allow_page_locks are inverted bits in the same way. filter_definition is
                        // the text from table 41 with valclass 66 and number equal to the index
                        // id, and is returned only when bit 131072 (has_filter) is set; otherwise
                        // it is null.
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
                                      ((i.status & 8388608)=8388608) AS incremental,
                                      i.intprop AS bucket_count
                                      FROM sysidxstats i  
                                 	  LEFT JOIN " + GetTableName((int) BackupSystemTableSql2005.SysSingleObjRefs).Name + @" ds ON ds.depid = i.id AND ds.class = 7 AND ds.depsubid = i.indid	-- SRC_INDEXTODS
                                      LEFT JOIN " + GetTableName(41).Name + @" ss
                                      ON ss.id = i.id AND ss.number = i.indid AND ss.valclass=66 
                                      WHERE (i.status & 1) <> 0";
                    }
            }
            // Ids matching neither switch are resolved by Sql2012NameResolver.
            return base.GetSqlCmd(view);
        }
    }
}
