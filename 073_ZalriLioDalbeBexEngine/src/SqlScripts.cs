/*
 * Builds the T-SQL text that reads a SQL Server database's schema, security, full-text, CLR,
 * Service Broker and partition metadata, with one static method for each kind of object. Many
 * methods take the server's major version and choose between two texts: one written against the
 * older system tables such as sysobjects, syscolumns and sysusers (versions below 9), and one
 * written against the sys.* catalog views. Some methods also branch on version 7 versus 8, or on
 * an includeSystemObjects flag. The methods keep no state and open no connection; they only return
 * strings, and whoever runs them reads the rows by the column aliases set here. Where both
 * branches exist they mostly share alias names and fill missing data with constant placeholders,
 * though several column sets differ by version. For versions with no equivalent, two methods
 * return an empty string and one throws.
 */
using System;

#pragma warning disable 1591

/// <summary>
/// The class is abstract and has only a private constructor, so nothing can create an instance and
/// no class outside it can derive from it. Every member is static and reached through the type
/// name. No member shares data with another, so the methods may be called in any order.
/// </summary>
internal abstract class SqlScripts
{
    /// <summary>
    /// Exists only to remove the default public constructor; the class has no fields, so there is
    /// nothing to initialise.
    /// </summary>
    private SqlScripts()
    {
    }

    /// <summary>
    /// Returns one query listing every column of the selected tables, one row per column, with
    /// type, length, precision, identity, computed, default, rule, full-text and collation details.
    /// The text is assembled from fragments because the select list, the FROM clause and the filter
    /// all depend on the two arguments. majorVersion picks the system-table text (below 9) or the
    /// catalog-view text, and includeSystemObjects widens the set of tables read.
    /// </summary>
    internal static string GetTableColumnsQuery(int majorVersion, bool includeSystemObjects)
    {
        // The StringBuilder collects fragments in the order the statement needs: select list,
        // version-specific columns, FROM, WHERE, optional filter, then ORDER BY. Appending them in
        // any other order would produce invalid SQL.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Anything below 9 reads syscolumns, systypes, sysobjects and sysusers. This branch names
        // owners TableOwner and TypeOwner and returns DRIDefaultName, while the catalog-view
        // branch uses SchemaName, TypeSchemaName and IsBoundDefault, so a reader must choose
        // column names by version.
        if (majorVersion < 9)
        {
            // Length is halved for nchar and nvarchar base types, so a syscolumns length of 80
            // reports 80 / 2 = 40. IdentitySeed is cast to DECIMAL(38) in both branches, and is 0
            // for non-identity columns, so it has one numeric type whatever the seed. When the
            // column's cdefault object is a default constraint, DefaultName is NULL and
            // DRIDefaultName holds the constraint name; otherwise DefaultName is built from the
            // bound default's owner and name.
            builder.Append("\r\nSELECT sysobjects.name AS TableName,\r\nsysusers.name AS TableOwner,\r\nc.name AS ColumnName,\r\nc.colid AS ColumnID,\r\nst.name AS TypeName,\r\nCASE WHEN bt.name IN (N\'nchar\', N\'nvarchar\') THEN c.length/2 ELSE c.length END AS Length,\r\nColumnProperty(c.id, c.name, N\'Precision\') AS [Precision], \r\nColumnProperty(c.id, c.name, N\'Scale\') AS Scale, \r\nCONVERT(bit, ColumnProperty(c.id, c.name, N\'IsIdentity\')) AS [Identity], \r\nbt.name AS BaseTypeName, \r\nCONVERT(bit, c.iscomputed) AS IsComputed, \r\nCONVERT(bit, ColumnProperty(c.id, c.name, N\'IsIdNotForRepl\')) AS NotForReplication,\r\nCONVERT(bit,ColumnProperty(c.id, c.name, N\'AllowsNull\')) AS AllowNulls,\r\nCASE WHEN (ColumnProperty(c.id, c.name, N\'IsIdentity\') <> 0) THEN CAST(IDENT_SEED(\'[\' + sysusers.name + \'].[\' + sysobjects.name + \']\') AS DECIMAL(38)) ELSE CAST(0 as DECIMAL(38)) END AS IdentitySeed,\r\nCASE WHEN (ColumnProperty(c.id, c.name, N\'IsIdentity\') <> 0) THEN IDENT_INCR(\'[\' + sysusers.name + \'].[\' + sysobjects.name + \']\') ELSE 0 END AS IdentityIncrement,\r\nCASE WHEN (OBJECTPROPERTY(c.cdefault, N\'IsDefaultCnst\') <> 0) THEN NULL ELSE USER_NAME(d.uid) + N\'.\' + d.name END AS DefaultName,\r\nc.cdefault AS DefaultTextID,\r\nUSER_NAME(st.uid) AS TypeOwner,\r\nUSER_NAME(r.uid) + N\'.\' + r.name AS RuleName,\r\nCASE WHEN (OBJECTPROPERTY(c.cdefault, N\'IsDefaultCnst\')<>0) THEN OBJECT_NAME(c.cdefault) ELSE NULL END AS DRIDefaultName,\r\nc.cdefault AS defaultid,\r\nCONVERT(bit, COLUMNPROPERTY(c.id, c.name, N\'IsFullTextIndexed\')) AS FullTextIndexed,\r\ncc.text AS ComputedText,\r\nCONVERT(bit, ColumnProperty(sysobjects.id, c.name, N\'IsRowGuidCol\')) AS IsRowGuidCol\r\n");
            // Version 8 supplies collation, full-text language, and the full-text type column
            // taken from the ftjoin derived table.
            if (majorVersion > 7)
            {
                builder.Append("\r\n,c.collation AS Collation,\r\nc.language AS FullTextLanguage,\r\nftjoin.name AS FullTextTypeColumn\r\n");
            }
            else
            {
                // Version 7 and below get constant placeholders under the same three aliases: an
                // empty Collation, 0 for FullTextLanguage and NULL for FullTextTypeColumn. The
                // column names are therefore identical for both old versions.
                builder.Append(", \'\' AS Collation, 0 AS FullTextLanguage, null AS FullTextTypeColumn ");
            }
            // The FROM clause is the same for every version below 9 and always includes the ftjoin
            // derived table, which matches sysdepends rows whose column is flagged
            // IsTypeForFullTextBlob and links them by table id and column id. WITH (NOLOCK) reads
            // the catalog at read-uncommitted isolation, so rows may reflect uncommitted changes
            // but the query does not wait on locks. Only objects whose IsTable property is 1 pass
            // the WHERE.
            builder.Append("\r\nFROM \r\ndbo.syscolumns c  WITH (NOLOCK) INNER JOIN dbo.systypes st ON st.xusertype = c.xusertype \r\nINNER JOIN dbo.systypes bt WITH (NOLOCK) ON bt.xusertype = c.xtype \r\nINNER JOIN dbo.sysobjects  WITH (NOLOCK) ON sysobjects.id=c.id \r\nLEFT JOIN dbo.sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid \r\nLEFT JOIN dbo.sysobjects d  WITH (NOLOCK) ON d.id=c.cdefault\r\nLEFT JOIN dbo.sysobjects r  WITH (NOLOCK) on r.id = c.domain\r\nLEFT JOIN dbo.syscomments cc  WITH (NOLOCK) ON cc.id=sysobjects.id AND cc.number=c.colid\r\n\r\nLEFT JOIN\r\n\r\n(SELECT ftdep.id, ftdep.number, ftcol2.name FROM\r\nsysdepends ftdep\r\nLEFT JOIN syscolumns ftcol2 ON ftcol2.colid=ftdep.depnumber\r\n\r\nWHERE COLUMNPROPERTY(ftdep.id, ftcol2.name, \'IsTypeForFullTextBlob\')=1\r\nAND\r\nftdep.id=ftdep.depid\r\nAND\r\nftdep.id=ftcol2.id\r\n)\r\nftjoin ON ftjoin.id=c.id AND ftjoin.number=c.colid AND ftjoin.id=c.id\r\n\r\n\r\nWHERE ObjectProperty(c.id,\'IsTable\')=1");
            // Without system objects an extra condition drops system tables; with them the WHERE
            // stays at the IsTable test alone.
            if (!includeSystemObjects)
            {
                builder.Append(" AND ObjectProperty(c.id,\'IsSystemTable\')=0 ");
            }
            // Rows are grouped by table name and owner and, within a table, sorted by colid, so
            // each table's columns are contiguous and in column-id order.
            builder.Append("ORDER BY sysobjects.name, sysusers.name, c.colid\r\n");
        }
        else
        {
            // The catalog-view text guards the halving with max_length >= 0, so a max_length of -1
            // stays -1 rather than becoming -1 / 2 = 0 under integer division; an nvarchar with
            // max_length 100 reports 50. basetypes is joined on system_type_id with the extra
            // condition system_type_id = user_type_id. Because user_type_id is the key of
            // sys.types, this yields at most one base-type row per column. IsBoundDefault is 1
            // only when the default object's parent_object_id is 0; a column with no default
            // object gets NULL there and falls to 0.
            builder.Append("\r\nSELECT t.name AS TableName, \r\nsc.name AS SchemaName, \r\nc.name AS ColumnName, \r\nc.column_id AS ColumnID, \r\nc.precision AS [Precision],\r\ntypes.name AS TypeName,\r\nbasetypes.name AS BaseTypeName,\r\nst.name AS TypeSchemaName,\r\nCASE WHEN c.max_length>=0 AND types.name IN (N\'nchar\', N\'nvarchar\') THEN c.max_length/2 ELSE c.max_length END AS Length,\r\nc.scale AS Scale,\r\nCONVERT(bit, c.is_identity) AS [Identity],\r\nCONVERT(bit, c.is_computed) AS [IsComputed],\r\nCONVERT(bit, ISNULL(ic.is_not_for_replication,0)) AS NotForReplication,\r\nCAST(ISNULL(ic.seed_value,0) AS DECIMAL(38)) AS IdentitySeed,\r\nISNULL(ic.increment_value,0) AS IdentityIncrement,\r\nCONVERT(bit, c.is_nullable) AS AllowNulls,\r\nc.default_object_id AS DefaultTextID,\r\nds.name AS DefaultName,\r\nc.default_object_id AS defaultid,\r\ndsc.name AS DefaultSchemaName,\r\nCONVERT(bit, CASE ds.parent_object_id WHEN 0 THEN 1 ELSE 0 END) AS IsBoundDefault,\r\nrs.name AS RuleName,\r\nrsc.name AS RuleSchemaName,\r\nCONVERT(bit, CASE WHEN fi.language_id IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,\r\ncc.definition AS ComputedText,\r\nc.is_rowguidcol AS IsRowGuidCol,\r\nc.collation_name AS Collation,\r\nfi.language_id AS FullTextLanguage,\r\nfisc.name AS FullTextTypeColumn,\r\nc.is_xml_document AS XMLDocument,\r\nxscs.name AS XMLCollection,\r\nxsc.name AS XMLCollectionSchemaName,\r\nt.type AS type,\r\nCONVERT(bit, ISNULL(cc.is_persisted, 0)) AS [IsPersisted]\r\nFROM \r\nsys.columns c INNER JOIN sys.objects t WITH (NOLOCK) ON c.object_id=t.object_id\r\nLEFT JOIN sys.schemas sc WITH (NOLOCK) ON t.schema_id=sc.schema_id\r\nLEFT JOIN sys.types basetypes WITH (NOLOCK) ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id\r\nLEFT JOIN sys.types types WITH (NOLOCK) ON c.user_type_id=types.user_type_id\r\nLEFT JOIN sys.schemas st WITH (NOLOCK) ON st.schema_id=types.schema_id\r\nLEFT JOIN sys.identity_columns ic WITH (NOLOCK) ON ic.object_id=c.object_id AND ic.column_id=c.column_id\r\nLEFT JOIN sys.objects ds WITH (NOLOCK) ON ds.object_id=c.default_object_id\r\nLEFT JOIN sys.objects rs WITH (NOLOCK) ON rs.object_id=c.rule_object_id\r\nLEFT JOIN sys.fulltext_index_columns fi WITH (NOLOCK) ON fi.object_id=c.object_id AND fi.column_id=c.column_id\r\nLEFT JOIN sys.columns fisc WITH (NOLOCK) ON fi.type_column_id = fisc.column_id AND fisc.object_id=c.object_id\r\nLEFT JOIN sys.computed_columns cc WITH (NOLOCK) ON cc.object_id=c.object_id AND cc.column_id=c.column_id\r\nLEFT JOIN sys.schemas dsc WITH (NOLOCK) ON dsc.schema_id=ds.schema_id\r\nLEFT JOIN sys.schemas rsc WITH (NOLOCK) ON rsc.schema_id=rs.schema_id\r\nLEFT JOIN sys.xml_schema_collections xscs WITH (NOLOCK) ON xscs.xml_collection_id=c.xml_collection_id\r\nLEFT JOIN sys.schemas xsc WITH (NOLOCK) ON xsc.schema_id=xscs.schema_id\r\n");
            // In this branch system objects are governed by the type list rather than by a
            // property test: the flag adds 'S' to the types 'U', 'FT' and 'TF', so system tables
            // join the result.
            if (includeSystemObjects)
            {
                builder.Append("WHERE t.type IN (\'U\', \'FT\', \'TF\', \'S\')");
            }
            else
            {
                builder.Append("WHERE t.type IN (\'U\', \'FT\', \'TF\')");
            }
            // Catalog-view rows are ordered by object_id and column_id, not by name. A table's
            // columns stay contiguous, but tables come in id order rather than alphabetically as
            // in the older branch.
            builder.Append("\r\nORDER BY c.object_id, c.column_id");
        }
        return builder.ToString();
    }

    /// <summary>
    /// Returns the query listing each index key column with the index's flags, file group, parent
    /// object and fill factor, one row per index and column. Below 9 it reads sysindexes,
    /// sysindexkeys and syscolumns and reports a Statistics flag from INDEXPROPERTY. From 9 it
    /// reads sys.indexes and sys.index_columns and sets Statistics to a constant 0; statistics then
    /// come from GetStatisticsQuery, which has text only from version 9.
    /// </summary>
    internal static string GetIndexesQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // Several flags come from bit tests on sysindexes.status: each CASE ANDs status with a
            // mask and reports 1 when any masked bit is set and 0 otherwise, under the alias that
            // names the flag. The other flags use INDEXPROPERTY or OBJECTPROPERTY, and each is
            // converted to bit. The select list ends with ColumnName and a trailing comma because
            // the next step appends the Descending column.
            query = "\r\nSELECT \r\nCONVERT(bit, INDEXPROPERTY(sysindexes.id, sysindexes.name, N\'IsClustered\')) AS [Clustered],\r\nCONVERT(bit, INDEXPROPERTY(sysindexes.id, sysindexes.name, N\'IsUnique\')) AS [Unique],\r\nCONVERT(bit, CASE WHEN (sysindexes.status & 4096)=0 THEN 0 ELSE 1 END) AS UniqueConstraint,\r\nCONVERT(bit, CASE WHEN (sysindexes.status & 2048)=0 THEN 0 ELSE 1 END) AS [Primary],\r\nCONVERT(bit, CASE WHEN (sysindexes.status & 0x1000000)=0 THEN 0 ELSE 1 END) AS NoRecompute,\r\nCONVERT(bit, CASE WHEN (sysindexes.status & 0x1)=0 THEN 0 ELSE 1 END) AS IgnoreDupKey,\r\nCONVERT(bit, INDEXPROPERTY(sysindexes.id, sysindexes.name, N\'IsPadIndex\')) AS IsPadIndex,\r\nCONVERT(bit, OBJECTPROPERTY(sysindexes.id, N\'IsTable\')) AS IsTable,\r\nCONVERT(bit, OBJECTPROPERTY(sysindexes.id, N\'IsView\')) AS IsView,\r\nCONVERT(bit, INDEXPROPERTY(sysindexes.id, sysindexes.name, N\'IsFulltextKey\')) AS FullTextKey,\r\nCONVERT(bit, INDEXPROPERTY(sysindexes.id, sysindexes.name, N\'IsStatistics\')) AS [Statistics],\r\nsysfilegroups.groupname AS FileGroup,\r\nsysobjects.name AS ParentName, \r\nsysusers.name AS ParentOwner, \r\nsysindexes.name AS IndexName, \r\nsysindexes.OrigFillFactor AS [FillFactor], \r\nsysindexes.status, \r\nsyscolumns.name AS ColumnName,";
            // Version 8 asks INDEXKEY_PROPERTY whether the key at each keyno position is
            // descending, and ISNULL turns a NULL answer into 0. Version 7 and below report every
            // key as ascending with a constant 0.
            if (majorVersion > 7)
            {
                query += "\r\nCONVERT(bit, ISNULL(INDEXKEY_PROPERTY(syscolumns.id, sysindexkeys.indid, keyno, \'IsDescending\'),0)) AS Descending\r\n";
            }
            else
            {
                query += "\r\nCONVERT(bit, 0) AS Descending\r\n";
            }
            // The filter keeps only indexes on tables or views and drops system tables,
            // auto-created statistics, hypothetical indexes and sysindexes rows with no name.
            // Ordering by object id, index name and keyno delivers each index's key columns
            // together and in key order, so reading rows in sequence rebuilds each index's column
            // list.
            query += "\r\nFROM sysindexes  WITH (NOLOCK) \r\nINNER JOIN sysindexkeys WITH (NOLOCK)  ON sysindexes.indid=sysindexkeys.indid AND sysindexkeys.id=sysindexes.id \r\nINNER JOIN syscolumns WITH (NOLOCK)  ON syscolumns.colid=sysindexkeys.colid AND syscolumns.id=sysindexes.id \r\nINNER JOIN sysobjects WITH (NOLOCK)  ON sysobjects.id=sysindexes.id \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid\r\nLEFT JOIN sysfilegroups WITH (NOLOCK) ON sysfilegroups.groupid=sysindexes.groupid \r\nWHERE \r\n(OBJECTPROPERTY(sysindexes.id,\'IsTable\')=1 OR OBJECTPROPERTY(sysindexes.id, \'IsView\')=1)\r\nAND ObjectProperty(sysindexes.id,\'IsSystemTable\')=0 AND \r\nINDEXPROPERTY(sysindexes.id, sysindexes.name, N\'IsAutoStatistics\')=0\r\nAND INDEXPROPERTY(sysindexes.id, sysindexes.name, N\'IsHypothetical\')=0\r\nAND sysindexes.name IS NOT NULL\r\nORDER BY sysindexes.id, sysindexes.name, sysindexkeys.keyno\r\n";
        }
        else
        {
            // Clustered is 1 for index type 1 and Xml is 1 for type 3; index types 0 to 3 pass the
            // filter, on objects of type 'U', 'V' or 'TF'. NoRecompute is read through the
            // sys.stats join on the same object and index name. The two sys.xml_indexes joins let
            // an XML index report the name of the index it uses. Ordering by SecondaryXmlType puts
            // rows where it is NULL first, including every non-XML index because x finds no row,
            // since SQL Server sorts NULL first in ascending order.
            query = "\r\n\t\t\t\tSELECT \r\nCONVERT(bit, CASE i.type WHEN 1 THEN 1 ELSE 0 END) AS [Clustered],\r\nCONVERT(bit, CASE i.type WHEN 3 THEN 1 ELSE 0 END) AS Xml,\r\ni.is_unique AS [Unique],\r\nic.is_included_column AS [Included],\r\ni.is_unique_constraint AS UniqueConstraint,\r\ni.is_primary_key AS [Primary],\r\ni.ignore_dup_key AS IgnoreDupKey,\r\ni.is_padded AS IsPadIndex,\r\nCONVERT(bit, CASE WHEN o.type=\'U\' THEN 1 ELSE 0 END) AS IsTable,\r\nCONVERT(bit, CASE WHEN o.type=\'V\' THEN 1 ELSE 0 END) AS IsView,\r\nCONVERT(bit, INDEXPROPERTY(i.object_id, i.name, N\'IsFulltextKey\')) AS FullTextKey,\r\nfg.name AS FileGroup,\r\no.name AS ParentName,\r\nos.name AS SchemaName,\r\ni.name AS IndexName,\r\ni.fill_factor AS [FillFactor],\r\nc.name AS ColumnName,\r\nic.is_descending_key AS Descending,\r\nCONVERT (bit, 0) AS [Statistics],\r\nno_recompute AS NoRecompute,\r\ni.data_space_id,\r\nfg.type AS dataspacetype,\r\ni.index_id AS indexid,\r\nx.using_xml_index_id AS [UsingIndex],\r\nxi.name AS [UsingIndexName],\r\nx.secondary_type AS [SecondaryXmlType],\r\nic.key_ordinal,\r\nic.partition_ordinal,\r\ni.allow_row_locks,\r\ni.allow_page_locks,\r\ni.is_disabled\r\n\r\nFROM sys.indexes i WITH (NOLOCK)\r\nLEFT JOIN sys.data_spaces fg WITH (NOLOCK) ON fg.data_space_id=i.data_space_id\r\nLEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=i.object_id\r\nLEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id\r\nLEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.object_id=i.object_id AND ic.index_id=i.index_id\r\nLEFT JOIN sys.columns c WITH (NOLOCK) on c.object_id=ic.object_id AND c.column_id=ic.column_id\r\nLEFT JOIN sys.stats s WITH (NOLOCK) on s.object_id=i.object_id AND s.name=i.name\r\nLEFT JOIN sys.xml_indexes x WITH (NOLOCK) on i.object_id=x.object_id AND i.index_id=x.index_id\r\nLEFT JOIN sys.xml_indexes xi WITH (NOLOCK) on i.object_id=xi.object_id AND x.using_xml_index_id = xi.index_id\r\nWHERE \r\ni.type IN (0, 1, 2, 3)\r\nAND o.type IN (\'U\', \'V\', \'TF\')\r\nORDER BY i.object_id, SecondaryXmlType, i.name, ic.key_ordinal\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns user-created statistics as rows shaped like the catalog-view index rows. Its 26
    /// columns carry the same aliases, in the same order, as the first 26 columns of
    /// GetIndexesQuery, with constants for facts that only indexes have, so one reader can load
    /// both result sets. Statistics is 1 here and 0 in the index query, which separates the two
    /// kinds.
    /// </summary>
    internal static string GetStatisticsQuery(int majorVersion)
    {
        string query;
        // Only versions 9 and above get a text. Older versions receive an empty string, whereas
        // GetServiceBindingsQuery throws for the same range.
        if (majorVersion >= 9)
        {
            // FileGroup and dataspacetype are the constant N'PRIMARY', FillFactor is 0,
            // data_space_id is 1 and the UsingIndex columns are NULL; i.stats_id is returned as
            // indexid. The WHERE keeps rows with user_created = 1 on 'U', 'V' and 'TF' objects.
            // Ordering by object and statistics name keeps each statistics object's columns
            // together.
            query = "\r\nSELECT \r\nCONVERT(bit, 0) AS [Clustered],\r\nCONVERT(bit, 0) AS Xml,\r\nCONVERT(bit, 0) AS [Unique],\r\nCONVERT(bit, 0) AS [Included],\r\nCONVERT(bit, 0) AS UniqueConstraint,\r\nCONVERT(bit, 0) AS [Primary],\r\nCONVERT(bit, 0) AS IgnoreDupKey,\r\nCONVERT(bit, 0) AS IsPadIndex,\r\nCONVERT(bit, CASE WHEN o.type=\'U\' THEN 1 ELSE 0 END) AS IsTable,\r\nCONVERT(bit, CASE WHEN o.type=\'V\' THEN 1 ELSE 0 END) AS IsView,\r\nCONVERT(bit, INDEXPROPERTY(i.object_id, i.name, N\'IsFulltextKey\')) AS FullTextKey,\r\nN\'PRIMARY\' AS FileGroup,\r\no.name AS ParentName,\r\nos.name AS SchemaName,\r\ni.name AS IndexName,\r\n0 AS [FillFactor],\r\nc.name AS ColumnName,\r\nCONVERT(bit, 0) AS Descending,\r\nCONVERT (bit, 1) AS [Statistics],\r\nno_recompute AS NoRecompute,\r\n1 as data_space_id,\r\nN\'PRIMARY\' AS dataspacetype,\r\ni.stats_id AS indexid,\r\nnull AS [UsingIndex],\r\nnull AS [UsingIndexName],\r\nnull AS [SecondaryXmlType]\r\n\r\nFROM sys.stats i WITH (NOLOCK)\r\nLEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=i.object_id\r\nLEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id\r\nLEFT JOIN sys.stats_columns ic WITH (NOLOCK) ON ic.object_id=i.object_id AND ic.stats_id=i.stats_id\r\nLEFT JOIN sys.columns c WITH (NOLOCK) on c.object_id=ic.object_id AND c.column_id=ic.column_id\r\nWHERE o.type IN (\'U\', \'V\', \'TF\') AND\r\ni.user_created=1\r\nORDER BY i.object_id, i.name";
        }
        else
        {
            return "";
        }

        return query;
    }

    /// <summary>
    /// Returns one row per column pair of every foreign key, naming the referencing table and
    /// column, the referenced table and column, the constraint, and its disabled, replication and
    /// trust flags.
    /// </summary>
    internal static string GetForeignKeysQuery(int majorVersion)
    {
        string query;
        // The two branches differ in the cascade columns. The system-table text returns
        // IsUpdateCascade and IsDeleteCascade as bits, while the catalog-view text returns the raw
        // UpdateReferentialAction and DeleteReferentialAction values, so a reader must branch on
        // version here.
        if (majorVersion < 9)
        {
            // ISNULL turns a NULL cascade property into 0. Rows are ordered by constraint name and
            // then keyno, so a key from columns (A, B) to (X, Y) yields the A-to-X row followed by
            // the B-to-Y row, keeping each pair aligned. Owners come from LEFT JOINs, so a missing
            // sysusers row gives a NULL owner rather than dropping the key.
            query = "\r\nSELECT fs.name AS TableName, \r\nfsysusers.name AS TableOwner, \r\nrs.name AS ReferencedTableName, \r\nrsysusers.name AS ReferencedTableOwner, \r\ncs.name AS ConstraintName, \r\nfc.name AS FieldName,\r\nrc.name AS ReferencedFieldName,\r\nCONVERT(bit, OBJECTPROPERTY(constid, \'CnstIsDisabled\')) AS Disabled,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(constid, \'CnstIsUpdateCascade\'),0)) AS IsUpdateCascade,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(constid, \'CnstIsDeleteCascade\'),0)) AS IsDeleteCascade,\r\nCONVERT(bit, OBJECTPROPERTY(constid, \'CnstIsNotRepl\')) AS IsNotForReplication,\r\nCONVERT(bit, OBJECTPROPERTY(constid, \'CnstIsNotTrusted\')) AS WithNoCheck\r\n\r\nFROM sysforeignkeys  WITH (NOLOCK) \r\nINNER JOIN sysobjects fs WITH (NOLOCK)  on sysforeignkeys.fkeyid=fs.id \r\nINNER JOIN sysobjects rs WITH (NOLOCK)  ON sysforeignkeys.rkeyid=rs.id \r\nINNER JOIN sysobjects cs WITH (NOLOCK)  ON sysforeignkeys.constid=cs.id \r\nLEFT JOIN sysusers fsysusers WITH (NOLOCK)  ON fsysusers.uid=fs.uid \r\nLEFT JOIN sysusers rsysusers WITH (NOLOCK)  ON rsysusers.uid=rs.uid\r\nINNER JOIN syscolumns fc WITH (NOLOCK)  ON sysforeignkeys.fkey=fc.colid AND sysforeignkeys.fkeyid=fc.id\r\nINNER JOIN syscolumns rc WITH (NOLOCK)  ON sysforeignkeys.rkey=rc.colid AND sysforeignkeys.rkeyid=rc.id\r\nORDER BY cs.name, sysforeignkeys.keyno\r\n";
        }
        else
        {
            // Here the same pairing comes from sys.foreign_key_columns, ordered by
            // constraint_column_id. The owner aliases keep the names TableOwner and
            // ReferencedTableOwner but hold schema names.
            query = "\r\nSELECT \r\nfs.name AS TableName,\r\nfschemas.name AS TableOwner,\r\nrs.name AS ReferencedTableName, \r\nrschemas.name AS ReferencedTableOwner,\r\nsfk.name AS ConstraintName,\r\nfc.name AS FieldName,\r\nrc.name AS ReferencedFieldName,\r\nsfk.is_disabled AS Disabled,\r\nsfk.is_not_for_replication AS IsNotForReplication,\r\nsfk.update_referential_action AS UpdateReferentialAction,\r\nsfk.delete_referential_action AS DeleteReferentialAction,\r\nsfk.is_not_trusted AS WithNoCheck\r\nFROM sys.foreign_keys AS sfk WITH (NOLOCK)\r\nINNER JOIN sys.foreign_key_columns AS sfkc WITH (NOLOCK) ON sfk.object_id=sfkc.constraint_object_id\r\nINNER JOIN sys.objects fs WITH (NOLOCK)  ON sfk.parent_object_id=fs.object_id\r\nINNER JOIN sys.objects rs WITH (NOLOCK)  ON sfk.referenced_object_id=rs.object_id \r\nLEFT JOIN sys.schemas fschemas WITH (NOLOCK)  ON fschemas.schema_id=fs.schema_id\r\nLEFT JOIN sys.schemas rschemas WITH (NOLOCK)  ON rschemas.schema_id=rs.schema_id\r\nINNER JOIN sys.columns fc WITH (NOLOCK)  ON sfkc.parent_column_id=fc.column_id AND fc.object_id=sfk.parent_object_id\r\nINNER JOIN sys.columns rc WITH (NOLOCK)  ON sfkc.referenced_column_id=rc.column_id AND rc.object_id=sfk.referenced_object_id\r\nORDER BY sfk.name, sfkc.constraint_column_id\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns check constraints with table, owner, constraint name and id, replication, trust and
    /// disabled flags, the column the constraint is bound to, and its text, sorted by table name
    /// and then constraint name.
    /// </summary>
    internal static string GetCheckConstraintsQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // The INNER JOIN to syscomments gives one row for each syscomments row holding the
            // constraint's text. The LEFT JOIN to syscolumns leaves ColumnName NULL when colid
            // matches no column of the table, so checks that are not bound to a column still
            // appear.
            query = "\r\nSELECT sysobjects.name AS TableName,\r\nsysusers.name AS TableOwner, \r\nOBJECT_NAME(constid) AS ConstraintName,\r\nconstid AS Constraint_id,\r\nCONVERT(bit, OBJECTPROPERTY(constid, N\'CnstIsNotRepl\')) AS NotForReplication,\r\nCONVERT(bit, OBJECTPROPERTY(constid, N\'CnstIsNotTrusted\')) AS WithNoCheck,\r\nCONVERT(bit, OBJECTPROPERTY(constid, N\'CnstIsDisabled\')) AS Disabled,\r\nsyscolumns.name AS ColumnName,\r\nsysconstraints.colid, \r\nsyscomments.text AS Text\r\nFROM dbo.sysconstraints WITH (NOLOCK) \r\nINNER JOIN dbo.sysobjects WITH (NOLOCK)  ON sysobjects.id=sysconstraints.id\r\nINNER JOIN dbo.syscomments WITH (NOLOCK)  ON sysconstraints.constid=syscomments.id \r\nLEFT JOIN dbo.sysusers WITH (NOLOCK) ON sysusers.uid=sysobjects.uid\r\nLEFT JOIN syscolumns ON syscolumns.colid=sysconstraints.colid AND syscolumns.id=sysconstraints.id\r\nWHERE OBJECTPROPERTY(constid, N\'IsCheckCnst\')<>0\r\nORDER BY sysobjects.name, OBJECT_NAME(constid)\r\n";
        }
        else
        {
            // The catalog-view text matches sc on parent_column_id, so a constraint whose
            // parent_column_id names no column keeps a NULL ColumnName. parent_column_id is
            // returned under the alias colid so the name matches the older branch.
            query = "\r\nSELECT so.name AS TableName,\nsys.schemas.name AS TableOwner, \ncc.name AS ConstraintName,\ncc.object_id AS Constraint_id,\ncc.is_not_for_replication AS NotForReplication,\ncc.is_not_trusted AS WithNoCheck,\ncc.is_disabled AS Disabled,\nsc.name AS ColumnName,\ncc.parent_column_id AS colid, \ncc.definition AS Text\nFROM sys.check_constraints cc WITH (NOLOCK) \nINNER JOIN sys.objects so WITH (NOLOCK) ON so.object_id=cc.parent_object_id \nLEFT JOIN sys.schemas WITH (NOLOCK) ON sys.schemas.schema_id=so.schema_id\nLEFT JOIN sys.columns sc ON sc.column_id=cc.parent_column_id AND sc.object_id=cc.parent_object_id \nORDER BY so.name, cc.name\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns DML triggers with their parent object and firing flags. The two branches differ in
    /// shape. The system-table text has separate insert, update and delete flags and first and last
    /// flags for each trigger. The catalog-view text has one row per trigger event, with EventType,
    /// FireFirst and FireLast describing that event.
    /// </summary>
    internal static string GetTriggersQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // ISNULL(syscomments.colid, 1) = 1 keeps the first text chunk of each trigger. It also
            // keeps a trigger with no syscomments row, whose NULL colid becomes 1. Without it, a
            // long trigger would appear once per chunk. The trigger's owner (u2) and its parent
            // table's owner (sysusers) are joined separately, and encrypted comes from that first
            // chunk.
            query = "\r\nSELECT sysobjects.id, sysobjects.name AS TriggerName, u2.name AS TriggerOwner, t.name \r\nAS ParentName, t.id AS ParentId, \r\nsysusers.name AS ParentOwner,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsUpdateTrigger\')) AS IsUpdateTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsDeleteTrigger\')) AS IsDeleteTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsInsertTrigger\')) AS IsInsertTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsAfterTrigger\')) AS IsAfterTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsInsteadOfTrigger\')) AS IsInsteadOfTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsQuotedIdentOn\')) AS QuotedIdentifier,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsAnsiNullsOn\')) AS AnsiNulls,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsFirstDeleteTrigger\')) AS ExecIsFirstDeleteTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsFirstInsertTrigger\')) AS ExecIsFirstInsertTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsFirstUpdateTrigger\')) AS ExecIsFirstUpdateTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsLastDeleteTrigger\')) AS ExecIsLastDeleteTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsLastInsertTrigger\')) AS ExecIsLastInsertTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsLastUpdateTrigger\')) AS ExecIsLastUpdateTrigger,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsTriggerDisabled\')) AS IsDisabled,\r\nCONVERT(bit, OBJECTPROPERTY(t.id, \'IsTable\')) AS IsTable,\r\nCONVERT(bit, OBJECTPROPERTY(t.id, \'IsView\')) AS IsView,\r\nsyscomments.encrypted AS encrypted\r\nFROM sysobjects WITH (NOLOCK) \r\nINNER JOIN sysobjects t WITH (NOLOCK)  ON t.id=sysobjects.parent_obj\r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=t.uid\r\nLEFT JOIN sysusers u2 WITH (NOLOCK)  ON u2.uid=sysobjects.uid\r\nLEFT JOIN syscomments WITH (NOLOCK) ON sysobjects.id=syscomments.id\r\nWHERE sysobjects.type=\'TR\'\r\nAND ISNULL(syscomments.colid,1)=1\r\nORDER BY sysobjects.name\r\n";
        }
        else
        {
            // IsAfterTrigger is ~is_instead_of_trigger, a bitwise NOT of the bit, so 1 becomes 0
            // and 0 becomes 1. execute_as takes the assembly module's EXECUTE AS principal when
            // present and otherwise the SQL module's, and null_on_null_input prefers the assembly
            // module in the same way. encrypted is 1 when sys.sql_modules holds no definition. The
            // text has no ORDER BY, so rows arrive in whatever order the server chooses.
            query = "\r\nSELECT s.name AS TriggerName, \r\np.name AS TriggerOwner,\r\nss.name AS SchemaName,\r\ns.object_id AS id,\r\nCONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,\r\nCONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,\r\ns.type AS ProcedureType,\r\nam.assembly_class,\r\nam.assembly_method,\r\nCASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,\r\nCOALESCE(p2.name,p3.name) AS execute_as,\r\na.name AS assembly,\r\no.name AS ParentName,\r\no.object_id AS ParentID,\r\nos.name AS ParentSchema,\r\nt.type AS TriggerType,\r\nt.is_instead_of_trigger AS IsInsteadOfTrigger,\r\n~t.is_instead_of_trigger AS IsAfterTrigger,\r\nCONVERT(bit, CASE WHEN o.type = \'U\' THEN 1 ELSE 0 END) AS IsTable,\r\nCONVERT(bit, CASE WHEN o.type = \'V\' THEN 1 ELSE 0 END) AS IsView,\r\ne.type AS EventType,\r\ne.is_first AS FireFirst,\r\ne.is_last AS FireLast,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted,\r\nt.is_disabled AS IsDisabled\r\n\r\nFROM sys.objects s WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\nLEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id\r\nLEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id\r\nLEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id\r\nINNER JOIN sys.triggers t WITH(NOLOCK) ON t.object_id=s.object_id\r\nLEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=t.parent_id\r\nLEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id\r\nLEFT JOIN sys.trigger_events e WITH (NOLOCK) on e.object_id=s.object_id\r\n\r\nWHERE s.type IN (\'TR\', \'TA\')\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns database-level DDL triggers (parent_class 0, is_ms_shipped 0) with their module
    /// settings, one row per event type.
    /// </summary>
    internal static string GetDdlTriggersQuery(int majorVersion)
    {
        // For an int, majorVersion > 8 is the same test as >= 9; older versions get an empty
        // string.
        if (majorVersion > 8)
        {
            // The columns are built like those of the catalog-view DML trigger text (execute_as,
            // null_on_null_input and encrypted), but EventType is the readable type_desc. Ordering
            // by id and then e.type keeps each trigger's events together.
            string query = "\r\nSELECT t.name AS DdlTriggerName,\r\nt.object_id AS id,\r\nt.type AS DdlTriggerType,\r\nis_instead_of_trigger AS IsInsteadOfTrigger,\r\nis_disabled AS IsDisabled,\r\nam.assembly_class,\r\nam.assembly_method,\r\nCASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,\r\nCONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,\r\nCONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,\r\nCOALESCE(p2.name, p3.name) AS execute_as,\r\na.name AS assembly,\r\ne.type_desc AS EventType,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted\r\nFROM sys.triggers t\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=t.object_id\r\nLEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=t.object_id\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id\r\nLEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id\r\nLEFT JOIN sys.trigger_events e WITH (NOLOCK) on e.object_id=t.object_id\r\nWHERE parent_class = 0 AND is_ms_shipped = 0\r\nORDER BY id, e.type\r\n";
            return query;
        }

        return "";
    }

    /// <summary>
    /// Returns user-defined functions with schema binding, ANSI_NULLS and QUOTED_IDENTIFIER
    /// settings and an encrypted flag. Below 9 the three function kinds are separate bit columns.
    /// From 9 a single FunctionType column carries the object type, and CLR functions also return
    /// their assembly, class and method.
    /// </summary>
    internal static string GetFunctionsQuery(int majorVersion, bool includeSystemObjects)
    {
        string query;
        if (majorVersion < 9)
        {
            // In the system-table texts, includeSystemObjects only decides whether a systemObject
            // column is added; the WHERE clauses of the two texts are identical.
            if (includeSystemObjects)
            {
                // syscomments is joined with number = 0, and ISNULL(colid, 1) = 1 keeps only the
                // first chunk, or the missing chunk, of each function. A function whose text spans
                // several syscomments rows is therefore not listed once per chunk.
                query = "\r\nSELECT sysobjects.name AS FunctionName,\r\nsysusers.name AS FunctionOwner, \r\nsysobjects.id,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsSchemaBound\')) AS SchemaBound,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsQuotedIdentOn\')) AS QuotedIdentifier,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsAnsiNullsOn\')) AS AnsiNulls,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsInlineFunction\')) AS InlineFunction,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsScalarFunction\')) AS ScalarFunction,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsTableFunction\')) AS TableFunction,\r\nsyscomments.encrypted AS encrypted,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsMSShipped\')) as systemObject\r\n\r\nFROM sysobjects WITH (NOLOCK)  \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysobjects.uid=sysusers.uid\r\nLEFT JOIN syscomments WITH (NOLOCK) ON sysobjects.id=syscomments.id AND syscomments.number=0\r\n\r\nWHERE sysobjects.type IN (N\'IF\', N\'FN\', N\'TF\') AND ISNULL(syscomments.colid,1)=1\r\nORDER BY sysobjects.name\r\n";
            }
            else
            {
                query = "\r\nSELECT sysobjects.name AS FunctionName,\r\nsysusers.name AS FunctionOwner, \r\nsysobjects.id,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsSchemaBound\')) AS SchemaBound,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsQuotedIdentOn\')) AS QuotedIdentifier,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsAnsiNullsOn\')) AS AnsiNulls,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsInlineFunction\')) AS InlineFunction,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsScalarFunction\')) AS ScalarFunction,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsTableFunction\')) AS TableFunction,\r\nsyscomments.encrypted AS encrypted\r\n\r\nFROM sysobjects WITH (NOLOCK)  \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysobjects.uid=sysusers.uid\r\nLEFT JOIN syscomments WITH (NOLOCK) ON sysobjects.id=syscomments.id AND syscomments.number=0\r\n\r\nWHERE sysobjects.type IN (N\'IF\', N\'FN\', N\'TF\') AND ISNULL(syscomments.colid,1)=1\r\nORDER BY sysobjects.name\r\n";
            }
        }
        else if (includeSystemObjects)
        {
            // With system objects the text reads sys.all_objects, which also covers system
            // objects, across six function type codes, and applies no shipped-object filter.
            query = "\r\nSELECT s.name AS FunctionName, \r\np.name AS FunctionOwner,\r\nss.name AS SchemaName,\r\ns.object_id AS id,\r\nCONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,\r\nCONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,\r\ns.type AS FunctionType,\r\nam.assembly_class,\r\nam.assembly_method,\r\nCASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,\r\nCOALESCE(p2.name,p3.name) AS execute_as,\r\na.name AS assembly,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted\r\nFROM sys.all_objects s WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\nLEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id\r\nLEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id\r\nLEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id\r\nWHERE s.type IN (N\'IF\', N\'FN\', N\'TF\', N\'FT\', N\'FS\', N\'AF\') \r\n";
        }
        else
        {
            // Without system objects the text reads sys.objects and keeps a row only when the CASE
            // evaluates to 0. The CASE gives 1 when is_ms_shipped is 1, or when an extended
            // property named microsoft_database_tools_support exists on the object itself
            // (minor_id 0, class 1), and 0 otherwise. For example, a user function carrying that
            // property is excluded even though its is_ms_shipped is 0.
            query = "\r\nSELECT s.name AS FunctionName, \r\np.name AS FunctionOwner,\r\nss.name AS SchemaName,\r\ns.object_id AS id,\r\nCONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,\r\nCONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,\r\ns.type AS FunctionType,\r\nam.assembly_class,\r\nam.assembly_method,\r\nCASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,\r\nCOALESCE(p2.name,p3.name) AS execute_as,\r\na.name AS assembly,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted\r\nFROM sys.objects s WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\nLEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id\r\nLEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id\r\nLEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id\r\nWHERE s.type IN (N\'IF\', N\'FN\', N\'TF\', N\'FT\', N\'FS\', N\'AF\') AND\r\n(CAST(CASE  WHEN s.is_ms_shipped = 1 then 1\r\n    \t    WHEN (SELECT major_id FROM sys.extended_properties WHERE \r\n                  major_id = s.object_id AND minor_id = 0 AND class = 1 AND \r\n                  name = N\'microsoft_database_tools_support\') IS NOT NULL THEN 1\r\n            ELSE 0\r\nEND AS bit)=0)\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns object permissions by grantee. The system-table text returns sysprotects rows with
    /// action, protecttype, a raw columns value and IsTable, IsFunction, IsView and IsProcedure
    /// flags. The catalog-view text returns class, type, state and ObjectType instead, so a reader
    /// has to branch on version.
    /// </summary>
    internal static string GetPermissionsQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // sysobjects is an INNER JOIN, so a permission on an id with no sysobjects row is
            // dropped, while grantee and owner names come from LEFT JOINs. IsFunction is 1 for
            // sysobjects types IF, FN and TF. Rows are ordered by user name, object name, action
            // and protecttype.
            query = "\r\nSELECT\r\nsysprotects.uid,\r\nsysusers.name AS UserName,\r\nsysobjects.name AS ObjectName,\r\nu2.name AS ObjectOwner,\r\n[action],\r\nprotecttype,\r\ncolumns,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsTable\')) AS IsTable,\r\nCONVERT(bit, CASE WHEN sysobjects.type IN (N\'IF\', N\'FN\', N\'TF\') THEN 1 ELSE 0 END) AS IsFunction,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsView\')) AS IsView,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsProcedure\')) AS IsProcedure\r\nFROM sysprotects WITH (NOLOCK) \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysprotects.uid\r\nINNER JOIN sysobjects WITH (NOLOCK)  ON sysobjects.id=sysprotects.id\r\nLEFT JOIN sysusers u2 WITH (NOLOCK)  ON sysobjects.uid=u2.uid\r\nORDER BY sysusers.name, sysobjects.name, [action], protecttype\r\n";
        }
        else
        {
            // Four SELECTs are combined with UNION ALL, which matches columns by position, so each
            // branch lists the same nine columns in one order and the first branch's aliases name
            // them. Typed NULLs such as CONVERT(VARBINARY(4000), null) give placeholder columns a
            // type. The branches cover object-level rows (minor_id 0); rows of eight listed types
            // joined to their object-level row and taking its state; column-level rows (minor_id
            // not 0, state not 'R') aggregated with PowerSum; and classes other than 1, whose name
            // and owner are looked up per class, for example class 3 in sys.schemas.
            query = "\r\nSELECT \r\nsp.grantee_principal_id as uid,\r\nsu.name AS UserName,\r\nOBJECT_NAME(sp.major_id) AS ObjectName,\r\nSCHEMA_NAME(so.schema_id) AS ObjectOwner,\r\n1 AS class, sp.type, sp.state, \r\nso.type AS ObjectType,\r\nCONVERT(VARBINARY(4000), null) as columns\r\nFROM sys.database_permissions  AS sp WITH (NOLOCK)\r\nINNER JOIN sys.sysusers su WITH (NOLOCK) ON su.uid=sp.grantee_principal_id\r\nINNER JOIN sys.objects so WITH (NOLOCK) ON so.object_id=sp.major_id\r\nWHERE sp.major_id>0 AND sp.class = 1 AND sp.minor_id = 0 AND (sp.type in (\'IN\',\'DL\',\'EX\') \r\nOR CHARINDEX(sp.type, \'CRFNCRTBCRDBCRVWCRPRBADBCRDFBALOCRRU\')%4 > 0)\r\nGROUP BY sp.major_id, sp.grantee_principal_id, sp.grantor_principal_id, sp.type, sp.state, so.type, su.name, so.schema_id\r\n\r\nUNION ALL\r\nSELECT\r\nsp.grantee_principal_id AS uid,\r\nsu.name AS UserName,\r\nOBJECT_NAME(sp.major_id) AS ObjectName,\r\nSCHEMA_NAME(so.schema_id) AS ObjectOwner,\r\n1 AS class, sp.type, spParent.state,\r\nso.type AS ObjectType,\r\nCASE spParent.state WHEN \'R\' THEN CONVERT(VARBINARY(4000), null)\r\n\tELSE PowerSum(sp.minor_id) \r\nEND AS columns\r\nFROM sys.database_permissions AS sp WITH (NOLOCK)\r\nINNER JOIN sys.database_permissions AS spParent \r\n\tON spParent.class = 1 AND spParent.major_id=sp.major_id AND spParent.minor_id = 0 AND\r\n\tspParent.grantee_principal_id = sp.grantee_principal_id AND\r\n\tspParent.grantor_principal_id = sp.grantor_principal_id AND\r\n\tspParent.type = sp.type AND\r\n\tspParent.state <> \'R\'\r\nINNER JOIN sys.sysusers su WITH (NOLOCK) ON su.uid=sp.grantee_principal_id\r\nINNER JOIN sys.objects so WITH (NOLOCK)  ON so.object_id=sp.major_id\r\nwhere sp.major_id>0 AND sp.class = 1 AND sp.type IN (\'RF\', \'SL\', \'UP\',\'AL\',\'CL\',\'RC\',\'VW\',\'TO\')\r\nGROUP BY sp.major_id, sp.grantee_principal_id, sp.grantor_principal_id, sp.type, spParent.state, so.type, \r\nsu.name, so.schema_id\r\n\r\nUNION ALL\r\nSELECT \r\nsp.grantee_principal_id AS uid,\r\nsu.name AS UserName,\r\nOBJECT_NAME(sp.major_id) AS ObjectName,\r\nSCHEMA_NAME(so.schema_id) AS ObjectOwner,\r\n1 AS class, sp.type, sp.state,\r\nso.type AS ObjectType,\r\nPowerSum(minor_id) AS columns\r\nFROM sys.database_permissions AS sp WITH (NOLOCK)\r\nINNER JOIN sys.sysusers su WITH (NOLOCK) ON su.uid=sp.grantee_principal_id\r\nINNER JOIN sys.objects so WITH (NOLOCK)  ON so.object_id=sp.major_id\r\nWHERE sp.major_id>0 AND class = 1 AND minor_id <> 0 AND state <> \'R\'\r\nGROUP BY sp.major_id, sp.grantee_principal_id, sp.grantor_principal_id, sp.type, sp.state, so.type, \r\nsu.name, so.schema_id\r\n\r\nUNION ALL\r\nSELECT\r\nsp.grantee_principal_id AS uid,\r\nsu.name AS UserName,\r\nCASE sp.class \r\n\tWHEN 3 THEN (SELECT TOP 1 sch2.name FROM sys.schemas sch2 WITH (NOLOCK) WHERE sch2.schema_id = sp.major_id)\r\n\tWHEN 4 THEN (SELECT TOP 1 sp2.name FROM sys.database_principals sp2 WITH (NOLOCK) WHERE sp2.principal_id = sp.major_id)\r\n\tWHEN 5 THEN (SELECT TOP 1 sa2.name FROM sys.assemblies sa2 WITH (NOLOCK) WHERE sa2.assembly_id = sp.major_id)\r\n\tWHEN 6 THEN (SELECT TOP 1 st2.name FROM sys.types st2 WITH (NOLOCK) WHERE st2.user_type_id = sp.major_id)\r\n\tWHEN 10 THEN (SELECT TOP 1 sx2.name FROM sys.xml_schema_collections sx2 WITH (NOLOCK) WHERE sx2.xml_collection_id = sp.major_id)\r\n\tWHEN 15 THEN (SELECT TOP 1 smt2.name FROM sys.service_message_types smt2 WITH (NOLOCK) WHERE smt2.message_type_id = sp.major_id) COLLATE database_default\r\n\tWHEN 16 THEN (SELECT TOP 1 ssc2.name FROM sys.service_contracts ssc2 WITH (NOLOCK) WHERE ssc2.service_contract_id = sp.major_id)\r\n\tWHEN 17 THEN (SELECT TOP 1 ss2.name FROM sys.services ss2 WITH (NOLOCK) WHERE ss2.service_id = sp.major_id)\r\n\tWHEN 18 THEN (SELECT TOP 1 srs2.name FROM sys.remote_service_bindings srs2 WITH (NOLOCK) WHERE srs2.remote_service_binding_id = sp.major_id)\r\n\tWHEN 19 THEN (SELECT TOP 1 sr2.name FROM sys.routes sr2 WITH (NOLOCK) WHERE sr2.route_id = sp.major_id)\r\n\tWHEN 23 THEN (SELECT TOP 1 sft2.name FROM sys.fulltext_catalogs sft2 WITH (NOLOCK) WHERE sft2.fulltext_catalog_id = sp.major_id)\t\r\n\tWHEN 24 THEN (SELECT TOP 1 ssk2.name FROM sys.symmetric_keys ssk2 WITH (NOLOCK) WHERE ssk2.symmetric_key_id = sp.major_id)\r\n\tWHEN 26 THEN (SELECT TOP 1 sak2.name FROM sys.asymmetric_keys sak2 WITH (NOLOCK) WHERE sak2.asymmetric_key_id = sp.major_id)\r\n\tWHEN 25 THEN (SELECT TOP 1 sc2.name FROM sys.certificates sc2 WITH (NOLOCK) WHERE sc2.certificate_id = sp.major_id)\r\n\tELSE N\'\'\r\nEND AS ObjectName,\r\nCASE sp.class \r\n\tWHEN 10 THEN SCHEMA_NAME(( SELECT TOP 1 sx2.schema_id FROM sys.xml_schema_collections sx2 WITH (NOLOCK) WHERE sx2.xml_collection_id = sp.major_id))\r\n\tWHEN 6 THEN SCHEMA_NAME((SELECT TOP 1 st2.schema_id FROM sys.types st2 WITH (NOLOCK) WHERE st2.user_type_id = sp.major_id))\r\nELSE \r\nUSER_NAME(CASE sp.class \r\n\tWHEN 3 THEN (SELECT TOP 1 sch2.principal_id FROM sys.schemas sch2 WITH (NOLOCK) WHERE sch2.schema_id = sp.major_id)\r\n\tWHEN 4 THEN (SELECT TOP 1 sp2.owning_principal_id FROM sys.database_principals sp2 WITH (NOLOCK) WHERE sp2.principal_id = sp.major_id)\r\n\tWHEN 5 THEN (SELECT TOP 1 sa2.principal_id FROM sys.assemblies sa2 WITH (NOLOCK) WHERE sa2.assembly_id = sp.major_id)\r\n\tWHEN 15 THEN (SELECT TOP 1 smt2.principal_id FROM sys.service_message_types smt2 WITH (NOLOCK) WHERE smt2.message_type_id = sp.major_id)\r\n\tWHEN 16 THEN (SELECT TOP 1 ssc2.principal_id FROM sys.service_contracts ssc2 WITH (NOLOCK) WHERE ssc2.service_contract_id = sp.major_id)\r\n\tWHEN 17 THEN (SELECT TOP 1 ss2.principal_id FROM sys.services ss2 WITH (NOLOCK) WHERE ss2.service_id = sp.major_id)\r\n\tWHEN 18 THEN (SELECT TOP 1 srs2.principal_id FROM sys.remote_service_bindings srs2 WITH (NOLOCK) WHERE srs2.remote_service_binding_id = sp.major_id)\r\n\tWHEN 19 THEN (SELECT TOP 1 sr2.principal_id FROM sys.routes sr2 WITH (NOLOCK) WHERE sr2.route_id = sp.major_id)\r\n\tWHEN 23 THEN (SELECT TOP 1 sft2.principal_id FROM sys.fulltext_catalogs sft2 WITH (NOLOCK) WHERE sft2.fulltext_catalog_id = sp.major_id)\r\n\tWHEN 24 THEN (SELECT TOP 1 ssk2.principal_id FROM sys.symmetric_keys ssk2 WITH (NOLOCK) WHERE ssk2.symmetric_key_id = sp.major_id)\r\n\tWHEN 26 THEN (SELECT TOP 1 sak2.principal_id FROM sys.asymmetric_keys sak2 WITH (NOLOCK) WHERE sak2.asymmetric_key_id = sp.major_id)\r\n\tWHEN 25 THEN (SELECT TOP 1 sc2.principal_id FROM sys.certificates sc2 WITH (NOLOCK) WHERE sc2.certificate_id = sp.major_id)\r\n\tELSE null\r\nEND)\r\nEND AS ObjectOwner,\r\nsp.class, sp.type, sp.state,\r\nCONVERT(CHAR(2), NULL) AS ObjectType,\r\nCONVERT(VARBINARY(4000), null) AS columns\r\nFROM sys.database_permissions AS sp WITH (NOLOCK)\r\nINNER JOIN sys.sysusers su WITH (NOLOCK) ON su.uid=sp.grantee_principal_id\r\nWHERE major_id>=0 AND sp.class <> 1\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns named default objects with owner, name, definition text and id, sorted by name.
    /// </summary>
    internal static string GetDefaultsQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // The INNER JOIN to syscomments yields one row per text chunk, so a default whose text
            // spans several syscomments rows appears once for each chunk.
            query = "\r\nSELECT sysusers.name AS DefaultOwner, sysobjects.name AS DefaultName, text AS Text, sysobjects.id FROM\r\nsysobjects WITH (NOLOCK)  LEFT JOIN sysusers WITH (NOLOCK)  ON sysobjects.uid=sysusers.uid\r\nINNER JOIN syscomments  WITH (NOLOCK) ON syscomments.id=sysobjects.id\r\nWHERE OBJECTPROPERTY(sysobjects.id, N\'IsDefault\')<>0\r\nORDER BY sysobjects.name\r\n";
        }
        else
        {
            // Here sys.sql_modules is a LEFT JOIN, so a default with no module row still appears,
            // with NULL Text; id is the object_id.
            query = "\r\nSELECT sys.schemas.name AS DefaultOwner, o.name AS DefaultName, sm.definition AS Text, o.object_id AS id\r\nFROM sys.objects o WITH (NOLOCK)  \r\n\tLEFT JOIN sys.schemas WITH (NOLOCK)  ON o.schema_id=sys.schemas.schema_id\r\n\tLEFT  JOIN sys.sql_modules sm  WITH (NOLOCK) ON sm.object_id=o.object_id\r\nWHERE OBJECTPROPERTY(o.object_id, N\'IsDefault\')<>0\r\nORDER BY o.name\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns rule objects with owner, name and text, sorted by rule name.
    /// </summary>
    internal static string GetRulesQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // As in the default query, the INNER JOIN to syscomments repeats a rule once per text
            // chunk.
            query = "\r\nSELECT sysusers.name AS RuleOwner, sysobjects.name AS RuleName, text AS Text FROM\r\nsysobjects  WITH (NOLOCK) LEFT JOIN sysusers  WITH (NOLOCK) ON sysobjects.uid=sysusers.uid\r\nINNER JOIN syscomments WITH (NOLOCK)  ON syscomments.id=sysobjects.id\r\nWHERE OBJECTPROPERTY(sysobjects.id, N\'IsRule\')<>0\r\nORDER BY sysobjects.name\r\n";
        }
        else
        {
            // Unlike the catalog-view default query, sql_modules is an INNER JOIN here, so a rule
            // is listed only when it has a module row.
            query = "\r\nSELECT ss.name AS RuleOwner, o.name AS RuleName, sm.definition AS Text \r\nFROM sys.objects o WITH (NOLOCK) \r\nLEFT JOIN sys.schemas ss WITH (NOLOCK) ON o.schema_id=ss.schema_id\r\nINNER JOIN sys.sql_modules sm WITH (NOLOCK)  ON sm.object_id=o.object_id\r\nWHERE OBJECTPROPERTY(o.object_id, N\'IsRule\')<>0\r\nORDER BY o.name\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns database users with their login names. The branches return different column sets:
    /// issqluser and isntname flags below 9, and principal type, certificate, asymmetric key and
    /// default schema from 9.
    /// </summary>
    internal static string GetDatabaseUsersQuery(int majorVersion)
    {
        string query;
        // For an int, majorVersion <= 8 selects the same versions as the < 9 test used elsewhere.
        if (majorVersion <= 8)
        {
            // Users are sysusers rows with islogin 1, isaliased 0 and hasdbaccess 1. The login is
            // found by sid in master.dbo.syslogins through a LEFT JOIN, so a user whose sid has no
            // login still appears with NULL loginname.
            query = "\r\nSELECT usu.name,syslogins.loginname,syslogins.dbname, CONVERT(bit, usu.issqluser) AS issqluser, CONVERT(bit, usu.isntname) AS isntname \r\nFROM\r\nsysusers usu LEFT JOIN\r\nmaster.dbo.syslogins syslogins ON  usu.sid =syslogins.sid\r\nWHERE\r\n(usu.islogin = 1 and usu.isaliased = 0 and usu.hasdbaccess = 1)\r\n";
        }
        else
        {
            // CHARINDEX(dp.type, 'USGCK') > 0 keeps principals whose type code occurs in that
            // string. guest is kept only when the LEFT JOIN finds a permission row of type N'CO'
            // granted to it. The login name comes from suser_sname on the principal's sid, and
            // certificate and asymmetric key names come from rows with the same sid.
            query = "\r\nSELECT dp.name AS name, \r\ndp.type AS type,\r\nsuser_sname(dp.sid) AS loginname,\r\ncert.name AS CertName,\r\nak.name AS AsymKeyName,\r\ndp.default_schema_name AS DefaultSchema\r\nfrom sys.database_principals AS dp\r\nLEFT JOIN sys.sql_logins sl ON dp.sid=sl.sid\r\nLEFT JOIN sys.database_permissions AS dbp ON dbp.grantee_principal_id = dp.principal_id and dbp.type = N\'CO\'\nLEFT JOIN sys.certificates AS cert ON cert.sid = dp.sid\nLEFT JOIN sys.asymmetric_keys AS ak ON ak.sid = dp.sid\r\nWHERE CHARINDEX(dp.type,\'USGCK\')>0\r\nAND (dp.name!=\'guest\' OR dbp.type IS NOT NULL)\r\n--AND dbp.state IN(\'G\', \'W\')\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns database roles, with an isapprole bit marking application roles.
    /// </summary>
    internal static string GetDatabaseRolesQuery(int majorVersion)
    {
        string query;
        if (majorVersion <= 8)
        {
            // A sysusers row counts as a role when issqlrole is 1 or isapprole is 1; isapprole is
            // converted to bit so both branches return a bit.
            query = "\r\nselect name, CONVERT(bit, isapprole) AS isapprole from sysusers where (issqlrole = 1) or isapprole = 1\r\n";
        }
        else
        {
            // From 9, roles are principals of type 'R' or 'A', isapprole is 1 for 'A', and the
            // owner and default schema are added.
            query = "\r\nSELECT dp.name AS name,\r\ndp.default_schema_name AS defaultSchemaName,\r\nCONVERT(bit, (CASE WHEN dp.type=\'A\' THEN 1 ELSE 0 END)) AS isapprole,\r\nUSER_NAME(dp.owning_principal_id) AS owner\r\nFROM sys.database_principals AS dp\r\nWHERE dp.type in (\'R\',\'A\')\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns role membership pairs, with UserName the member and GroupName the role, in no stated
    /// order.
    /// </summary>
    internal static string GetRoleMembersQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // sysusers is joined twice, once on memberuid and once on groupuid. Both are INNER
            // JOINs, so a pair whose member or group row is missing is dropped.
            query = "\r\nSELECT sysusers.name AS UserName, sysusers2.name AS GroupName \r\nFROM sysmembers WITH (NOLOCK) \r\nINNER JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysmembers.memberuid\r\nINNER JOIN sysusers sysusers2  WITH (NOLOCK) ON sysusers2.uid=sysmembers.groupuid\r\n";
        }
        else
        {
            // The catalog-view text builds the same pairs from sys.database_role_members, joining
            // sys.database_principals once for the role and once for the member.
            query = "\r\nSELECT p2.name AS UserName, p1.name AS GroupName\r\nFROM sys.database_role_members AS rm\r\nINNER JOIN sys.database_principals p1 ON rm.role_principal_id=p1.principal_id\r\nINNER JOIN sys.database_principals p2 ON rm.member_principal_id=p2.principal_id\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns user-defined types with nullability, base type, length, precision, scale, and the
    /// names and owners of bound defaults and rules.
    /// </summary>
    internal static string GetUserDefinedTypesQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // length is halved when the base type is nchar or nvarchar, so an nvarchar-based type
            // of length 100 reports 50. The base type comes from systypes2 matched on xtype, and
            // default and rule owners come from their own sysusers joins. Only systypes rows with
            // xusertype above 256 are read.
            query = "\r\nSELECT \r\nsystypes.name AS UDTName, sysusers.name AS UDTOwner, systypes.allownulls, \r\nCASE WHEN systypes2.name IN (N\'nchar\', N\'nvarchar\') THEN systypes.length/2 ELSE systypes.length END AS length,\r\nsystypes.prec, systypes.scale, systypes2.name AS BaseType,\r\ndusers.name AS DefaultOwner,\r\ndefaults.name AS DefaultName,\r\nrusers.name AS RuleOwner,\r\nrules.name AS RuleName\r\nFROM systypes  WITH (NOLOCK) LEFT JOIN sysusers  WITH (NOLOCK) ON systypes.uid=sysusers.uid\r\nLEFT JOIN systypes systypes2  WITH (NOLOCK) ON systypes.xtype=systypes2.xusertype\r\nLEFT JOIN sysobjects defaults  WITH (NOLOCK) ON defaults.id=systypes.tdefault\r\nLEFT JOIN sysobjects rules  WITH (NOLOCK) ON rules.id=systypes.domain\r\nLEFT JOIN sysusers dusers  WITH (NOLOCK) ON dusers.uid=defaults.uid\r\nLEFT JOIN sysusers rusers  WITH (NOLOCK) ON rusers.uid=rules.uid\r\n\r\nWHERE systypes.xusertype>256\r\nORDER BY systypes.name\r\n";
        }
        else
        {
            // The base type is resolved with the same system_type_id = user_type_id join as the
            // column query. CLR types add assembly_class and the assembly name through
            // sys.assembly_types, and only types flagged is_user_defined = 1 are kept.
            query = "\r\nSELECT\r\nt.name AS UDTName,\r\nts.name AS UDTSchema,\r\np.name AS UDTOwner,\r\nt.is_nullable AS allownulls,\r\nbasetypes.name AS BaseType,\r\nCASE WHEN basetypes.name IN (N\'nchar\', N\'nvarchar\') THEN t.max_length/2 ELSE t.max_length END AS Length,\r\nt.precision AS prec,\r\nt.scale AS scale,\r\nt.collation_name,\r\nds.name AS DefaultName,\r\ndsc.name AS DefaultOwner,\r\nrs.name AS RuleName,\r\nrsc.name AS RuleOwner,\r\nay.assembly_class,\r\na.name AS assembly,\r\nt.is_assembly_type\r\n\r\nFROM \r\n\r\nsys.types t WITH (NOLOCK)\r\nLEFT JOIN sys.schemas ts WITH (NOLOCK) ON t.schema_id=ts.schema_id\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=t.principal_id\r\nLEFT JOIN sys.types basetypes WITH (NOLOCK) ON t.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id\r\nLEFT JOIN sys.objects ds WITH (NOLOCK) ON ds.object_id=t.default_object_id\r\nLEFT JOIN sys.objects rs WITH (NOLOCK) ON rs.object_id=t.rule_object_id\r\nLEFT JOIN sys.schemas dsc WITH (NOLOCK) ON dsc.schema_id=ds.schema_id\r\nLEFT JOIN sys.schemas rsc WITH (NOLOCK) ON rsc.schema_id=rs.schema_id\r\nLEFT JOIN sys.assembly_types ay WITH (NOLOCK) ON ay.user_type_id=t.user_type_id\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=ay.assembly_id\r\n\r\n\r\nWHERE\r\nt.is_user_defined=1";
        }

        return query;
    }

    /// <summary>
    /// Returns views with QUOTED_IDENTIFIER, ANSI_NULLS, schema binding and encrypted flags. With
    /// includeSystemObjects the rows also carry a systemObject bit.
    /// </summary>
    internal static string GetViewsQuery(int majorVersion, bool includeSystemObjects)
    {
        string query;
        if (majorVersion <= 8)
        {
            // Below 9 the flag chooses between two texts that differ only in the systemObject
            // column and in the IsMSShipped = 0 filter.
            if (includeSystemObjects)
            {
                // ISNULL(colid, 1) = 1 keeps one text chunk per view, including views without
                // syscomments rows, so a view is not listed once per chunk and encrypted is read
                // from the first chunk. ISNULL on IsSchemaBound turns NULL into 0.
                query = "\r\nSELECT sysobjects.name AS ViewName, \r\nsysobjects.id,\r\nsysusers.name AS ViewOwner, \r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsQuotedIdentOn\')) AS QuotedIdentifier,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsAnsiNullsOn\')) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(sysobjects.id, N\'IsSchemaBound\'),0)) AS SchemaBound,\r\nsyscomments.encrypted AS encrypted,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsMSShipped\')) as systemObject\r\nFROM sysobjects WITH (NOLOCK) \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid\r\nLEFT JOIN syscomments WITH (NOLOCK) ON sysobjects.id=syscomments.id\r\nWHERE \r\nOBJECTPROPERTY(sysobjects.id, N\'IsView\')=1\r\nAND ISNULL(syscomments.colid,1)=1\r\nORDER BY sysobjects.name\r\n";
            }
            else
            {
                query = "\r\nSELECT sysobjects.name AS ViewName, \r\nsysobjects.id,\r\nsysusers.name AS ViewOwner, \r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsQuotedIdentOn\')) AS QuotedIdentifier,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, \'ExecIsAnsiNullsOn\')) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(sysobjects.id, N\'IsSchemaBound\'),0)) AS SchemaBound,\r\nsyscomments.encrypted AS encrypted\r\nFROM sysobjects WITH (NOLOCK) \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid\r\nLEFT JOIN syscomments WITH (NOLOCK) ON sysobjects.id=syscomments.id\r\nWHERE \r\nOBJECTPROPERTY(sysobjects.id, N\'IsView\')=1\r\nAND OBJECTPROPERTY(sysobjects.id, N\'IsMSShipped\')=0\r\nAND ISNULL(syscomments.colid,1)=1\r\nORDER BY sysobjects.name\r\n";
            }
        }
        else if (includeSystemObjects)
        {
            // With system objects the text reads sys.all_views; encrypted is 1 when
            // sys.sql_modules holds no definition for the view.
            query = "\r\n\r\nSELECT s.name AS ViewName, \r\ns.object_id as id,\r\nsys.schemas.name AS ViewOwner, \r\nCONVERT(bit, OBJECTPROPERTY(s.object_id, \'ExecIsQuotedIdentOn\')) AS QuotedIdentifier,\r\nCONVERT(bit, OBJECTPROPERTY(s.object_id, \'ExecIsAnsiNullsOn\')) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(s.object_id, N\'IsSchemaBound\'),0)) AS SchemaBound,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted,\r\nCONVERT(bit, OBJECTPROPERTY(s.object_id, N\'IsMSShipped\')) as systemObject\r\nFROM sys.all_views s WITH (NOLOCK) \r\nLEFT JOIN sys.schemas WITH (NOLOCK)  ON sys.schemas.schema_id=s.schema_id\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id\r\nWHERE s.type=\'v\'\r\nORDER BY s.name\r\n";
        }
        else
        {
            // Without them the text reads sys.objects filtered on the IsView property and on
            // IsMSShipped = 0.
            query = "\r\nSELECT s.name AS ViewName, \r\ns.object_id as id,\r\nsys.schemas.name AS ViewOwner, \r\nCONVERT(bit, OBJECTPROPERTY(s.object_id, \'ExecIsQuotedIdentOn\')) AS QuotedIdentifier,\r\nCONVERT(bit, OBJECTPROPERTY(s.object_id, \'ExecIsAnsiNullsOn\')) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(s.object_id, N\'IsSchemaBound\'),0)) AS SchemaBound,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted\r\nFROM sys.objects s WITH (NOLOCK) \r\nLEFT JOIN sys.schemas WITH (NOLOCK)  ON sys.schemas.schema_id=s.schema_id\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id\r\nWHERE \r\nOBJECTPROPERTY(s.object_id, N\'IsView\')=1\r\nAND OBJECTPROPERTY(s.object_id, N\'IsMSShipped\')=0\r\nORDER BY s.name\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns only view name, column name and owner for views not shipped with the server, ordered
    /// by owner, view and column position, so each view's columns come together and in order.
    /// </summary>
    internal static string GetViewColumnNamesQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // ViewOwner comes from a LEFT JOIN to sysusers, so a view whose uid matches no user
            // still appears, with a NULL owner.
            query = "\r\nSELECT sysobjects.name AS ViewName, \r\nsyscolumns.name AS ColumnName, sysusers.name AS ViewOwner\r\nFROM sysobjects WITH (NOLOCK) \r\nINNER JOIN syscolumns WITH (NOLOCK)  ON syscolumns.id=sysobjects.id \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid\r\nWHERE \r\nOBJECTPROPERTY(sysobjects.id, N\'IsView\')=1\r\nAND OBJECTPROPERTY(sysobjects.id, N\'IsMSShipped\')=0\r\nORDER BY sysusers.name, sysobjects.name, syscolumns.colid\r\n";
        }
        else
        {
            // The catalog-view text has the same shape; ViewOwner holds the schema name from
            // sys.schemas.
            query = "\r\nSELECT sys.objects.name AS ViewName, \r\nsys.columns.name AS ColumnName, sys.schemas.name AS ViewOwner\r\nFROM sys.objects WITH (NOLOCK) \r\nINNER JOIN sys.columns WITH (NOLOCK)  ON sys.columns.object_id=sys.objects.object_id\r\nLEFT JOIN sys.schemas WITH (NOLOCK)  ON sys.schemas.schema_id=sys.objects.schema_id\r\nWHERE \r\nOBJECTPROPERTY(sys.objects.object_id, N\'IsView\')=1\r\nAND OBJECTPROPERTY(sys.objects.object_id, N\'IsMSShipped\')=0\r\nORDER BY sys.schemas.name, sys.objects.name, sys.columns.column_id";
        }

        return query;
    }

    /// <summary>
    /// Returns view columns with declared and base type, length, identity, computed, replication,
    /// row-guid, nullability, precision, scale and collation, ordered by owner, view and column
    /// position.
    /// </summary>
    internal static string GetViewColumnDetailsQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // Length is halved for nchar and nvarchar unless it is -1, so -1 is kept rather than
            // turned into 0 by integer division. ColumnProperty supplies identity, nullability,
            // precision and scale. The select list ends without a comma because the next step
            // appends the Collation column with its own leading comma.
            query = "\r\nSELECT sysobjects.name AS ViewName, \r\nc.name AS ColumnName, \r\nsysusers.name AS ViewOwner,\r\nst.name AS TypeName,\r\nUSER_NAME(st.uid) AS TypeOwner,\r\nbt.name AS BaseTypeName,\r\nCASE WHEN c.length!=-1 AND bt.name IN (N\'nchar\', N\'nvarchar\') THEN c.length/2 ELSE c.length END AS Length,\r\nCONVERT(bit, ColumnProperty(c.id, c.name, N\'IsIdentity\')) AS [Identity],\r\nCONVERT(bit, c.iscomputed) AS IsComputed, \r\nCONVERT(bit, ColumnProperty(c.id, c.name, N\'IsIdNotForRepl\')) AS NotForReplication,\r\nCONVERT(bit, ColumnProperty(sysobjects.id, c.name, N\'IsRowGuidCol\')) AS IsRowGuidCol,\r\nCONVERT(bit,ColumnProperty(c.id, c.name, N\'AllowsNull\')) AS AllowNulls,\r\nColumnProperty(c.id, c.name, N\'Precision\') AS [Precision], \r\nColumnProperty(c.id, c.name, N\'Scale\') AS Scale";
            // As in the table column query, version 8 reads c.collation, and version 7 and below
            // return an empty Collation under the same alias.
            if (majorVersion > 7)
            {
                query += ",c.collation AS Collation";
            }
            else
            {
                query += ", \'\' AS Collation";
            }

            // The FROM fragment starts with a space so it does not run into the Collation alias.
            // systypes is joined twice: st for the declared type and bt for the base type.
            query += " FROM sysobjects WITH (NOLOCK) \r\nINNER JOIN syscolumns c WITH (NOLOCK)  ON c.id=sysobjects.id \r\nINNER JOIN dbo.systypes st ON st.xusertype = c.xusertype \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid\r\nINNER JOIN dbo.systypes bt WITH (NOLOCK) ON bt.xusertype = c.xtype \r\nWHERE \r\nOBJECTPROPERTY(sysobjects.id, N\'IsView\')=1\r\nAND OBJECTPROPERTY(sysobjects.id, N\'IsMSShipped\')=0\r\nORDER BY sysusers.name, sysobjects.name, c.colid\r\n";
        }
        else
        {
            // The catalog-view text returns the same columns, reports the type's schema in
            // TypeSchemaName, and resolves the base type through the system_type_id = user_type_id
            // join.
            query = "\r\nSELECT o.name AS ViewName, \r\nc.name AS ColumnName, \r\nsc.name AS ViewOwner,\r\ntypes.name AS TypeName,\r\nst.name AS TypeSchemaName,\r\nbasetypes.name AS BaseTypeName,\r\nCASE WHEN c.max_length!=-1 AND basetypes.name IN (N\'nchar\', N\'nvarchar\') THEN c.max_length/2 ELSE c.max_length END AS Length,\r\nCONVERT(bit, ColumnProperty(o.object_id, c.name, N\'IsIdentity\')) AS [Identity],\r\nCONVERT(bit, c.is_computed) AS IsComputed, \r\nCONVERT(bit, ColumnProperty(o.object_id, c.name, N\'IsIdNotForRepl\')) AS NotForReplication,\r\nCONVERT(bit, ColumnProperty(o.object_id, c.name, N\'IsRowGuidCol\')) AS IsRowGuidCol,\r\nCONVERT(bit,ColumnProperty(o.object_id, c.name, N\'AllowsNull\')) AS AllowNulls,\r\nColumnProperty(o.object_id, c.name, N\'Precision\') AS [Precision], \r\nColumnProperty(o.object_id, c.name, N\'Scale\') AS Scale,\r\nc.collation_name AS Collation\r\nFROM sys.objects o WITH (NOLOCK) \r\nINNER JOIN sys.columns c WITH (NOLOCK) ON c.object_id=o.object_id \r\nLEFT JOIN sys.types types ON c.user_type_id=types.user_type_id\r\nLEFT JOIN sys.schemas st WITH (NOLOCK) ON st.schema_id=types.schema_id\r\nLEFT JOIN sys.schemas sc WITH (NOLOCK)  ON sc.schema_id=o.schema_id\r\nLEFT JOIN sys.types basetypes WITH (NOLOCK) ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id\r\nWHERE \r\nOBJECTPROPERTY(o.object_id, N\'IsView\')=1\r\nAND OBJECTPROPERTY(o.object_id, N\'IsMSShipped\')=0\r\nORDER BY sc.name, o.name, c.column_id\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns stored procedures with ANSI_NULLS and QUOTED_IDENTIFIER settings and an encrypted
    /// flag. The catalog-view texts also return schema, procedure type, CLR assembly details and
    /// execute_as.
    /// </summary>
    internal static string GetProceduresQuery(int majorVersion, bool includeSystemObjects)
    {
        string query;
        if (majorVersion < 9)
        {
            if (includeSystemObjects)
            {
                // With system objects the older text adds systemObject from IsMSShipped and has no
                // shipped filter. ISNULL(colid, 1) = 1 again keeps one text chunk per procedure.
                query = "\r\nSELECT sysobjects.name AS ProcedureName, sysusers.name AS ProcedureOwner, \r\nsysobjects.id,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(sysobjects.id, \'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(sysobjects.id, \'ExecIsAnsiNullsOn\'),0)) AS AnsiNulls,\r\nsyscomments.encrypted AS encrypted,\r\nCAST(OBJECTPROPERTY(sysobjects.id, N\'IsMSShipped\') AS bit) AS systemObject\r\nFROM sysobjects WITH (NOLOCK) \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid\r\nLEFT JOIN syscomments WITH (NOLOCK) ON sysobjects.id=syscomments.id\r\nWHERE \r\nOBJECTPROPERTY(sysobjects.id, N\'IsProcedure\')=1\r\nAND ISNULL(syscomments.colid,1)=1\r\nORDER BY sysobjects.name";
            }
            else
            {
                // Without system objects IsMSShipped must be 0 and the systemObject column is left
                // out; otherwise this matches the previous text.
                query = "\r\nSELECT sysobjects.name AS ProcedureName, sysusers.name AS ProcedureOwner, \r\nsysobjects.id,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(sysobjects.id, \'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(sysobjects.id, \'ExecIsAnsiNullsOn\'),0)) AS AnsiNulls,\r\nsyscomments.encrypted AS encrypted\r\nFROM sysobjects WITH (NOLOCK) \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=sysobjects.uid\r\nLEFT JOIN syscomments WITH (NOLOCK) ON sysobjects.id=syscomments.id\r\nWHERE \r\nOBJECTPROPERTY(sysobjects.id, N\'IsProcedure\')=1\r\nAND OBJECTPROPERTY(sysobjects.id, N\'IsMSShipped\')=0\r\nAND ISNULL(syscomments.colid,1)=1\r\nORDER BY sysobjects.name\r\n";
            }
        }
        else if (includeSystemObjects)
        {
            // systemObject is 1 when is_ms_shipped is 1, or when the object has the
            // microsoft_database_tools_support extended property at minor_id 0 and class 1.
            // sys.all_objects also covers system procedures, and only types P and PC are read.
            query = "\r\nSELECT s.name AS ProcedureName, \r\np.name AS ProcedureOwner,\r\nss.name AS SchemaName,\r\ns.object_id AS id,\r\nCONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,\r\nCONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,\r\ns.type AS ProcedureType,\r\nam.assembly_class,\r\nam.assembly_method,\r\nCASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,\r\nCOALESCE(p2.name,p3.name) AS execute_as,\r\na.name AS assembly,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted,\r\nCAST(CASE  WHEN s.is_ms_shipped = 1 then 1\r\n    \t    WHEN (SELECT major_id FROM sys.extended_properties WHERE \r\n                  major_id = s.object_id AND minor_id = 0 AND class = 1 AND \r\n                  name = N\'microsoft_database_tools_support\') IS NOT NULL THEN 1\r\n            ELSE 0\r\nEND AS bit) AS systemObject\r\n\r\nFROM sys.all_objects s WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\nLEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id\r\nLEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id\r\nLEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id\r\nWHERE s.type IN (N\'P\', N\'PC\')\r\n";
        }
        else
        {
            // The non-system text moves that same expression into the WHERE and keeps rows where
            // it is 0, so a procedure carrying the property is left out even when its
            // is_ms_shipped is 0.
            query = "\r\nSELECT s.name AS ProcedureName, \r\np.name AS ProcedureOwner,\r\nss.name AS SchemaName,\r\ns.object_id AS id,\r\nCONVERT(bit, ISNULL(sm.is_schema_bound,0)) AS SchemaBound,\r\nCONVERT(bit, ISNULL(sm.uses_ansi_nulls, 0)) AS AnsiNulls,\r\nCONVERT(bit, ISNULL(sm.uses_quoted_identifier,0)) AS QuotedIdentifier,\r\ns.type AS ProcedureType,\r\nam.assembly_class,\r\nam.assembly_method,\r\nCASE WHEN am.null_on_null_input IS NULL THEN sm.null_on_null_input ELSE am.null_on_null_input END AS null_on_null_input,\r\nCOALESCE(p2.name,p3.name) AS execute_as,\r\na.name AS assembly,\r\ncase when sm.definition is null THEN CONVERT(bit, 1) else CONVERT(bit, 0) END AS encrypted\r\n\r\nFROM sys.objects s WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\nLEFT JOIN sys.schemas ss WITH (NOLOCK) ON ss.schema_id=s.schema_id\r\nLEFT JOIN sys.sql_modules sm WITH (NOLOCK) ON sm.object_id=s.object_id\r\nLEFT JOIN sys.assembly_modules am WITH (NOLOCK) ON am.object_id=s.object_id\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=am.assembly_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=am.execute_as_principal_id\r\nLEFT JOIN sys.database_principals p3 WITH (NOLOCK) ON p3.principal_id=sm.execute_as_principal_id\r\nWHERE s.type IN (N\'P\', N\'PC\') AND \r\n(CAST(CASE  WHEN s.is_ms_shipped = 1 then 1\r\n    \t    WHEN (SELECT major_id FROM sys.extended_properties WHERE \r\n                  major_id = s.object_id AND minor_id = 0 AND class = 1 AND \r\n                  name = N\'microsoft_database_tools_support\') IS NOT NULL THEN 1\r\n            ELSE 0\r\nEND AS bit)=0)";
        }

        return query;
    }

    /// <summary>
    /// Returns owner name, object name and id for objects of the listed type codes, one row per
    /// sysobjects row.
    /// </summary>
    internal static string GetObjectOwnersQuery(int majorVersion)
    {
        string query;
        if (majorVersion <= 8)
        {
            // ownername comes from sysusers through o.uid; the LEFT JOIN keeps objects whose uid
            // matches no user.
            query = "\r\n\t\t\tSELECT sysusers.name as ownername, o.name, o.id FROM sysobjects o \r\nLEFT JOIN sysusers WITH (NOLOCK)  ON sysusers.uid=o.uid\r\nWHERE o.xtype IN (\'FN\', \'IF\', \'P\', \'S\', \'TR\', \'TF\', \'U\', \'V\', \'D\', \'SN\')\r\n";
        }
        else
        {
            // From 9 the text still reads the sysobjects compatibility view, but matches o.uid to
            // sys.schemas.schema_id, so ownername holds a schema name. The type list has five more
            // codes than the older one.
            query = "SELECT sys.schemas.name as ownername, o.name, o.id FROM sysobjects o \r\nLEFT JOIN sys.schemas WITH (NOLOCK)  ON sys.schemas.schema_id=o.uid\r\nWHERE o.xtype IN (\'FN\', \'IF\', \'P\', \'S\', \'TR\', \'TF\', \'U\', \'V\', \'D\', \'SN\', \'PC\', \'FS\', \'AF\', \'FT\', \'TA\')\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns Service Broker remote service bindings with remote service name, owner, remote user
    /// and the is_anonymous_on flag.
    /// </summary>
    internal static string GetServiceBindingsQuery(int majorVersion)
    {
        if (majorVersion < 9)
        {
            // Instead of returning an empty string for old versions, this method throws
            // ArgumentOutOfRangeException naming majorVersion for anything below 9, so a caller
            // must check the version or catch the exception.
            throw new ArgumentOutOfRangeException("majorVersion", "Service bindings are SQL Server 2005 specific.");
        }

        // Owner and remote user come from separate LEFT JOINs on sys.database_principals, so
        // either may be NULL without dropping the binding.
        string query = "\r\n\t\t\tSELECT r.name,\r\nremote_service_name,\r\np.name AS owner,\r\np2.name AS remote_user,\r\nis_anonymous_on \r\nFROM sys.remote_service_bindings r\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=r.principal_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) ON p2.principal_id=r.remote_principal_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns extended properties with the object, column, index, parent, user or type they belong
    /// to. The catalog-view text returns sp.class under the alias type and minor_id as smallid, so
    /// the aliases match the older text, but the codes differ: a user is type 2 below 9 and class 4
    /// from 9. From 9 the YukonObjectName and YukonObjectOwner columns name other kinds of
    /// securable.
    /// </summary>
    internal static string GetExtendedPropertiesQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // For type 2, smallid is passed to USER_NAME; for type 1 it looks up the user-defined
            // type's name and owner in systypes. FieldName and IndexName come from LEFT JOINs on
            // id and smallid against syscolumns and sysindexes, and ParentName comes from the
            // object's parent_obj. Rows are ordered by id, smallid, type and property name.
            query = "\r\nSELECT sysproperties.id, sysobjects.name AS ObjectName, sysusers.name AS ObjectOwner,  sysobjects.type AS ObjectType, sysproperties.smallid, sysproperties.type, sysproperties.name AS PropertyName, sysproperties.value AS PropertyValue,\r\nCASE sysproperties.type WHEN 2 THEN USER_NAME(sysproperties.smallid) END AS UserName,\r\nCASE sysproperties.type WHEN 1 THEN (SELECT TOP 1 name FROM systypes WHERE xusertype=sysproperties.smallid) END AS UDTName,\r\nCASE sysproperties.type WHEN 1 THEN (SELECT TOP 1 sysusers.name FROM sysusers INNER JOIN systypes ON systypes.uid=sysusers.uid WHERE xusertype=sysproperties.smallid) END AS UDTOwner,\r\nsyscolumns.name AS FieldName,\r\nsysindexes.name AS IndexName,\r\np.name AS ParentName,\r\npu.name AS ParentOwner,\r\np.type AS ParentType\r\nFROM sysproperties  WITH (NOLOCK) LEFT JOIN sysobjects  WITH (NOLOCK) ON sysobjects.id=sysproperties.id\r\nLEFT JOIN sysusers  WITH (NOLOCK) ON sysusers.uid=sysobjects.uid\r\nLEFT JOIN syscolumns  WITH (NOLOCK) ON syscolumns.id=sysproperties.id AND syscolumns.colid=sysproperties.smallid\r\nLEFT JOIN sysindexes  WITH (NOLOCK) ON sysindexes.id=sysproperties.id AND sysindexes.indid=sysproperties.smallid\r\nLEFT JOIN sysobjects p  WITH (NOLOCK) ON sysobjects.parent_obj=p.id\r\nLEFT JOIN sysusers pu  WITH (NOLOCK) ON p.uid=pu.uid\r\nORDER BY sysproperties.id, sysproperties.smallid, sysproperties.type, sysproperties.name\r\n";
        }
        else
        {
            // FieldName is the parameter name for class 2 and the column name otherwise, since
            // minor_id is matched against both sys.parameters and sys.columns. YukonObjectName
            // resolves major_id per class, for example class 20 in sys.partition_schemes, and
            // CAST(NULL AS sysname) types the default. YukonObjectOwner uses SCHEMA_NAME for
            // classes 6 and 10 and USER_NAME of the owning principal otherwise. This text has no
            // ORDER BY.
            query = "\r\nSELECT sp.major_id AS id, \r\nso.name AS ObjectName, \r\nsys.schemas.name AS ObjectOwner,  \r\nso.type AS ObjectType, \r\nsp.minor_id AS smallid,  \r\nsp.name AS PropertyName, \r\nsp.value AS PropertyValue,\r\nCASE sp.class WHEN 4 THEN USER_NAME(sp.major_id) END AS UserName,\r\nCASE sp.class WHEN 6 THEN (SELECT TOP 1 name FROM systypes WHERE xusertype=sp.major_id) END AS UDTName,\r\nCASE sp.class WHEN 6 THEN (SELECT TOP 1 sys.schemas.name FROM sys.schemas INNER JOIN systypes ON systypes.uid=sys.schemas.schema_id WHERE xusertype=sp.major_id) END AS UDTOwner,\r\nCASE sp.class\r\n\tWHEN  3 THEN (SELECT TOP 1 ss2.name as a FROM sys.schemas ss2 WITH (NOLOCK) WHERE ss2.schema_id = sp.major_id)\r\n\tWHEN  5 THEN (SELECT TOP 1 sa2.name as a FROM sys.assemblies sa2 WITH (NOLOCK) WHERE sa2.assembly_id = sp.major_id)\r\n\tWHEN 10 THEN (SELECT TOP 1 sxsc2.name as a FROM sys.xml_schema_collections sxsc2 WITH (NOLOCK) WHERE sxsc2.xml_collection_id = sp.major_id) COLLATE database_default\r\n\tWHEN 15 THEN (SELECT TOP 1 smt2.name FROM sys.service_message_types smt2 WITH (NOLOCK) WHERE smt2.message_type_id = sp.major_id)\r\n\tWHEN 16 THEN (SELECT TOP 1 ssc2.name FROM sys.service_contracts ssc2 WITH (NOLOCK) WHERE ssc2.service_contract_id = sp.major_id)\r\n\tWHEN 17 THEN (SELECT TOP 1 ss2.name FROM sys.services ss2 WITH (NOLOCK) WHERE ss2.service_id = sp.major_id)\r\n\tWHEN 18 THEN (SELECT TOP 1 srs2.name FROM sys.remote_service_bindings srs2 WITH (NOLOCK) WHERE srs2.remote_service_binding_id = sp.major_id)\r\n\tWHEN 19 THEN (SELECT TOP 1 sr2.name FROM sys.routes sr2 WITH (NOLOCK) WHERE sr2.route_id = sp.major_id)\r\n\tWHEN 20 THEN (SELECT TOP 1 sps2.name FROM sys.partition_schemes sps2 WITH (NOLOCK) WHERE sps2.data_space_id = sp.major_id)\r\n\tWHEN 21 THEN (SELECT TOP 1 spf2.name FROM sys.partition_functions spf2 WITH (NOLOCK) WHERE spf2.function_id = sp.major_id)\r\n\tELSE CAST(NULL AS sysname)\r\nEND AS YukonObjectName,\r\nCASE sp.class \r\n\tWHEN 10 THEN SCHEMA_NAME(( SELECT TOP 1 sx2.schema_id FROM sys.xml_schema_collections sx2 WITH (NOLOCK) WHERE sx2.xml_collection_id = sp.major_id))\r\n\tWHEN 6 THEN SCHEMA_NAME((SELECT TOP 1 st2.schema_id FROM sys.types st2 WITH (NOLOCK) WHERE st2.user_type_id = sp.major_id))\r\nELSE \r\nUSER_NAME(CASE sp.class \r\n\tWHEN 3 THEN (SELECT TOP 1 sch2.principal_id FROM sys.schemas sch2 WITH (NOLOCK) WHERE sch2.schema_id = sp.major_id)\r\n\tWHEN 4 THEN (SELECT TOP 1 sp2.owning_principal_id FROM sys.database_principals sp2 WITH (NOLOCK) WHERE sp2.principal_id = sp.major_id)\r\n\tWHEN 5 THEN (SELECT TOP 1 sa2.principal_id FROM sys.assemblies sa2 WITH (NOLOCK) WHERE sa2.assembly_id = sp.major_id)\r\n\tWHEN 15 THEN (SELECT TOP 1 smt2.principal_id FROM sys.service_message_types smt2 WITH (NOLOCK) WHERE smt2.message_type_id = sp.major_id)\r\n\tWHEN 16 THEN (SELECT TOP 1 ssc2.principal_id FROM sys.service_contracts ssc2 WITH (NOLOCK) WHERE ssc2.service_contract_id = sp.major_id)\r\n\tWHEN 17 THEN (SELECT TOP 1 ss2.principal_id FROM sys.services ss2 WITH (NOLOCK) WHERE ss2.service_id = sp.major_id)\r\n\tWHEN 18 THEN (SELECT TOP 1 srs2.principal_id FROM sys.remote_service_bindings srs2 WITH (NOLOCK) WHERE srs2.remote_service_binding_id = sp.major_id)\r\n\tWHEN 19 THEN (SELECT TOP 1 sr2.principal_id FROM sys.routes sr2 WITH (NOLOCK) WHERE sr2.route_id = sp.major_id)\r\n\tWHEN 23 THEN (SELECT TOP 1 sft2.principal_id FROM sys.fulltext_catalogs sft2 WITH (NOLOCK) WHERE sft2.fulltext_catalog_id = sp.major_id)\r\n\tWHEN 24 THEN (SELECT TOP 1 ssk2.principal_id FROM sys.symmetric_keys ssk2 WITH (NOLOCK) WHERE ssk2.symmetric_key_id = sp.major_id)\r\n\tWHEN 26 THEN (SELECT TOP 1 sak2.principal_id FROM sys.asymmetric_keys sak2 WITH (NOLOCK) WHERE sak2.asymmetric_key_id = sp.major_id)\r\n\tWHEN 25 THEN (SELECT TOP 1 sc2.principal_id FROM sys.certificates sc2 WITH (NOLOCK) WHERE sc2.certificate_id = sp.major_id)\r\n\tELSE CAST(NULL AS sysname)\r\nEND)\r\nEND AS YukonObjectOwner,\r\nCASE sp.class\r\n\tWHEN 2 then spar.name\r\n\tELSE sc.name\r\nEND AS FieldName,\r\nsysindexes.name AS IndexName,\r\npso.name AS ParentName,\r\npu.name AS ParentOwner,\r\npso.type AS ParentType,\r\nsp.class AS type,\r\nddlt.name AS DdlTriggerName,\r\nen.name AS EventNotificiationName,\r\nqensq.name AS ENQueueName,\r\nqensqs.name AS ENQueueSchema\r\n\r\nFROM sys.extended_properties AS sp WITH (NOLOCK) \r\nLEFT JOIN sys.objects  AS so WITH (NOLOCK) ON so.object_id=sp.major_id\r\nLEFT JOIN sys.schemas  WITH (NOLOCK) ON sys.schemas.schema_id=so.schema_id\r\nLEFT JOIN sys.columns AS sc WITH (NOLOCK) ON sc.object_id=sp.major_id AND sc.column_id=sp.minor_id\r\nLEFT JOIN sys.parameters AS spar WITH (NOLOCK) ON spar.object_id=sp.major_id AND spar.parameter_id=sp.minor_id\r\nLEFT JOIN sysindexes  WITH (NOLOCK) ON sysindexes.id=sp.major_id AND sysindexes.indid=sp.minor_id\r\nLEFT JOIN sys.objects pso  WITH (NOLOCK) ON so.parent_object_id=pso.object_id\r\nLEFT JOIN sys.schemas pu  WITH (NOLOCK) ON pso.schema_id=pu.schema_id\r\nLEFT JOIN sys.triggers  AS ddlt WITH (NOLOCK) ON ddlt.object_id=sp.major_id\r\nLEFT JOIN sys.event_notifications  AS en WITH (NOLOCK) ON en.object_id=sp.major_id\r\nLEFT JOIN sys.service_queues  AS qensq WITH (NOLOCK) ON qensq.object_id=en.parent_id\r\nLEFT JOIN sys.schemas AS qensqs WITH (NOLOCK) ON qensqs.schema_id=qensq.schema_id\r\n";
        }

        return query;
    }

    /// <summary>
    /// Returns one row with one bit saying whether full-text is enabled for the connection's
    /// current database, via DATABASEPROPERTY(DB_NAME(), ...). The same text is returned for every
    /// majorVersion.
    /// </summary>
    internal static string GetFullTextEnabledQuery(int majorVersion)
    {
        string query = "SELECT CONVERT(bit, DATABASEPROPERTY(DB_NAME(), N\'IsFullTextEnabled\')) AS FullTextEnabled";
        return query;
    }

    /// <summary>
    /// Returns tables with full-text indexed flag, full-text catalog name, file group and text file
    /// group.
    /// </summary>
    internal static string GetFullTextTablesQuery(int majorVersion, bool includeSystemObjects)
    {
        string query;
        if (majorVersion < 9)
        {
            // Below 9 the flag chooses between a text that reports a systemObject column and one
            // that filters on the same properties.
            if (includeSystemObjects)
            {
                // systemObject combines three bit conversions with the | operator: IsMSShipped,
                // IsSystemTable and TableIsFake. A table with values 0, 1 and 0 therefore reports
                // 1. Only sysindexes rows with indid < 2 pass the WHERE, and TextFileGroup is a
                // TOP 1 subquery on the sysindexes row with indid 255.
                query = "\r\nSELECT o.name, USER_NAME(o.uid) AS owner, o.id, CONVERT(bit, OBJECTPROPERTY(o.id, \'TableHasActiveFulltextIndex\')) AS FullTextIndexed,\r\nsysfulltextcatalogs.name AS FullTextCatalogName,\r\nsysfilegroups.groupname AS FileGroup,\r\n(SELECT TOP 1 groupname FROM sysfilegroups INNER JOIN sysindexes ON sysindexes.groupid=sysfilegroups.groupid WHERE sysindexes.indid=255 and sysindexes.id=o.id) AS TextFileGroup,\r\nCONVERT(bit, OBJECTPROPERTY(o.id, N\'IsMSShipped\')) |\r\nCONVERT(bit,OBJECTPROPERTY(o.id, N\'IsSystemTable\'))|\r\nCONVERT(bit,OBJECTPROPERTY(o.id, N\'TableIsFake\')) AS systemObject\r\n\r\nFROM dbo.sysobjects o  WITH (NOLOCK) \r\nLEFT JOIN sysfulltextcatalogs  WITH (NOLOCK) ON sysfulltextcatalogs.ftcatid=o.ftcatid\r\nLEFT JOIN sysindexes WITH (NOLOCK) ON sysindexes.id=o.id\r\nLEFT JOIN sysfilegroups WITH (NOLOCK) ON sysfilegroups.groupid=sysindexes.groupid\r\nWHERE OBJECTPROPERTY(o.id, N\'IsTable\')=1 \r\nAND sysindexes.indid<2\r\nORDER BY o.name\r\n";
            }
            else
            {
                // The non-system text requires all three properties to be 0 instead of reporting
                // them.
                query = "\r\nSELECT o.name, USER_NAME(o.uid) AS owner, o.id, CONVERT(bit, OBJECTPROPERTY(o.id, \'TableHasActiveFulltextIndex\')) AS FullTextIndexed,\r\nsysfulltextcatalogs.name AS FullTextCatalogName,\r\nsysfilegroups.groupname AS FileGroup,\r\n(SELECT TOP 1 groupname FROM sysfilegroups INNER JOIN sysindexes ON sysindexes.groupid=sysfilegroups.groupid WHERE sysindexes.indid=255 and sysindexes.id=o.id) AS TextFileGroup\r\n\r\nFROM dbo.sysobjects o  WITH (NOLOCK) \r\nLEFT JOIN sysfulltextcatalogs  WITH (NOLOCK) ON sysfulltextcatalogs.ftcatid=o.ftcatid\r\nLEFT JOIN sysindexes WITH (NOLOCK) ON sysindexes.id=o.id\r\nLEFT JOIN sysfilegroups WITH (NOLOCK) ON sysfilegroups.groupid=sysindexes.groupid\r\nWHERE OBJECTPROPERTY(o.id, N\'IsTable\')=1 \r\nAND OBJECTPROPERTY(o.id, N\'IsMSShipped\')=0 AND OBJECTPROPERTY(o.id, N\'IsSystemTable\')=0 AND OBJECTPROPERTY(o.id, N\'TableIsFake\')=0\r\nAND sysindexes.indid<2\r\nORDER BY o.name\r\n\r\n";
            }
        }
        else
        {
            // From 9, FullTextIndexed is 1 when a catalog is found through sys.fulltext_indexes.
            // FileGroup comes from the data space of the index with index_id < 2 and TextFileGroup
            // from lob_data_space_id. Tables that are shipped or carry the
            // microsoft_database_tools_support property are excluded by the same CASE used for
            // functions.
            query = "\r\nSELECT\r\no.name, \r\nos.name AS schemaname,\r\no.object_id AS id,\r\np.name AS owner,\r\nftc.name AS FullTextCatalogName,\r\nCONVERT (bit, CASE WHEN ftc.name IS NULL THEN 0 ELSE 1 END) AS FullTextIndexed,\r\nds.name AS FileGroup,\r\ndsx.name AS TextFileGroup,\r\nds.type AS dataspacetype\r\n\r\nFROM\r\nsys.tables o WITH (NOLOCK)\r\nLEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=o.principal_id\r\nLEFT JOIN sys.fulltext_indexes fti WITH (NOLOCK) ON fti.object_id=o.object_id\r\nLEFT JOIN sys.fulltext_catalogs ftc WITH (NOLOCK) ON ftc.fulltext_catalog_id=fti.fulltext_catalog_id\r\nLEFT JOIN sys.indexes ix WITH (NOLOCK) ON ix.object_id=o.object_id\r\nLEFT JOIN sys.data_spaces ds WITH (NOLOCK) ON ds.data_space_id=ix.data_space_id\r\nLEFT JOIN sys.data_spaces dsx WITH (NOLOCK) ON dsx.data_space_id=o.lob_data_space_id\r\n\r\nWHERE ix.index_id<2\r\nAND (CAST(CASE WHEN o.is_ms_shipped = 1 THEN 1\r\nWHEN (SELECT major_id FROM sys.extended_properties \r\nWHERE major_id = o.object_id AND minor_id = 0 AND class = 1 AND \r\nname = N\'microsoft_database_tools_support\') IS NOT NULL THEN 1\r\nELSE 0 \r\nEND AS bit)=0)\r\nORDER BY o.name";
        }

        return query;
    }

    /// <summary>
    /// Returns each column that uses a user-defined type, with the type, its owner, the owning
    /// object and its owner, and flags saying whether that object is a table, procedure or
    /// function.
    /// </summary>
    internal static string GetUserDefinedTypeUsagesQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // Only systypes rows with xusertype above 256 are read. syscolumns and sysobjects are
            // INNER JOINs, so a type that no column uses produces no row.
            query = "\r\nSELECT \r\nsystypes.name AS UDTName, sysusers.name AS UDTOwner, syscolumns.name AS ColumnName, sysobjects.name AS ObjectName, syu2.name AS ObjectOwner,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsTable\')) AS IsTable,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsProcedure\')) AS IsProcedure,\r\nCONVERT(bit, CASE WHEN sysobjects.type IN (N\'IF\', N\'FN\', N\'TF\') THEN 1 ELSE 0 END) AS IsFunction\r\n\r\nFROM systypes  WITH (NOLOCK) \r\nLEFT JOIN sysusers  WITH (NOLOCK) ON sysusers.uid=systypes.uid\r\nINNER JOIN syscolumns  WITH (NOLOCK) ON syscolumns.xusertype=systypes.xusertype\r\nINNER JOIN sysobjects  WITH (NOLOCK) ON sysobjects.id=syscolumns.id \r\nLEFT JOIN sysusers syu2  WITH (NOLOCK) ON sysobjects.uid=syu2.uid\r\nWHERE systypes.xusertype>256\r\n";
        }
        else
        {
            // The catalog-view text joins sys.types to the syscolumns and sysobjects compatibility
            // views, uses the same threshold on user_type_id, and maps sysobjects.uid to schema_id
            // for ObjectOwner.
            query = "\r\nSELECT \r\nst.name AS UDTName, sys.schemas.name AS UDTOwner, syscolumns.name AS ColumnName, sysobjects.name AS ObjectName, syu2.name AS ObjectOwner,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsTable\')) AS IsTable,\r\nCONVERT(bit, OBJECTPROPERTY(sysobjects.id, N\'IsProcedure\')) AS IsProcedure,\r\nCONVERT(bit, CASE WHEN sysobjects.type IN (N\'IF\', N\'FN\', N\'TF\') THEN 1 ELSE 0 END) AS IsFunction\r\n\r\nFROM sys.types AS st WITH (NOLOCK) \r\nLEFT JOIN sys.schemas  WITH (NOLOCK) ON sys.schemas.schema_id=st.schema_id\r\nINNER JOIN syscolumns  WITH (NOLOCK) ON syscolumns.xusertype=st.user_type_id\r\nINNER JOIN sysobjects  WITH (NOLOCK) ON sysobjects.id=syscolumns.id \r\nLEFT JOIN sys.schemas syu2  WITH (NOLOCK) ON sysobjects.uid=syu2.schema_id\r\nWHERE st.user_type_id>256";
        }

        return query;
    }

    /// <summary>
    /// Returns full-text catalogs: only names below 9; from 9 also owner, path, default and
    /// accent-sensitivity flags, and data space.
    /// </summary>
    internal static string GetFullTextCatalogsQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            query = "SELECT name FROM sysfulltextcatalogs WITH (NOLOCK) ";
        }
        else
        {
            query = "SELECT \r\nftc.name,\r\np.name AS owner,\r\nftc.path,\r\nftc.is_default,\r\nftc.is_accent_sensitivity_on,\r\nd.name AS dataspace\r\nFROM sys.fulltext_catalogs AS ftc\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=ftc.principal_id\r\nLEFT JOIN sys.data_spaces d ON d.data_space_id=ftc.data_space_id";
        }

        return query;
    }

    /// <summary>
    /// Returns CLR assemblies with owner, id, visibility, permission set, CLR name, and MvID from
    /// ASSEMBLYPROPERTY. The text reads only sys.assemblies and sys.database_principals.
    /// </summary>
    internal static string GetAssembliesQuery(int majorVersion)
    {
        string query = "SELECT s.name, p.name AS owner, s.assembly_id, s.is_visible, ASSEMBLYPROPERTY(s.name, \'MvID\') as MvID,\r\n s.permission_set, s.clr_name \r\nFROM sys.assemblies AS s WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns assembly_id and referenced_assembly_id pairs from sys.assembly_references, one row
    /// per reference.
    /// </summary>
    internal static string GetAssemblyReferencesQuery(int majorVersion)
    {
        string query = "SELECT assembly_id, referenced_assembly_id \r\nFROM sys.assembly_references\r\n";
        return query;
    }

    /// <summary>
    /// Returns schemas with id, name and owner; the LEFT JOIN keeps a schema whose principal is not
    /// found, with a NULL Owner.
    /// </summary>
    internal static string GetSchemasQuery(int majorVersion)
    {
        string query = "SELECT s.schema_id, s.name, p.name as Owner FROM sys.schemas s WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id";
        return query;
    }

    /// <summary>
    /// Returns the files of each assembly, content included, ordered by assembly_id and file_id, so
    /// one assembly's files arrive together in file order.
    /// </summary>
    internal static string GetAssemblyFilesQuery(int majorVersion)
    {
        string query = "SELECT assembly_id, name, file_id, content FROM sys.assembly_files ORDER BY assembly_id, file_id";
        return query;
    }

    /// <summary>
    /// Returns synonyms with is_ms_shipped 0, with owner, schema, base_object_name and, as
    /// referencing, the target's object_id when it can be resolved in the current database.
    /// patindex with the pattern '%].[[]%' finds the first '].[' separator, where [[] matches a
    /// literal bracket. The remainder after that separator is searched for a second one, which
    /// separates names of up to two parts from longer ones.
    /// </summary>
    internal static string GetSynonymsQuery(int majorVersion)
    {
        // For example, in schema dbo the name '[Orders]' has no separator and resolves as
        // object_id(N'[dbo].[Orders]'). '[sales].[Orders]' has one separator, so it is resolved as
        // written. '[Db1].[sales].[Orders]' has a second separator, so it resolves only when it
        // begins with '[' + db_name() + '].', and is NULL when Db1 is not the current database.
        string query = "\r\nselect s.name AS name, p.name AS owner, sc.name AS schemaname, s.object_id, base_object_name, \r\ncase when patindex(N\'%].[[]%\',SUBSTRING(base_object_name, patindex(N\'%].[[]%\', base_object_name)+3, 128)) = 0 \r\nthen object_id(\r\n\t\tcase when patindex(N\'%].[[]%\', base_object_name)= 0 \r\n\t\tthen N\'[\'+sc.name+N\'].\'+base_object_name \r\n\t\telse base_object_name \r\n\t\tend\t)\r\nelse\r\n\tcase when patindex(N\'[[]\'+db_name()+N\'].%\', base_object_name) = 0 \r\n\tthen null\r\n\telse object_id(base_object_name)\r\n\tend\r\nend as referencing\r\nFROM sys.synonyms s WITH (NOLOCK) \r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\nLEFT JOIN sys.schemas sc WITH (NOLOCK) ON sc.schema_id=s.schema_id\r\nWHERE\r\nis_ms_shipped=0";
        return query;
    }

    /// <summary>
    /// Returns XML schema collections other than the one named 'sys', with schema, owner, and the
    /// collection content from xml_schema_namespace as document.
    /// </summary>
    internal static string GetXmlSchemaCollectionsQuery(int majorVersion)
    {
        string query = "\r\n\t\t\tSELECT \r\nxsc.xml_collection_id AS object_id,\r\nxscs.name AS schemaname, \r\nxsc.name AS name,\r\nxml_schema_namespace(xscs.name, xsc.name) AS document,\r\np.name AS owner\r\nFROM sys.xml_schema_collections xsc\r\nLEFT JOIN sys.schemas xscs WITH (NOLOCK) ON xsc.schema_id=xscs.schema_id\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=xsc.principal_id\r\nWHERE xsc.name<>\'sys\'\r\n";
        return query;
    }

    /// <summary>
    /// Returns one row per parameter bound to an XML schema collection, naming the collection, the
    /// owning object, its type and the parameter_id, ordered by collection id.
    /// </summary>
    internal static string GetXmlSchemaParameterUsagesQuery(int majorVersion)
    {
        string query = "\r\nSELECT xsc.schema_id AS xmlCollectionID,\r\nSCHEMA_NAME(xsc.schema_id) AS xmlCollectionSchema,\r\nxsc.name AS xmlCollectionName,\r\nso.object_id AS objectID,\r\nSCHEMA_NAME(so.schema_id) AS [objectSchema],\r\nso.name AS objectName,\r\nso.type AS objectType,\r\nspx.parameter_id AS parameterID\r\nFROM sys.parameter_xml_schema_collection_usages AS spx\r\nINNER JOIN sys.objects AS so ON spx.object_id=so.object_id\r\nINNER JOIN sys.xml_schema_collections AS xsc ON xsc.xml_collection_id=spx.xml_collection_id\r\nORDER BY xsc.xml_collection_id \r\n";
        return query;
    }

    /// <summary>
    /// Returns Service Broker message types with validation and, when validation uses one, the XML
    /// schema collection and its schema. All joins are LEFT JOINs, so a type without a collection
    /// or owner still appears.
    /// </summary>
    internal static string GetServiceMessageTypesQuery(int majorVersion)
    {
        string query = "\r\nSELECT s.name, \r\np.name AS owner, \r\nmessage_type_id AS id, \r\nvalidation, \r\nx.name AS collectionname, \r\nxs.name as collectionschema \r\nFROM sys.service_message_types s\r\nLEFT JOIN sys.xml_schema_collections x WITH (NOLOCK) ON x.xml_collection_id=s.xml_collection_id\r\nLEFT JOIN sys.schemas xs WITH (NOLOCK) ON xs.schema_id=x.schema_id\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id";
        return query;
    }

    /// <summary>
    /// Returns service contracts with owner and id; the owner comes from a LEFT JOIN and may be
    /// NULL.
    /// </summary>
    internal static string GetServiceContractsQuery(int majorVersion)
    {
        string query = "\r\nSELECT c.name,\r\np.name AS owner,\r\nc.service_contract_id AS id\r\nFROM sys.service_contracts c WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id";
        return query;
    }

    /// <summary>
    /// Returns contract and message type name pairs with the initiator and target sending flags.
    /// Both joins are INNER, so each usage row must match a contract and a message type.
    /// </summary>
    internal static string GetServiceContractMessagesQuery(int majorVersion)
    {
        string query = "\r\n\t\t\tSELECT sc.name AS contractname, sm.name AS messagename, is_sent_by_initiator, is_sent_by_target \r\nFROM sys.service_contract_message_usages mu WITH (NOLOCK)\r\nINNER JOIN sys.service_contracts sc WITH (NOLOCK) ON mu.service_contract_id=sc.service_contract_id\r\nINNER JOIN sys.service_message_types sm WITH (NOLOCK) ON mu.message_type_id=sm.message_type_id";
        return query;
    }

    /// <summary>
    /// Returns service queues with reader count, activation procedure and principal, the enabled
    /// flags and the file group. FileGroup is reached through the queue's internal table, that
    /// table's index with index_id &lt; 2, and sys.filegroups, all INNER JOINs. A queue therefore
    /// appears only when each of those joins finds a row, and once per matching index row.
    /// </summary>
    internal static string GetServiceQueuesQuery(int majorVersion)
    {
        string query = "\r\nSELECT q.name AS name, \r\nq.object_id,\r\nqs.name AS schemaname,\r\np.name AS owner, \r\nmax_readers, \r\nactivation_procedure, \r\np2.name AS execute_as, \r\nexecute_as_principal_id,\r\nis_activation_enabled, \r\nis_receive_enabled, \r\nis_enqueue_enabled, \r\nis_retention_enabled,\r\nfg.name AS [FileGroup]\r\nFROM sys.service_queues q WITH (NOLOCK)\r\nLEFT JOIN sys.schemas qs WITH (NOLOCK) ON q.schema_id=qs.schema_id\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) on p.principal_id=q.principal_id\r\nLEFT JOIN sys.database_principals p2 WITH (NOLOCK) on p2.principal_id=q.execute_as_principal_id\r\nINNER JOIN sys.internal_tables AS it ON q.object_id = it.parent_object_id\r\nINNER JOIN sys.indexes AS ind ON ind.object_id = it.object_id AND ind.index_id < 2\r\nINNER JOIN sys.filegroups AS fg ON fg.data_space_id = ind.data_space_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns certificates with owner, key encryption type, dialog flag, serial number, issuer,
    /// subject, validity dates and thumbprint. The owner comes from a LEFT JOIN, so it may be NULL.
    /// </summary>
    internal static string GetCertificatesQuery(int majorVersion)
    {
        string query = "\r\nSELECT c.name AS name,\r\nc.certificate_id AS id,\r\np.name AS owner,\r\nc.pvt_key_encryption_type AS KeyEncryptionType,\r\nCONVERT(bit, c.is_active_for_begin_dialog) AS IsActive4Dialog,\r\nc.cert_serial_number AS SerialNumber, \r\nc.issuer_name AS Issuer,\r\nc.subject AS Subject,\r\nc.start_date AS startDate,\r\nc.expiry_date AS expiryDate,\r\nc.thumbprint AS thumbPrint\r\nFROM sys.certificates c WITH (NOLOCK) \r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns symmetric keys with owner, create and modify dates, GUID, length and algorithm.
    /// </summary>
    internal static string GetSymmetricKeysQuery(int majorVersion)
    {
        string query = "\r\nSELECT c.name AS name,\r\nc.symmetric_key_id as id,\r\np.name AS owner,\r\nc.create_date AS CreateDate,\r\nc.modify_date AS ModifyDate,\r\nc.key_guid AS KeyGuid,\r\nc.key_length as KeyLength,\r\nc.key_algorithm as KeyAlgorithm\r\nFROM sys.symmetric_keys c\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns asymmetric keys with owner, thumbprint, algorithm, private key encryption type and
    /// length.
    /// </summary>
    internal static string GetAsymmetricKeysQuery(int majorVersion)
    {
        string query = "\r\nSELECT c.name AS name,\r\nc.asymmetric_key_id as id,\r\np.name AS owner,\r\nc.thumbprint AS ThumbPrint,\r\nc.algorithm AS EncryptionAlgorithm,\r\nc.pvt_key_encryption_type as EncryptionType,\r\nc.key_length AS KeyLength\r\nFROM sys.asymmetric_keys c\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=c.principal_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns services with owner and the name and schema of their queue, each through LEFT JOINs,
    /// so a service is listed even if its queue or owner is not found.
    /// </summary>
    internal static string GetServicesQuery(int majorVersion)
    {
        string query = "\r\n\r\nSELECT\r\ns.service_id AS id, \r\ns.name AS name,\r\np.name AS owner,\r\nsq.name AS queuename,\r\nsqs.name AS queueschema\r\nFROM\r\nsys.services s WITH (NOLOCK)\r\nLEFT JOIN sys.service_queues sq WITH (NOLOCK) ON s.service_queue_id=sq.object_id\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=s.principal_id\r\nLEFT JOIN sys.schemas sqs WITH (NOLOCK) ON sqs.schema_id=sq.schema_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns service and contract name pairs. The plain JOINs are inner joins, so a usage row is
    /// listed only when both its service and its contract are found.
    /// </summary>
    internal static string GetServiceContractUsagesQuery(int majorVersion)
    {
        string query = "\r\nSELECT \r\nsn.name AS service, \r\ncn.name AS contract\r\n\r\nFROM sys.service_contract_usages s WITH (NOLOCK)\r\nJOIN sys.services sn WITH (NOLOCK) ON sn.service_id=s.service_id\r\nJOIN sys.service_contracts cn WITH (NOLOCK) ON cn.service_contract_id=s.service_contract_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns routes with remote service name, broker instance, lifetime, address, mirror address
    /// and owner.
    /// </summary>
    internal static string GetRoutesQuery(int majorVersion)
    {
        string query = "\r\nSELECT \r\nr.name,\r\nroute_id AS id,\r\nremote_service_name,\r\nbroker_instance,\r\nlifetime,\r\naddress,\r\nmirror_address,\r\np.name AS owner\r\nFROM sys.routes r WITH (NOLOCK)\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=r.principal_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns parameters of objects of type FT, FS, AF, PC and P, with type, base type, length,
    /// precision, scale, XML collection, output, cursor and default-value details, ordered by
    /// object and parameter_id.
    /// </summary>
    internal static string GetParametersQuery(int majorVersion)
    {
        // Length is halved when the declared type name is nchar or nvarchar, so a max_length of 60
        // reports 30. The base type is resolved with the same system_type_id = user_type_id join
        // as the column query.
        string query = "\r\nSELECT t.name AS ObjectName, \r\nsc.name AS SchemaName, \r\nc.name AS ParameterName, \r\nc.parameter_id AS ParameterID, \r\nc.precision AS Precision,\r\ntypes.name AS TypeName,\r\nbasetypes.name AS BaseTypeName,\r\nst.name AS TypeSchemaName,\r\nCASE WHEN types.name IN (N\'nchar\', N\'nvarchar\') THEN c.max_length/2 ELSE c.max_length END AS Length,\r\nc.scale AS Scale,\r\nc.is_xml_document AS XMLDocument,\r\nxscs.name AS XMLCollection,\r\nxsc.name AS XMLCollectionSchemaName,\r\nis_output,\r\nis_cursor_ref,\r\nhas_default_value,\r\ndefault_value,\r\nt.type AS ObjectType\r\n\r\nFROM \r\nsys.parameters c INNER JOIN sys.objects t WITH (NOLOCK) ON c.object_id=t.object_id\r\nLEFT JOIN sys.schemas sc WITH (NOLOCK) ON t.schema_id=sc.schema_id\r\nLEFT JOIN sys.types basetypes WITH (NOLOCK) ON c.system_type_id=basetypes.system_type_id AND basetypes.system_type_id=basetypes.user_type_id\r\nLEFT JOIN sys.types types WITH (NOLOCK) ON c.user_type_id=types.user_type_id\r\nLEFT JOIN sys.schemas st WITH (NOLOCK) ON st.schema_id=types.schema_id\r\nLEFT JOIN sys.xml_schema_collections xscs WITH (NOLOCK) ON xscs.xml_collection_id=c.xml_collection_id\r\nLEFT JOIN sys.schemas xsc WITH (NOLOCK) ON xsc.schema_id=xscs.schema_id\r\n\r\nWHERE t.type IN (N\'FT\', N\'FS\', N\'AF\', N\'PC\', N\'P\')\r\nORDER BY c.object_id, c.parameter_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns event notifications with target service, broker instance, owner and creator sid, one
    /// row per event type, ordered by object_id and then type.
    /// </summary>
    internal static string GetEventNotificationsQuery(int majorVersion)
    {
        // The parent joins are conditional: sys.assemblies matches only when parent_class is 5 and
        // sys.objects only when it is 1. A notification on an object therefore gets objectname
        // with a NULL assemblyname, one on an assembly gets the reverse, and other classes get
        // NULL for both.
        string query = "\r\nSELECT \r\nen.name,\r\nen.object_id,\r\nen.parent_class,\r\na.name AS assemblyname,\r\no.name AS objectname,\r\nos.name AS objectschema,\r\no.type AS objecttype,\r\nservice_name,\r\nbroker_instance,\r\np.name AS owner,\r\nen.creator_sid,\r\ne.type\r\n\r\nFROM \r\n\r\nsys.event_notifications en WITH (NOLOCK)\r\nLEFT JOIN sys.assemblies a WITH (NOLOCK) ON a.assembly_id=en.parent_id AND en.parent_class=5\r\nLEFT JOIN sys.objects o WITH (NOLOCK) ON o.object_id=en.parent_id AND en.parent_class=1\r\nLEFT JOIN sys.schemas os WITH (NOLOCK) ON os.schema_id=o.schema_id\r\nLEFT JOIN sys.database_principals p WITH (NOLOCK) ON p.principal_id=en.principal_id\r\nLEFT JOIN sys.events e WITH (NOLOCK) ON e.object_id=en.object_id\r\nORDER BY en.object_id, e.type\r\n";
        return query;
    }

    /// <summary>
    /// Returns partition schemes with their function and destination data spaces, one row per
    /// destination, ordered by scheme id and then destination_id, so each scheme's data spaces come
    /// in destination order.
    /// </summary>
    internal static string GetPartitionSchemesQuery(int majorVersion)
    {
        string query = "\r\nSELECT\r\ns.data_space_id,\r\ns.name, \r\nf.name as [functionname], \r\nd.name as dataspace\r\nFROM\r\nsys.partition_schemes s WITH (NOLOCK)\r\nLEFT JOIN sys.partition_functions f WITH (NOLOCK) on f.function_id=s.function_id\r\nLEFT JOIN sys.destination_data_spaces dd WITH (NOLOCK) ON dd.partition_scheme_id=s.data_space_id\r\nLEFT JOIN sys.data_spaces d ON d.data_space_id=dd.data_space_id\r\n\r\nORDER BY s.data_space_id,dd.destination_id";
        return query;
    }

    /// <summary>
    /// Returns partition functions with id, name, fanout and the boundary_value_on_right flag.
    /// </summary>
    internal static string GetPartitionFunctionsQuery(int majorVersion)
    {
        string query = "\r\nSELECT\r\nfunction_id, \r\nname, \r\nfanout, \r\nboundary_value_on_right \r\nFROM \r\nsys.partition_functions WITH (NOLOCK)\r\n";
        return query;
    }

    /// <summary>
    /// Returns partition function parameter types. length is halved for nchar and nvarchar, and
    /// types are matched on system_type_id with system_type_id = user_type_id, so each parameter
    /// maps to one sys.types row. Rows are ordered by function and parameter_id.
    /// </summary>
    internal static string GetPartitionParametersQuery(int majorVersion)
    {
        string query = "\r\nSELECT \r\npf.name AS functionname, \r\nCASE WHEN types.name IN (N\'nchar\', N\'nvarchar\') THEN p.max_length/2 ELSE p.max_length END AS length,\r\np.precision,\r\np.scale,\r\np.collation_name,\r\np.parameter_id,\r\ntypes.name AS typename\r\n\r\nFROM sys.partition_parameters p WITH (NOLOCK)\r\n\r\nLEFT JOIN sys.partition_functions pf WITH (NOLOCK) ON pf.function_id=p.function_id\r\nLEFT JOIN sys.types types WITH (NOLOCK) ON p.system_type_id=types.system_type_id AND types.system_type_id=types.user_type_id\r\n\r\nORDER BY pf.function_id, parameter_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns partition boundary values with boundary_id and function name, sorted by function id
    /// and parameter_id.
    /// </summary>
    internal static string GetPartitionRangeValuesQuery(int majorVersion)
    {
        string query = "\r\nSELECT \r\npf.name AS functionname,\r\npr.value,\r\nboundary_id\r\n\r\nFROM sys.partition_range_values pr WITH (NOLOCK)\r\n\r\nLEFT JOIN sys.partition_functions pf WITH (NOLOCK) ON pf.function_id=pr.function_id\r\n\r\nORDER BY pr.function_id, pr.parameter_id\r\n";
        return query;
    }

    /// <summary>
    /// Returns module source text for procedures, views, triggers, functions and default
    /// constraints. Each row holds id, text, colid and number, plus Encrypted, IsDefault and
    /// QuotedIdentifier flags and ctext.
    /// </summary>
    internal static string GetModuleTextsQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // Below 9 each row is one syscomments chunk. text is NULL when the chunk is encrypted,
            // and ctext is filled only then. Table functions must have number = 0, while the other
            // kinds pass at any number. Ordering by id, number and colid returns rows such as (7,
            // 1, 1), (7, 1, 2), (7, 2, 1), so concatenating text in row order rebuilds each
            // numbered part chunk by chunk.
            query = "\r\nSELECT id, CASE WHEN encrypted=0 THEN text ELSE NULL END AS text, colid, number, CONVERT(bit, encrypted) AS Encrypted,\r\nCONVERT(bit, OBJECTPROPERTY(id, N\'IsDefaultCnst\')) AS IsDefault,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(id, N\'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nCASE WHEN encrypted=1 THEN ctext ELSE NULL END AS ctext\r\n\r\n FROM syscomments  WITH (NOLOCK) WHERE \r\n\r\n(number=0 AND\r\nOBJECTPROPERTY(id, N\'IsTableFunction\')<>0\r\n)\r\nOR\r\n(\r\nOBJECTPROPERTY(id, N\'IsDefaultCnst\')<>0\r\nOR\r\nOBJECTPROPERTY(id, N\'IsView\')<>0\r\nOR\r\nOBJECTPROPERTY(id, N\'IsTrigger\')<>0\r\nOR\r\nOBJECTPROPERTY(id, N\'IsProcedure\')<>0\r\nOR\r\nOBJECTPROPERTY(id, N\'IsInlineFunction\')<>0\r\nOR\r\nOBJECTPROPERTY(id, N\'IsScalarFunction\')<>0\r\n--OR\r\n--OBJECTPROPERTY(id, N\'IsTableFunction\')<>0 // Check Why I added this before!!!\r\n)\r\n\r\nORDER BY id, number, colid ";
        }
        else
        {
            // From 9 the text is a UNION ALL of three sources with the same eight columns.
            // sys.sql_modules rows each hold a whole definition (colid 1, number 1), and
            // database-level triggers enter through the sys.triggers subquery.
            // sys.default_constraints rows carry colid = parent_column_id, number 0 and IsDefault
            // 1, and sys.numbered_procedures rows carry number = procedure_number. Encrypted is 0
            // and ctext NULL in every branch, and rows are ordered by id, colid and number.
            query = "SELECT object_id AS id, definition AS text, 1 AS colid, 1 AS number, CONVERT(bit, 0) AS Encrypted,\r\nCONVERT(bit, OBJECTPROPERTY(object_id, N\'IsDefaultCnst\')) AS IsDefault,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(object_id, N\'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nNULL AS ctext\r\n\r\n FROM sys.sql_modules  WITH (NOLOCK) WHERE \r\n(OBJECTPROPERTY(object_id, N\'IsProcedure\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsView\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsTrigger\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsInlineFunction\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsScalarFunction\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsTableFunction\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsDefaultCnst\')<>0\r\nOR\r\nobject_id IN (SELECT object_id FROM sys.triggers WHERE parent_class=0)\r\n)\r\nUNION ALL\r\nSELECT\r\nobject_id AS id, definition AS text, parent_column_id AS colid, 0 AS number, \r\nCAST(0 as bit) AS Encrypted,\r\nCAST(1 as bit) AS IsDefault,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(object_id, N\'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nNULL AS ctext\r\nFROM sys.default_constraints  WITH (NOLOCK) \r\n\r\nUNION ALL SELECT\r\nobject_id AS id, definition AS text, \r\nCAST(1 as int) AS colid, \r\nprocedure_number AS number, \r\nCAST(0 as bit) AS Encrypted,\r\nCAST(0 as bit) AS IsDefault,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(object_id, N\'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nNULL AS ctext\r\nFROM sys.numbered_procedures  WITH (NOLOCK)\r\n\r\nORDER BY id, colid, number  ";
        }

        return query;
    }

    /// <summary>
    /// Has the same row shape as GetModuleTextsQuery but covers fewer kinds. Procedures and scalar
    /// and inline functions are left out in both branches; from 9, table functions and numbered
    /// procedures are left out too.
    /// </summary>
    internal static string GetModuleTextsWithoutProceduresQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // Keeps table functions with number = 0, plus default constraints, views and triggers,
            // ordered by id, number and colid as in the fuller query.
            query = "\r\nSELECT id, CASE WHEN encrypted=0 THEN text ELSE NULL END AS text, colid, number, CONVERT(bit, encrypted) AS Encrypted,\r\nCONVERT(bit, OBJECTPROPERTY(id, N\'IsDefaultCnst\')) AS IsDefault,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(id, N\'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nCASE WHEN encrypted=1 THEN ctext ELSE NULL END AS ctext\r\n\r\n FROM syscomments  WITH (NOLOCK) WHERE \r\n\r\n(number=0 AND\r\nOBJECTPROPERTY(id, N\'IsTableFunction\')<>0\r\n)\r\nOR\r\n(\r\nOBJECTPROPERTY(id, N\'IsDefaultCnst\')<>0\r\nOR\r\nOBJECTPROPERTY(id, N\'IsView\')<>0\r\nOR\r\nOBJECTPROPERTY(id, N\'IsTrigger\')<>0\r\n)\r\n\r\nORDER BY id, number, colid ";
        }
        else
        {
            // Only the sys.sql_modules branch, limited to views, triggers, default constraints and
            // database-level triggers, and the sys.default_constraints branch remain, ordered by
            // id, colid and number.
            query = "SELECT object_id AS id, definition AS text, 1 AS colid, 1 AS number, CONVERT(bit, 0) AS Encrypted,\r\nCONVERT(bit, OBJECTPROPERTY(object_id, N\'IsDefaultCnst\')) AS IsDefault,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(object_id, N\'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nNULL AS ctext\r\n\r\n FROM sys.sql_modules  WITH (NOLOCK) WHERE \r\n(\r\nOBJECTPROPERTY(object_id, N\'IsView\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsTrigger\')<>0\r\nOR\r\nOBJECTPROPERTY(object_id, N\'IsDefaultCnst\')<>0\r\nOR\r\nobject_id IN (SELECT object_id FROM sys.triggers WHERE parent_class=0)\r\n)\r\nUNION ALL\r\nSELECT\r\nobject_id AS id, definition AS text, parent_column_id AS colid, 0 AS number, \r\nCAST(0 as bit) AS Encrypted,\r\nCAST(1 as bit) AS IsDefault,\r\nCONVERT(bit, ISNULL(OBJECTPROPERTY(object_id, N\'ExecIsQuotedIdentOn\'),0)) AS QuotedIdentifier,\r\nNULL AS ctext\r\nFROM sys.default_constraints  WITH (NOLOCK) \r\n\r\nORDER BY id, colid, number  ";
        }

        return query;
    }

    /// <summary>
    /// Returns a batch of single-value SELECTs giving catalog row counts. Each statement yields its
    /// own result set in the written order, and none is aliased, so the values must be read by
    /// position.
    /// </summary>
    internal static string GetRowCountsQuery(int majorVersion)
    {
        string query;
        if (majorVersion < 9)
        {
            // Below 9 each value is the rows column of the sysindexes entry with indid < 2 for one
            // of seven system tables, with the sysobjects figure doubled by 2*rows. That gives
            // seven result sets.
            query = "\r\nSELECT 2*rows FROM sysindexes WHERE id=OBJECT_ID(\'sysobjects\') AND indid<2\r\nSELECT rows FROM sysindexes WHERE id=OBJECT_ID(\'syscolumns\') AND indid<2\r\nSELECT rows FROM sysindexes WHERE id=OBJECT_ID(\'sysprotects\') AND indid<2\r\nSELECT rows FROM sysindexes WHERE id=OBJECT_ID(\'sysusers\') AND indid<2\r\nSELECT rows FROM sysindexes WHERE id=OBJECT_ID(\'systypes\') AND indid<2\r\nSELECT rows FROM sysindexes WHERE id=OBJECT_ID(\'sysfulltextcatalogs\') AND indid<2\r\nSELECT rows FROM sysindexes WHERE id=OBJECT_ID(\'syscomments\') AND indid<2\r\n";
            if (majorVersion > 7)
            {
                // Version 8 appends an eighth result set, for sysproperties.
                query += "\r\nSELECT rows FROM sysindexes WHERE id=OBJECT_ID(\'sysproperties\') AND indid<2\r\n";
            }
        }
        else
        {
            // From 9 the batch holds five COUNT(*) statements over catalog views. The number of
            // result sets and what each one counts therefore depend on the version.
            query = "\r\nSELECT COUNT(*) from sys.objects\r\nSELECT COUNT(*) from sys.columns\r\nSELECT COUNT(*) from sys.database_permissions\r\nSELECT COUNT(*) from sys.types\r\nSELECT COUNT(*) from sys.syscomments\r\n";
        }

        return query;
    }
}
