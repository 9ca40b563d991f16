/*
 * Four populators each supply, through ISCSimplePopulator, a SQL query and a matching column
 * layout: table types, expression dependencies, full-text stoplists and full-text stopwords. Each
 * query reads system views whose names come from the shared BackupViews via GetView, so the text
 * is rebuilt on every read of Sql. Each TableDefinition is built on first access and kept in
 * m_Defn. Its column names and order mirror the aliases in the query's SELECT list, so the two
 * must be changed together.
 */
using ZalriLio.DalbeBex.Engine.ReadFromBackup;

internal sealed class SCTableUDT2014Populator : ISCSimplePopulator
{
    /// <summary>
    /// Null until TableDefinition is first read; the same instance is returned on later reads.
    /// </summary>
    private TableDefinition m_Defn;
    private readonly BackupViews m_BackupViews;

    internal SCTableUDT2014Populator(BackupViews backupViews)
    {
        m_BackupViews = backupViews;
    }

    string ISCSimplePopulator.Sql
    {
        get
        {
            // View names are looked up on each read of Sql rather than stored, so the query always
            // uses whatever names BackupViews reports for these ids.
            var udtViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_TABLE_TYPES);
            var schemaViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_SCHEMAS);
            var objectViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_OBJECTS);

            // Both joins are LEFT JOINs, so every table type yields a row even with no matching
            // schema or object row; type_schema or table_name is then null.
            return @"SELECT 
                        tt.name AS type_name,  
                        s.name AS type_schema,
                        so.name AS table_name,
                        tt.type_table_object_id AS type_table_object_id,
                        tt.is_memory_optimized AS MemoryOptimized
                    FROM " + udtViewDescription.ViewName + @" AS tt
                    LEFT JOIN " + schemaViewDescription.ViewName + @" AS s ON tt.schema_id = s.schema_id
                    LEFT JOIN " + objectViewDescription.ViewName + @" AS so ON tt.type_table_object_id = so.object_id";
        }
    }

    /// <summary>
    /// Varchar columns use length 128 and the fixed-width int and bool columns pass 0. Each entry's
    /// name matches a query alias, such as MemoryOptimized for tt.is_memory_optimized.
    /// </summary>
    TableDefinition ISCSimplePopulator.TableDefinition { get { return m_Defn ?? (m_Defn = new TableDefinition
      {
          new TableDefinitionComponents("type_name", DBTypes.TVarchar, 128, "type_name"),
          new TableDefinitionComponents("type_schema", DBTypes.TVarchar, 128, "type_schema"),
          new TableDefinitionComponents("table_name", DBTypes.TVarchar, 128, "table_name"),
          new TableDefinitionComponents("type_table_object_id", DBTypes.TInt, 0, "type_table_object_id"),
          new TableDefinitionComponents("MemoryOptimized", DBTypes.TBool, 0, "MemoryOptimized"),
      }); }
    }
}

internal sealed class SCDependenciesPopulator : ISCSimplePopulator
{
    private TableDefinition m_Defn;
    /// <summary>
    /// Source of the dependencies view name; set once in the constructor.
    /// </summary>
    private readonly BackupViews m_BackupViews;

    internal SCDependenciesPopulator(BackupViews backupViews)
    {
        m_BackupViews = backupViews;
    }

    string ISCSimplePopulator.Sql
    {
        get
        {
            // Only the dependencies view is needed, since the query selects names that the view
            // already holds as columns instead of joining them.
            var dependenciesViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_SQL_EXPRESSION_DEPENDENCIES);
            // referencing_class = 1 keeps only dependencies whose referencing side is an object or
            // column. ORDER BY referencing_id puts all rows for one referencing object next to
            // each other.
            return @"SELECT
                        ed.referencing_id AS referencing_id,
                        ed.referenced_id AS referenced_id,
                        ed.referenced_class AS referenced_class,
                        ed.referenced_server_name AS referenced_server_name,
                        ed.referenced_database_name AS referenced_database_name,
                        ed.referenced_schema_name AS referenced_schema_name,
                        ed.referenced_entity_name AS referenced_entity_name
                        FROM " + dependenciesViewDescription.ViewName + @" AS ed
                        WHERE ed.referencing_class = 1
                        ORDER BY ed.referencing_id";
        }
    }

    /// <summary>
    /// referenced_class is read as a byte, matching the tinyint class code in the view; the four
    /// name parts are each varchar 128.
    /// </summary>
    TableDefinition ISCSimplePopulator.TableDefinition { get { return m_Defn ?? (m_Defn = new TableDefinition
      {
          new TableDefinitionComponents("referencing_id", DBTypes.TInt, 0, "referencing_id"),
          new TableDefinitionComponents("referenced_id", DBTypes.TInt, 0, "referenced_id"),
          new TableDefinitionComponents("referenced_class", DBTypes.TByte, 0, "referenced_class"),
          new TableDefinitionComponents("referenced_server_name", DBTypes.TVarchar, 128, "referenced_server_name"),
          new TableDefinitionComponents("referenced_database_name", DBTypes.TVarchar, 128, "referenced_database_name"),
          new TableDefinitionComponents("referenced_schema_name", DBTypes.TVarchar, 128, "referenced_schema_name"),
          new TableDefinitionComponents("referenced_entity_name", DBTypes.TVarchar, 128, "referenced_entity_name"),
      }); }
    }
}

internal sealed class SCStopList2008Populator : ISCSimplePopulator
{
    private TableDefinition m_Defn;
    private readonly BackupViews m_BackupViews;

    internal SCStopList2008Populator(BackupViews backupViews)
    {
        m_BackupViews = backupViews;
    }

    string ISCSimplePopulator.Sql
    {
        get
        {
            var principalsViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_PRINCIPALS);
            var stopListViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_FULLTEXT_STOPLISTS);

            // The LEFT JOIN keeps stoplists whose principal_id has no match in the principals
            // view, with owner then null.
            return @"SELECT
                        fs.name AS name,
                        p.name AS owner
                        FROM " + stopListViewDescription.ViewName + @" fs
                        LEFT JOIN " + principalsViewDescription.ViewName + @" p on p.principal_id = fs.principal_id";
        }
    }

    /// <summary>
    /// Two varchar 128 columns, in the same order as the name and owner aliases.
    /// </summary>
    TableDefinition ISCSimplePopulator.TableDefinition  { get { return m_Defn ?? (m_Defn = new TableDefinition
      {
          new TableDefinitionComponents("name", DBTypes.TVarchar, 128, "name"),
          new TableDefinitionComponents("owner", DBTypes.TVarchar, 128, "owner"),
      }); }
    }
}

internal sealed class SCStopword2008Populator : ISCSimplePopulator
{
    private TableDefinition m_Defn;
    private readonly BackupViews m_BackupViews;

    internal SCStopword2008Populator(BackupViews backupViews)
    {
        m_BackupViews = backupViews;
    }

    string ISCSimplePopulator.Sql
    {
        get
        {
            var stopWordViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_FULLTEXT_STOPWORDS);
            var stopListViewDescription = m_BackupViews.GetView(BackupViewsId.SYS_VIEW_FULLTEXT_STOPLISTS);

            // The query starts from stoplists, so a stoplist with no stopwords still yields one
            // row, with stopword and language_id null.
            return @"SELECT
                        sl.name AS stoplist_name,
                        sw.stopword AS stopword,
                        sw.language_id AS language_id
                        FROM " + stopListViewDescription.ViewName + @" sl
                        LEFT JOIN " + stopWordViewDescription.ViewName + @" sw on sw.stoplist_id = sl.stoplist_id";
        }
    }

    /// <summary>
    /// language_id is an int, while the stoplist name and stopword text are each varchar 128.
    /// </summary>
    TableDefinition ISCSimplePopulator.TableDefinition { get { return m_Defn ?? (m_Defn = new TableDefinition
      {
          new TableDefinitionComponents("stoplist_name", DBTypes.TVarchar, 128, "stoplist_name"),
          new TableDefinitionComponents("stopword", DBTypes.TVarchar, 128, "stopword"),
          new TableDefinitionComponents("language_id", DBTypes.TInt, 0, "language_id"),
      }); }
    }
}
