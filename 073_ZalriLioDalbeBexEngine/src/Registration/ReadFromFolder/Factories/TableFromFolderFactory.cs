using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Syntax.General;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.TablesViews;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using AstIndex = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Index;
using AstTable = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.Table;
using AstAlterTable = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter.AlterTable;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder.Factories
{
    /// <summary>
    /// Builds tables, and the columns of table types and table-valued functions, from CREATE TABLE
    /// and ALTER TABLE statements in a script file: columns with their types, defaults and
    /// identity; primary keys, unique constraints, check constraints, foreign keys and inline indexes.
    /// </summary>
    internal sealed class TableFromFolderFactory
    {
        private readonly Database m_Database;
        private readonly ScriptDatabaseInformation m_DBInfo;
        private readonly IdentifierGenerator m_IdentifierGenerator;
        private readonly ScriptFileReader m_ScriptFileReader;
        private readonly FileInfo m_FileInfo;
        private readonly IndexFromFolderFactory m_IndexFromFolderFactory;
        private readonly IWriteOnlyPostProcessing m_PostProcessing;
        private readonly LazyFileContents m_FileContents;
        private readonly bool m_IsCaseSensitive;

        public TableFromFolderFactory(Database database, ScriptDatabaseInformation dbInfo, IdentifierGenerator identifierGenerator,
            ScriptFileReader scriptFileReader, FileInfo fileInfo, IndexFromFolderFactory indexFromFolderFactory,
            IWriteOnlyPostProcessing postProcessing, LazyFileContents fileContents, bool isCaseSensitive)
        {
            m_Database = database;
            m_DBInfo = dbInfo;
            m_IdentifierGenerator = identifierGenerator;
            m_ScriptFileReader = scriptFileReader;
            m_FileInfo = fileInfo;
            m_IndexFromFolderFactory = indexFromFolderFactory;
            m_PostProcessing = postProcessing;
            m_FileContents = fileContents;
            m_IsCaseSensitive = isCaseSensitive;
        }

        public Table CreateTableInner(Element currentNode, Name nameAst, AstTable tableAst)
        {
            int id = m_IdentifierGenerator.GetNewIdentifier();
            var table = new Table(nameAst.Schema ?? m_DBInfo.DefaultOwner, nameAst.Object, id, m_Database.CaseSensitive)
            {
                Database = m_Database,
                HistoryRetentionPeriod = HistoryRetentionPeriod.Infinite,
                ScriptSource = new ScriptSource(m_FileInfo, currentNode.TreeStart, currentNode.TreeEnd)
            };
            var definition = tableAst.GetChildren().OfType<TablePropertyList>().FirstOrDefault();
            if (definition == null)
                return table;

            short ordinal = 1;
            foreach (ColumnDefinition col in definition.ColumnDefinitions)
            {
                table.Fields.Add(ProcessColumnDefinition(col, ordinal++, table));
                AddInlineIndexForColumn(col, table);
            }
            ProcessTableConstraints(definition.TableConstraints.OfType<Constraint>(), table, false, null);
            AddTableInlinedIndexes(definition.InlineIndexes, table);
            // ON scheme (column): the scheme may be in a later file, so it is joined by name once every file is read.
            if (tableAst.PartitionSchemeName != null)
            {
                table.PartitionedField = table.Fields[tableAst.PartitionColumnName];
                m_PostProcessing.AddTablePartitionSchemeToPostProcess(table, tableAst.PartitionSchemeName);
            }
            return table;
        }

        /// <summary>
        /// Table-level constraints, of a CREATE TABLE (placed by their own text) or of an ALTER TABLE
        /// ... ADD (placed by the statement, which may be WITH NOCHECK).
        /// </summary>
        private void ProcessTableConstraints(IEnumerable<Constraint> constraints, Table table, bool noCheck, ScriptSource scriptSource)
        {
            foreach (var constraint in constraints)
            {
                switch (constraint.ConstraintType)
                {
                    case ConstraintType.PrimaryKey:
                        CreateTableProcessPrimaryKey(constraint, table, null, scriptSource);
                        break;
                    case ConstraintType.Unique:
                        CreateTableProcessUniqueIndex(constraint, table, null, scriptSource);
                        break;
                    case ConstraintType.Check:
                        CreateTableProcessCheckConstraint(constraint, table, null, noCheck, scriptSource);
                        break;
                    case ConstraintType.ForeignKey:
                        CreateTableProcessForeignKey(constraint, table, null, noCheck, scriptSource);
                        break;
                }
            }
        }

        /// <summary>
        /// A column of a table, table type or table-valued function (the owner is set on the field
        /// by the collection it is added to).
        /// </summary>
        public Field ProcessColumnDefinition(ColumnDefinition col, short ordinal, IDatabaseObject owner)
        {
            var field = new Field(col.ColumnName)
            {
                Database = m_Database,
                TableOrView = owner as ViewTableSuperClass,
                ColumnID = ordinal,
                Ordinal = ordinal,
                RowGUIDCol = col.IsRowGuidCol,
                Filestream = col.Filestream,
                Sparse = col.Sparse,
                ColumnSet = col.ColumnSet,
                Persisted = col.Persisted
            };
            if (col.ColumnType == ColumnType.Computed)
            {
                field.Computed = true;
                field.ComputedText = m_ScriptFileReader.ReadFromScriptFile(col.ComputedExpression);
                field.AllowNulls = true;
            }
            else
            {
                field.SqlType = new NonComputedColumnDataTypeFromFolderFactory(m_Database.ServerMajorVersion, m_DBInfo.DefaultCollation)
                    .CreateNonComputedColumnDataType(field, col);
                if (field.SqlType == SqlType.Xml && col.DataType.Parameters != null)
                    QueueXmlSchemaCollection(field, col.DataType.Parameters);
                if (col.Collation != null)
                    field.Collation = col.Collation;
                // A column is nullable unless NOT NULL is given, or it is in a primary key
                // (settled when the key is read).
                field.AllowNulls = col.Nullability != Nullability.NotNull;
                field.NullabilityExplicitlySet = col.Nullability == Nullability.Null || col.Nullability == Nullability.NotNull;
            }

            var identity = col.Identity;
            if (identity != null)
            {
                field.Identity = true;
                field.AllowNulls = false;
                field.NotForReplication = identity.IsNotForReplication;
                field.IdentitySeed = identity.Seed == null ? 1 : (identity.SeedIsNegated ? -identity.Seed.IntValue : identity.Seed.IntValue);
                field.IdentityIncrement = identity.Increment == null ? 1 : (identity.IncrementIsNegated ? -identity.Increment.IntValue : identity.Increment.IntValue);
            }

            var defaultConstraint = col.Default;
            if (defaultConstraint != null)
            {
                field.DefaultText = m_ScriptFileReader.ReadFromScriptFile(defaultConstraint.DefaultExpression);
                field.DRIDefault = defaultConstraint.ConstraintName ?? (owner is Table table ? GeneratedName("DF", table, new[] { col.ColumnName }) : null);
                field.DRIDefaultIsSystemNamed = string.IsNullOrEmpty(defaultConstraint.ConstraintName);
                field.DRIDefaultID = m_IdentifierGenerator.GetNewIdentifier();
            }
            return field;
        }

        /// <summary>
        /// xml (DOCUMENT|CONTENT collection) or xml (collection): the collection may be in a later file,
        /// so it is joined by name once every file is read.
        /// </summary>
        private void QueueXmlSchemaCollection(Field field, ASTParser.Interfaces.IDataTypeParameters parameters)
        {
            var keyword = parameters.Keyword;
            field.XmlDocument = string.Equals(keyword, "DOCUMENT", System.StringComparison.OrdinalIgnoreCase);
            var collection = parameters.Name != null ? parameters.Name.Object
                : field.XmlDocument || string.Equals(keyword, "CONTENT", System.StringComparison.OrdinalIgnoreCase) ? null : keyword;
            if (!string.IsNullOrEmpty(collection))
                m_PostProcessing.AddXmlCollectionNameForField(field, Utils.BuildFullyQualifiedName(parameters.Name?.Schema ?? m_DBInfo.DefaultOwner, collection));
        }

        /// <summary>
        /// Column-level PRIMARY KEY, UNIQUE, CHECK and FOREIGN KEY constraints of a table column.
        /// </summary>
        public void AddInlineIndexForColumn(ColumnDefinition col, Table table)
        {
            if (col.Constraints == null)
                return;
            var columns = new List<string> { col.ColumnName };
            foreach (var constraint in col.Constraints)
            {
                switch (constraint.ConstraintType)
                {
                    case ConstraintType.PrimaryKey:
                        CreateTableProcessPrimaryKey(constraint, table, columns, null);
                        break;
                    case ConstraintType.Unique:
                        CreateTableProcessUniqueIndex(constraint, table, columns, null);
                        break;
                    case ConstraintType.Check:
                        CreateTableProcessCheckConstraint(constraint, table, columns, false, null);
                        break;
                    case ConstraintType.ForeignKey:
                        CreateTableProcessForeignKey(constraint, table, columns, false, null);
                        break;
                }
            }
        }

        public RelationalIndex CreateTableProcessPrimaryKey(Constraint constraint, Table table, IList<string> columns, ScriptSource scriptSource)
        {
            // A primary key is clustered unless NONCLUSTERED is stated, or unless (found once every file
            // is read) the table has another clustered index.
            var index = CreateKeyIndex(constraint, table, columns, constraint.Clustering != ClusteringType.NonClustered, scriptSource);
            index.PrimaryKey = true;
            if (constraint.Clustering == ClusteringType.NotSpecified)
                m_PostProcessing.AddPrimaryKeyWithUnspecifiedClustering(index);
            foreach (var indexField in index.Fields)
                indexField.Field.AllowNulls = false;
            return index;
        }

        public RelationalIndex CreateTableProcessUniqueIndex(Constraint constraint, Table table, IList<string> columns, ScriptSource scriptSource)
        {
            // A unique constraint is nonclustered unless CLUSTERED is stated.
            var index = CreateKeyIndex(constraint, table, columns, constraint.Clustering == ClusteringType.Clustered, scriptSource);
            index.UniqueConstraint = true;
            return index;
        }

        private RelationalIndex CreateKeyIndex(Constraint constraint, Table table, IList<string> columns, bool clustered, ScriptSource scriptSource)
        {
            bool systemNamed = string.IsNullOrEmpty(constraint.ConstraintName);
            var name = systemNamed ? GeneratedName(constraint.ConstraintType == ConstraintType.PrimaryKey ? "PK" : "UQ", table, columns ?? constraint.Columns) : constraint.ConstraintName;
            var index = new RelationalIndex(table, name, systemNamed, m_Database.CaseSensitive)
            {
                Database = m_Database,
                SysobjectID = m_IdentifierGenerator.GetNewIdentifier(),
                Clustered = clustered,
                Unique = true,
                FileGroupOrPartitionScheme = constraint.PartitionSchemeName ?? constraint.Filegroup,
                ScriptSource = scriptSource ?? SourceOf(constraint)
            };
            AddIndexFields(index, table, columns ?? constraint.Columns, constraint);
            IndexPropertyMutator.CreateTableProcessIndexHints(constraint, index);
            table.Indexes.Add(index);
            return index;
        }

        private static void AddIndexFields(Index index, Table table, IEnumerable<string> columns, Constraint constraint)
        {
            var descending = constraint.OrderedColumns == null
                ? new HashSet<string>()
                : new HashSet<string>(((IEnumerable<IOrderedColumn>) constraint.OrderedColumns).Where(c => c.Ordering == ColumnOrdering.Descending).Select(c => c.ColumnName));
            foreach (var columnName in columns)
            {
                var field = table.Fields[columnName];
                if (field != null && !index.Fields.ContainsKey(columnName))
                    index.Fields.Add(new Model.IndexField(field) { Descending = descending.Contains(columnName) });
            }
        }

        /// <summary>
        /// A FOREIGN KEY clause; the referenced table may be in a later file, so the key's columns
        /// are joined by name once every file is read (DatabaseModelPostProcessor).
        /// </summary>
        public ForeignKey CreateTableProcessForeignKey(Constraint constraint, Table table, IList<string> columns, bool noCheck, ScriptSource scriptSource)
        {
            bool systemNamed = string.IsNullOrEmpty(constraint.ConstraintName);
            var referenced = constraint.ForeignTable;
            var name = systemNamed ? GeneratedName("FK", table, columns ?? constraint.Columns) : constraint.ConstraintName;
            var key = new ForeignKey(table, name, systemNamed, m_Database.CaseSensitive)
            {
                Database = m_Database,
                SysobjectID = m_IdentifierGenerator.GetNewIdentifier(),
                ReferencedFieldNames = constraint.ForeignColumns.OfType<IOrderedColumn>().Select(c => c.ColumnName).ToList(),
                DeleteAction = ToReferentialAction(constraint.ForeignOnDelete),
                UpdateAction = ToReferentialAction(constraint.ForeignOnUpdate),
                NoCheck = noCheck,
                NotForReplication = constraint.IsNotForReplication,
                ScriptSource = scriptSource ?? SourceOf(constraint)
            };
            key.SetNamesFromScript(columns ?? constraint.Columns, Utils.BuildFullyQualifiedName(referenced.Schema ?? m_DBInfo.DefaultOwner, referenced.Object));
            table.ForeignKeys.Add(key);
            m_Database.ForeignKeys.Add(key);
            return key;
        }

        /// <summary>
        /// The name of a key or constraint written without one: its kind and table as the server names
        /// it, then (but for the one primary key) its columns (a table-level check: its place among the
        /// table's checks) in place of the server's random suffix, so that two folders name it alike.
        /// </summary>
        private static string GeneratedName(string kind, Table table, IEnumerable<string> columns)
        {
            return kind + "__" + table.Name + (kind == "PK" ? string.Empty : "__" + string.Join("_", columns));
        }

        /// <summary>
        /// Where a constraint written inside its table's statement stands in the file.
        /// </summary>
        private ScriptSource SourceOf(Element constraint)
        {
            return new ScriptSource(m_FileInfo, constraint.TreeStart, constraint.TreeEnd);
        }

        private static ReferentialAction ToReferentialAction(FkAction action)
        {
            switch (action)
            {
                case FkAction.Cascade: return ReferentialAction.Cascade;
                case FkAction.SetNull: return ReferentialAction.SetNull;
                case FkAction.SetDefault: return ReferentialAction.SetDefault;
                default: return ReferentialAction.NoAction;
            }
        }

        public CheckConstraint CreateTableProcessCheckConstraint(Constraint constraint, Table table, IList<string> columns, bool noCheck, ScriptSource scriptSource)
        {
            bool systemNamed = string.IsNullOrEmpty(constraint.ConstraintName);
            var checkConstraint = new CheckConstraint(systemNamed ? GeneratedName("CK", table, columns ?? new[] { (table.CheckConstraints.Count + 1).ToString() }) : constraint.ConstraintName, systemNamed, m_Database.CaseSensitive)
            {
                Table = table,
                SysobjectID = m_IdentifierGenerator.GetNewIdentifier(),
                Text = m_ScriptFileReader.ReadFromScriptFile(constraint.CheckCondition),
                NoCheck = noCheck,
                NotForReplication = constraint.IsNotForReplication
            };
            if (columns != null)
                foreach (var columnName in columns)
                {
                    var field = table.Fields[columnName];
                    if (field != null)
                        checkConstraint.Fields.Add(field);
                }
            checkConstraint.ScriptSourceForDefinition = scriptSource ?? SourceOf(constraint);
            table.CheckConstraints.Add(checkConstraint);
            return checkConstraint;
        }

        /// <summary>
        /// INDEX clauses written inside the table body.
        /// </summary>
        public void AddTableInlinedIndexes(IEnumerable<AstIndex> inlineIndexes, Table table)
        {
            if (inlineIndexes == null)
                return;
            foreach (var indexAst in inlineIndexes)
                m_IndexFromFolderFactory.CreateIndex(indexAst, table, m_FileInfo);
        }

        /// <summary>
        /// ALTER TABLE ... [WITH CHECK|NOCHECK] ADD: columns and PRIMARY KEY, UNIQUE, CHECK and FOREIGN KEY
        /// constraints are added to a table read earlier. Other alterations, and tables not yet read,
        /// are left to the ignorer's message.
        /// </summary>
        public void ProcessNodeAlterTable(Element currentNode)
        {
            var alterTable = currentNode as AstAlterTable;
            // Other alterations (and ones the parser kept as a run of words) hold no AlterTableAdd.
            var add = alterTable?.GetChildren().OfType<ASTParser.Syntax.Statements.CreateOrAlter.AlterTableAdd>().FirstOrDefault();
            if (add == null || alterTable.NewObjectNode == null)
                return;
            var name = alterTable.NewObjectNode;
            var table = m_Database.Tables[name.Schema ?? m_DBInfo.DefaultOwner, name.Object];
            if (table == null)
                return;
            var scriptSource = new ScriptSource(m_FileInfo, currentNode.TreeStart, currentNode.TreeEnd);
            bool noCheck = add.Check == ASTParser.Syntax.Statements.CreateOrAlter.AlterTableWith.NoCheck;
            if (add.NewProperties.ColumnDefinitions.Count > 0)
                table.AddColumnsScriptSource(scriptSource);
            foreach (ColumnDefinition col in add.NewProperties.ColumnDefinitions)
            {
                table.Fields.Add(ProcessColumnDefinition(col, (short) (table.Fields.Count + 1), table));
                AddInlineIndexForColumn(col, table);
            }
            ProcessTableConstraints(add.NewProperties.TableConstraints.OfType<Constraint>(), table, noCheck, scriptSource);
        }
    }
}
