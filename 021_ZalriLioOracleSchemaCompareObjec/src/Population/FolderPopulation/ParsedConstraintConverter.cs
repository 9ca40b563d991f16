/*
 * Turns a parsed constraint definition into the object model's check, not-null, index, REF and
 * foreign key constraints. Each one gets the definition's enabled, deferrable, initially-deferred,
 * validated and rely flags, and when the definition has no name it gets a new GUID as its name
 * with SystemName set. Check constraints on tables with object-typed columns go through
 * LoadTypeColumns, LoadColumns and TypeColumnReader. Those read the type's source text from the
 * database so that attribute references come out as "COLUMN"."ATTRIBUTE". Index constraints take
 * an inline index, a named dependency index or an implicit unique index built by CreateIndex, in
 * that order of preference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using static ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Index;
using ZalriLio.Oracle.SchemaCompare.Parser;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Shared.Utils.ExtensionMethods;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    using IConstraint = ZalriLio.Oracle.SchemaCompare.Parser.Interfaces.IConstraint;
    internal class ParsedConstraintConverter
    {
        private readonly IConstraint m_ConstraintDefinition;

        public ParsedConstraintConverter(IConstraint definition)
        {
            m_ConstraintDefinition = definition;
        }

        /// <summary>
        /// With an inline column the constraint is bound to that column only. A nested-table column
        /// goes through type expansion, and any other column gets its name plus, when the parsed
        /// text is null, the expression "COL" IS NOT NULL. Without an inline column, names come
        /// from the parsed potential columns, either filtered against the table or expanded through
        /// object types.
        /// </summary>
        public CheckConstraint GetCheckConstraint(ITable parent, string sourceFile, IColumn inlineColumn = null)
        {
            var checkConstraint = new CheckConstraint(parent, string.IsNullOrEmpty(m_ConstraintDefinition.Name) ? Guid.NewGuid().ToString() : m_ConstraintDefinition.Name)
            {
                Expression = m_ConstraintDefinition.GetConstraintText(sourceFile),
                Enabled = m_ConstraintDefinition.Enabled,
                SystemName = string.IsNullOrEmpty(m_ConstraintDefinition.Name),
                Deferrable = m_ConstraintDefinition.Deferrable,
                Deferred = m_ConstraintDefinition.InitiallyDeferred,
                Validated = m_ConstraintDefinition.Validated,
                Rely = m_ConstraintDefinition.Rely
            };
            var constraintColumns = m_ConstraintDefinition.PotentialColumns.ToArray();
            var formattedConstraintColumns = new List<string>();
            if (inlineColumn != null)
            {
                if (inlineColumn.Datatype is ZalriLio.Oracle.Common.Datatypes.NestedTable)
                {
                    LoadTypeColumns(parent, constraintColumns, formattedConstraintColumns, checkConstraint, inlineColumn);
                    return checkConstraint;
                }
                checkConstraint.Columns.Add(inlineColumn.Name);
                checkConstraint.Expression = checkConstraint.Expression == null ? string.Format("\"{0}\" IS NOT NULL", inlineColumn.Name) : checkConstraint.Expression;
                return checkConstraint;
            }
            // Object-typed means OracleType.Other and not a Varray (see GetColumn). If no table
            // column is like that, a potential name is kept only when it exactly matches a table
            // column name, and Intersect also drops duplicates.
            if (!parent.Columns.Any(x => IsTableColumnObjectType(parent, x.Name)))
            {
                var tableColumns = parent.Columns.Select(x => x.Name);
                var columns = m_ConstraintDefinition.PotentialColumns.Intersect(tableColumns).ToArray();
                checkConstraint.Columns.AddRange(columns);
            }
            else
            {
                LoadTypeColumns(parent, constraintColumns, formattedConstraintColumns, checkConstraint);
            }
            return checkConstraint;
        }

        /// <summary>
        /// Walks the potential column names from last to first so each name can be paired with the
        /// one before it. When the previous name is an object-typed column whose type text contains
        /// the current name, the pair becomes "PREV"."CUR" and the extra i-- skips the previous
        /// name because it is used up. Otherwise the current name goes to LoadColumns. For example,
        /// [ADDR, CITY], where ADDR's type text contains CITY, yields only "ADDR"."CITY". Results
        /// come out in reverse source order and are de-duplicated before being appended to the
        /// constraint.
        /// </summary>
        private static void LoadTypeColumns(ITable parent, string[] constraintColumns, List<string> formattedConstraintColumns, CheckConstraint checkConstraint, IColumn inlineColumn = null)
        {
            for (var i = constraintColumns.Count() - 1; i >= 0; i--)
            {
                var constraintColumn = constraintColumns[i];
                var previousConstraintColumn = (i - 1) >= 0 ? constraintColumns[i - 1] : "";
                // With an inline column both lookups ignore the names and give the inline column
                // itself when its datatype is OracleType.Other, else null. Without one they look
                // the name up among the table's object-typed columns. At i = 0 the previous name
                // is empty.
                var isConstraintColumnObjectType = inlineColumn == null ? GetColumn(parent, constraintColumn) : inlineColumn.Datatype.OracleType == OracleType.Other ? inlineColumn : null;
                var isPreviousColumnObjectType = inlineColumn == null ? GetColumn(parent, previousConstraintColumn) : inlineColumn.Datatype.OracleType == OracleType.Other ? inlineColumn : null;

                if (isPreviousColumnObjectType != null)
                {
                    var typeBody = GetTypeBodyText(parent.Database, isPreviousColumnObjectType.Datatype.ToString());

                    if (IsColumnInDefinition(typeBody, constraintColumn))
                    {
                        formattedConstraintColumns.Add(BuildDoubleNameColumn(previousConstraintColumn, constraintColumn));
                        i--;
                    }
                    else
                    {
                        LoadColumns(parent, isConstraintColumnObjectType, formattedConstraintColumns, constraintColumn);
                    }
                }
                else
                {
                    LoadColumns(parent, isConstraintColumnObjectType, formattedConstraintColumns, constraintColumn);
                }
            }
            formattedConstraintColumns = formattedConstraintColumns.Distinct().ToList();
            checkConstraint.Columns.AddRange(formattedConstraintColumns);
        }

        /// <summary>
        /// An object-typed column expands into all of its type's attributes plus the bare column
        /// name, and any other name is added as is.
        /// </summary>
        private static void LoadColumns(ITable parent, IColumn isConstraintColumnObjectType, List<string> formattedConstraintColumns, string constraintColumn)
        {
            if (isConstraintColumnObjectType != null)
            {
                LoadTypeColumns(parent, isConstraintColumnObjectType, formattedConstraintColumns, constraintColumn);
            }
            else
            {
                formattedConstraintColumns.Add(constraintColumn);
            }
        }

        /// <summary>
        /// Reads the type's source, lists its attributes with TypeColumnReader and adds
        /// "COLUMN"."ATTRIBUTE" for each. For example, ADDR with attributes STREET and CITY gives
        /// "ADDR"."STREET", "ADDR"."CITY" and then "ADDR". When the type is not found the body is
        /// empty, so only the bare name is added.
        /// </summary>
        private static void LoadTypeColumns(ITable parent, IColumn isConstraintColumnObjectType, List<string> formattedConstraintColumns, string constraintColumn)
        {
            var typeBody = GetTypeBodyText(parent.Database, isConstraintColumnObjectType.Datatype.ToString());

            var tcr = new TypeColumnReader(typeBody);
            var cols = tcr.GetColumns();

            foreach (var c in cols)
            {
                formattedConstraintColumns.Add(BuildDoubleNameColumn(constraintColumn, c));
            }

            formattedConstraintColumns.Add(constraintColumn);
        }

        private static bool IsTableColumnObjectType(ITable parent, string columnName)
        {
            return GetColumn(parent, columnName) != null;
        }

        /// <summary>
        /// Returns the first column with exactly this name whose datatype is OracleType.Other and
        /// not a Varray, or null.
        /// </summary>
        private static IColumn GetColumn(ITable parent, string columnName)
        {
            return parent.Columns.FirstOrDefault(x => x.Name == columnName && x.Datatype.OracleType == OracleType.Other && !(x.Datatype is Varray));
        }

        /// <summary>
        /// Type names are compared case-insensitively with the datatype text. The loop does not
        /// stop at a match, so the last matching type's Text wins, and the result is an empty
        /// string when none match.
        /// </summary>
        private static string GetTypeBodyText(ISchemaCompareDatabase database, string typeName)
        {
            string typeBody = String.Empty;

            foreach (IType itype in database.Types)
            {
                if (String.Equals(itype.Name.ToUpper(), typeName.ToUpper()))
                {
                    typeBody = itype.Text;
                }
            }

            return typeBody;
        }

        private static string BuildDoubleNameColumn(string potentialType, string potentialColumn)
        {
            return String.Format("\"{0}\".\"{1}\"", potentialType, potentialColumn);
        }

        /// <summary>
        /// Searches from the first "(" of the type text, or from the start when there is none.
        /// Regex.Escape makes this a literal, case-insensitive substring search rather than a
        /// whole-word one.
        /// </summary>
        private static bool IsColumnInDefinition(string textBody, string columnName)
        {
            var columnBody = GetColumnsBody(FindOpenBracketCharacterIdx(textBody), textBody);
            return Regex.Match(columnBody.ToUpper(), Regex.Escape(columnName.ToUpper())).Success;
        }

        private static int FindOpenBracketCharacterIdx(string text)
        {
            Match match = Regex.Match(text.ToUpper(), @"\(");

            if (!match.Success)
            {
                return 0;
            }

            return match.Index;
        }

        /// <summary>
        /// Unlike TypeColumnReader's version, this keeps the bracket character in the result.
        /// </summary>
        private static string GetColumnsBody(int startIdx, string text)
        {
            return text.Substring(startIdx, text.Length - startIdx);
        }

        /// <summary>
        /// Always builds the expression from the column name, ignores any parsed constraint text,
        /// and binds the constraint to that one column.
        /// </summary>
        public CheckConstraint GetNotNullConstraint(Table parent, IColumn column)
        {
            return new CheckConstraint(parent, string.IsNullOrEmpty(m_ConstraintDefinition.Name) ? Guid.NewGuid().ToString() : m_ConstraintDefinition.Name)
            {
                Expression = string.Format("\"{0}\" IS NOT NULL", column.Name),
                Enabled = m_ConstraintDefinition.Enabled,
                SystemName = string.IsNullOrEmpty(m_ConstraintDefinition.Name),
                Deferrable = m_ConstraintDefinition.Deferrable,
                Deferred = m_ConstraintDefinition.InitiallyDeferred,
                Validated = m_ConstraintDefinition.Validated,
                Rely = m_ConstraintDefinition.Rely,
                Columns = { column.Name }
            };
        }

        /// <summary>
        /// An inline index is converted by ParsedIndexConverter and returned. Otherwise a
        /// dependency index name is recorded when a schema is known, either from the definition or
        /// from the remapper's current default. Otherwise, and only if willCreateImplicitIndex, an
        /// implicit unique index is built. A dependency name with no schema from either source is
        /// ignored, and the implicit path still applies.
        /// </summary>
        public IndexConstraint GetIndexConstraint(IFolderSchemaMapper schemaRemapper, TableObject table, String sourceFile, bool willCreateImplicitIndex, ICreateTableStatement createTableStatement = null)
        {
            // Each potential column becomes a non-expression TableColumn of this table. The
            // constraint's own column list keeps these plain names even when the implicit index
            // later swaps some of them for expressions.
            var parsedColumns = m_ConstraintDefinition.PotentialColumns.Select(x => new TableColumn(table.Schema, table.Name, false, x)).ToList();
            var uniqueIndexConstraint = new IndexConstraint((IHasConstraints)table, string.IsNullOrEmpty(m_ConstraintDefinition.Name) ? Guid.NewGuid().ToString() : m_ConstraintDefinition.Name)
            {
                PrimaryKey = m_ConstraintDefinition.PrimaryKey,
                SystemName = string.IsNullOrEmpty(m_ConstraintDefinition.Name),
                Enabled = m_ConstraintDefinition.Enabled,
                Deferrable = m_ConstraintDefinition.Deferrable,
                Deferred = m_ConstraintDefinition.InitiallyDeferred,
                Validated = m_ConstraintDefinition.Validated,
                Rely = m_ConstraintDefinition.Rely
            };

            uniqueIndexConstraint.Columns.AddRange(parsedColumns.Select(x => x.Column));

            if (m_ConstraintDefinition.InlineIndex != null)
            {
                var parsedIndex = new ParsedIndexConverter(m_ConstraintDefinition.InlineIndex);
                uniqueIndexConstraint.Index = parsedIndex.Convert(schemaRemapper, table, sourceFile);

                return uniqueIndexConstraint;
            }

            if (m_ConstraintDefinition.DependencyIndexName != null)
            {
                if (m_ConstraintDefinition.DependencyIndexSchema != null ||
                    schemaRemapper.CurrentDefaultSchema != null)
                {
                    uniqueIndexConstraint.DependencyIndexName = m_ConstraintDefinition.DependencyIndexName;
                    uniqueIndexConstraint.DependencyIndexSchema = m_ConstraintDefinition.DependencyIndexSchema ?? schemaRemapper.CurrentDefaultSchema;

                    return uniqueIndexConstraint;
                }
            }

            if (willCreateImplicitIndex)
            {
                parsedColumns = ValidExpressionAssignForColumn(parsedColumns, table);
                uniqueIndexConstraint.Index = CreateIndex(table, uniqueIndexConstraint, parsedColumns, sourceFile, createTableStatement);
            }

            return uniqueIndexConstraint;
        }

        /// <summary>
        /// Finds table columns that share a name with an index column but differ in whether they
        /// carry an expression. Only hidden virtual columns are swapped: the plain entry is removed
        /// and a new entry holding the column's expression text is appended, so it ends up after
        /// the unchanged columns. Any other mismatch leaves the list as given.
        /// </summary>
        private static List<TableColumn> ValidExpressionAssignForColumn(IList<TableColumn> indexColumns, TableObject table)
        {
            var ret = new List<TableColumn>(indexColumns);
            var same = from column in table.Columns
                       where
                           indexColumns.Any(
                               x => (column.Name == x.Column) && (!string.IsNullOrEmpty(column.Expression) != x.Expression))
                       select column;
            
            foreach (var column in same)
            {
                var ic = table.Columns[column.Name];
                if (!(ic.Hidden && ic.Virtual)) continue;       //only for virtual+hidden = function based ones, can't add expression otherwise

                ret.RemoveAll(x => String.Equals(x.Column, column.Name));
                ret.Add(new TableColumn(table.Schema, table.Name, (!string.IsNullOrEmpty(column.Expression)), ic.Expression));
            }
            return ret;
        }

        /// <summary>
        /// Returns false for anything that is not a Table and for a primary key constraint itself.
        /// Otherwise it is true only when the table has a primary key whose columns equal the given
        /// ones as a set.
        /// </summary>
        private bool IsUniqueConstraintThatWillUsePrimaryKeyIndex(TableObject tableObject, IIndexConstraint indexConstraint, IList<String> uniqueConstraintIndexColumns)
        {
            var tTable = tableObject as Table;
            if (tTable == null || indexConstraint.PrimaryKey)
            {
                return false;
            }
            var primaryKeyConstraint = tTable.IndexConstraints.FirstOrDefault(x => x.PrimaryKey);
            if (primaryKeyConstraint == null)
            {
                return false;
            }
            return SameColumns(primaryKeyConstraint.Columns, uniqueConstraintIndexColumns);
        }

        /// <summary>
        /// The comparison ignores order but requires equal counts. [A, B] and [B, A] match, while
        /// [A, A] and [A, B] do not, because B is missing from the first.
        /// </summary>
        private static bool SameColumns(IList<String> columns1, IList<String> columns2)
        {
            return columns2.Count == columns1.Count &&
                   columns1.All(columns2.Contains) &&
                   columns2.All(columns1.Contains);
        }

        /// <summary>
        /// Builds a unique, visible, normal index named after the constraint, marked Generated when
        /// the constraint name was generated. FillInProperties runs first, then AssignSystemIndex,
        /// and then Unusable is taken from the definition, replacing the false set above. The index
        /// is returned only when the constraint's IsSubIndex accepts it; otherwise the result is
        /// null and the constraint gets no index.
        /// </summary>
        private Index CreateIndex(TableObject table, IndexConstraint indexConstraint, IEnumerable<TableColumn> indexColumns, string sourceFile, ICreateTableStatement createTableStatement = null)
        {
            var index = new Index(table.Schema, indexConstraint.Name, table)
            {
                Unique = true,
                IndexType = RelationalIndexType.Normal,
                Visible = true,
                Unusable = false,
                ParallelDegree = 1,
                ParallelInstances = 1,
                Generated = indexConstraint.SystemName
            };

            // The type becomes Function when any index column matches a virtual table column,
            // comparing the table column's Parent name with TableColumn.Name and its own name with
            // TableColumn.Column.
            if (indexColumns.Any(c => table.Columns.Any(tc => tc.Parent.Name == c.Name && tc.Name == c.Column && tc.Virtual)))       // only for functions ...
            {
                index.IndexType = RelationalIndexType.Function;
            }

            ParsedIndexConverter.FillInProperties(index, table, m_ConstraintDefinition.IndexProperties, sourceFile);
            AssignSystemIndex(createTableStatement, index);
            index.Unusable = m_ConstraintDefinition.Unusable;
            // Every column is added in ascending order.
            index.Columns.AddRange(indexColumns.Select(x => new Tuple<ITableColumn, Order>(x, Order.ASC)));

            if (indexConstraint.IsSubIndex(index))
            {
                return index;
            }
            return null;
        }

        /// <summary>
        /// The constraint is named after the column, not after the parsed definition. The scope
        /// table name and schema are copied only when the definition is scoped.
        /// </summary>
        public RefConstraint GetRefConstraint(Table table, String sourceFile, Column column)
        {
            var ret = new RefConstraint(table, column.Name)
            {
                WithRowId = m_ConstraintDefinition.RowId,
                IsScoped = m_ConstraintDefinition.Scoped
            };

            if (m_ConstraintDefinition.Scoped)
            {
                ret.ScopedTableName = m_ConstraintDefinition.ScopedTableName;
                ret.ScopedTableSchema = m_ConstraintDefinition.ScopedTableSchema;
            }

            return ret;
        }

        public ForeignKeyConstraint GetForeignKeyConstraint(IFolderSchemaMapper schemaRemapper, TableObject table, String sourceFile)
        {
            var foreignKeyConstraint = new ForeignKeyConstraint((IHasConstraints)table, string.IsNullOrEmpty(m_ConstraintDefinition.Name) ? Guid.NewGuid().ToString() : m_ConstraintDefinition.Name)
            {
                SystemName = string.IsNullOrEmpty(m_ConstraintDefinition.Name),
                Enabled = m_ConstraintDefinition.Enabled,
                Deferrable = m_ConstraintDefinition.Deferrable,
                Deferred = m_ConstraintDefinition.InitiallyDeferred,
                Validated = m_ConstraintDefinition.Validated,
                Rely = m_ConstraintDefinition.Rely
            };
            var foreignKeyProperties = m_ConstraintDefinition.ForeignKeyProperties;
            // ON DELETE CASCADE takes precedence over SET NULL, and with neither set
            // OnDeleteAction keeps its default.
            if (foreignKeyProperties.OnDeleteCascade)
            {
                foreignKeyConstraint.OnDeleteAction = ForeignKeyOnDeleteAction.Cascade;
            }
            else if (foreignKeyProperties.OnDeleteSetNull)
            {
                foreignKeyConstraint.OnDeleteAction = ForeignKeyOnDeleteAction.SetNull;
            }

            // The referenced side is a nameless IndexConstraint on a new Table object that carries
            // only the referenced schema and name. A blank referenced schema means the
            // constraining table's own schema; any other schema goes through the remapper.
            foreignKeyConstraint.ReferencedIndex = new IndexConstraint(new Table(String.IsNullOrWhiteSpace(foreignKeyProperties.ReferencedSchema) ? table.Schema : schemaRemapper.GetRemappedSchema(foreignKeyProperties.ReferencedSchema), foreignKeyProperties.ReferencedName, table.Database), string.Empty);
            var constraintColumns = m_ConstraintDefinition.PotentialColumns.ToArray();
            var referencedColumns = foreignKeyProperties.ReferencedColumns.ToArray();

            // Local and referenced columns are paired by position, so the i-th local column maps
            // to the i-th referenced column, and the loop runs over the local column count.
            for (int i = 0; i < constraintColumns.Count(); i++)
            {
                foreignKeyConstraint.Columns.Add(new KeyValuePair<string, string>(constraintColumns[i], referencedColumns[i]));
            }
            return foreignKeyConstraint;
        }

        /// <summary>
        /// Looks at each ALTER INDEX statement attached to the create-table statement that sets
        /// parallel degree or instances to 2 or more. A generated index takes that statement's name
        /// when the name starts with SYS_ in any case. The loop does not stop at a match, so the
        /// last qualifying statement wins, and with a null statement nothing changes.
        /// </summary>
        public void AssignSystemIndex(ICreateTableStatement createTableStatement, Index index)
        {
            if (createTableStatement != null)
            {
                var alterIndexes = createTableStatement.Alters.AlterIndexStatements;
                foreach (var alterIndexStatement in alterIndexes)
                {
                    if (alterIndexStatement.ParallelDegree >= 2 || alterIndexStatement.ParallelInstances >= 2)
                    {
                        if (alterIndexStatement.IndexName.Name.StartsWith("SYS_", StringComparison.OrdinalIgnoreCase) && index.Generated)
                        {
                            index.Name = alterIndexStatement.IndexName.Name;
                        }
                    }
                }
            }
        }
    }
}
