namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    using System;
    using System.Collections.Generic;
    using ZalriLio.BackupReaderInterfaces;

    /// <summary>
    /// Adds the tables and views that SQL Server 2008 brought (BackupSystemTableSql2008 and
    /// BackupViewTypesSql2008) and passes every 2005 table and view to the 2005 resolver.
    /// </summary>
    class Sql2008NameResolver : Sql2005NameResolver
    {
        private const string s_SchemaNameSQL2008 = "sys";

        /// <summary>
        /// Indexed by BackupSystemTableSql2008 minus SysFTStops.
        /// </summary>
        private static readonly string[] s_SystemTableNamesSQL2008 = { "sysftstops", "sysbinsubobjs", "syssoftobjrefs" };

        public Sql2008NameResolver(BackupViews backupViews) : base(backupViews)
        {
        }

        internal override ITableName GetTableName(int table)
        {
            if (table >= (int)BackupSystemTableSql2008.SysFTStops)
            {
                return new SCTableName(s_SchemaNameSQL2008, s_SystemTableNamesSQL2008[table - (int)BackupSystemTableSql2008.SysFTStops]);
            }
            return base.GetTableName(table);
        }

        internal override IList<int> GetDependentTables(string sql)
        {
            IList<int> tablesList = base.GetDependentTables(sql);
            string lower = sql.ToLower();
            for (int t = 0; t < s_SystemTableNamesSQL2008.Length; t++)
            {
                if (lower.Contains(s_SystemTableNamesSQL2008[t]))
                    tablesList.Add((int)BackupSystemTableSql2008.SysFTStops + t);
            }
            return tablesList;
        }

        internal override string GetViewName(int view)
        {
            switch ((BackupViewTypesSql2008)view)
            {
                case BackupViewTypesSql2008.TableTypes:
                    return "SC_CTB2008_table_types";
                case BackupViewTypesSql2008.SpatialIndexes:
                    return "SC_CTB2008_spatial_indexes";
                case BackupViewTypesSql2008.SpatialIndexTessellations:
                    return "SC_CTB2008_spatial_index_tessellations";
                case BackupViewTypesSql2008.Partitions:
                    return "SC_CTB2008_partitions";
                case BackupViewTypesSql2008.FullTextStopWords:
                    return "SC_CTB2008_fulltext_stopwords";
                case BackupViewTypesSql2008.FullTextStopLists:
                    return "SC_CTB2008_fulltext_stoplists";
                case BackupViewTypesSql2008.ChangeTrackingTables:
                    return "SC_CTB2008_change_tracking_tables";
                case BackupViewTypesSql2008.SqlExpressionDependencies:
                    return "SC_CTB2008_sql_expression_dependencies";
                default:
                    return base.GetViewName(view);
            }
        }

        /// <summary>
        /// The 2008 text of table types and partitions is the 2014 resolver's without the columns
        /// 2014 added (is_memory_optimized, database_fragment_id). The text of the other 2008 views
        /// is in no file: they throw NotSupportedException, as the 2005 resolver does for a view it
        /// does not know.
        /// </summary>
        internal override string GetSqlCmd(int view)
        {
            switch ((BackupViewTypesSql2008)view)
            {
                case BackupViewTypesSql2008.TableTypes:
                    m_BackupViews.CreateIndexOnTable(19, new[] { "id" });
                    m_BackupViews.CreateIndexOnTable(2, new[] { "depid", "class" });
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
		                                o.indepid AS type_table_object_id
	                             FROM sysscalartypes t
	                             LEFT JOIN syssingleobjrefs AS own ON own.depid = t.id AND own.class = 44 AND own.depsubid = 0	
	                             INNER JOIN syssingleobjrefs AS o ON o.depid = t.id AND o.class = 36 AND o.depsubid = 0
";
                case BackupViewTypesSql2008.Partitions:
                    return "CREATE VIEW " + GetViewName(view) + @" AS  
                                 SELECT rs.rowsetid AS partition_id,  
                                  rs.idmajor AS object_id,  
                                  rs.idminor AS index_id,  
                                  rs.numpart AS partition_number,  
                                  rs.rowsetid AS hobt_id,  
                                  rs.fgidfs AS filestream_filegroup_id,  
                                  rs.cmprlevel AS data_compression
                                 FROM sysrowsets rs 
                                WHERE  rs.ownertype = 1";
                case BackupViewTypesSql2008.SpatialIndexes:
                case BackupViewTypesSql2008.SpatialIndexTessellations:
                case BackupViewTypesSql2008.FullTextStopWords:
                case BackupViewTypesSql2008.FullTextStopLists:
                case BackupViewTypesSql2008.ChangeTrackingTables:
                case BackupViewTypesSql2008.SqlExpressionDependencies:
                    throw new NotSupportedException("The backup view " + GetViewName(view) + " is not available");
                default:
                    return base.GetSqlCmd(view);
            }
        }
    }
}
