/*
 * Turns one parsed column definition into a column on a table, together with the constraints
 * declared inline on it. Convert builds the column from the definition and picks its datatype
 * through GetDataType. It then adds identity sequences, NOT NULL constraints, and inline check or
 * REF constraints. Check and REF constraints are added straight to the parent table's collections
 * instead of the column. The column id, comment and in-memory settings come from the caller.
 */
using System;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces.Enums;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Shared.Utils;
using ZalriLio.Shared.Utils.Exceptions;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population.FolderPopulation
{
    internal class ParsedTableColumnConverter
    {
        private readonly IColumnDefinition m_ColumnDefinition;
        /// <summary>
        /// Position passed to the Column constructor as the column's id.
        /// </summary>
        private readonly int m_ColumnId;

        public ParsedTableColumnConverter(IColumnDefinition definition, int columnId)
        {
            m_ColumnDefinition = definition;
            m_ColumnId = columnId;
        }

        public IColumn Convert(Table parent, string sourceFile, string columnComment, bool inMemoryDefault, bool inMemory, InMemoryMemCompress memCompress)
        {
            // True for 12c or later, and also when the table has no database, in which case 12c
            // behaviour is assumed.
            var isRelease12B = parent.Database?.DatabaseVersion >= ZalriLio.Oracle.Common.DatabaseVersion.TwelveC || parent.Database == null;

            var parsedColumn = new Column(parent, m_ColumnDefinition.Name, m_ColumnId)
            {
                Datatype = GetDataType(parent.Database),
                Collation = m_ColumnDefinition.Collation,
                Nullable = m_ColumnDefinition.Nullable,
                Expression = m_ColumnDefinition.GetExpression(sourceFile),
                Virtual = m_ColumnDefinition.Virtual,
                IdentityAlways = m_ColumnDefinition.IdentityAlways,
                IdentityDefault = m_ColumnDefinition.IdentityDefault,
                IdentityDefaultOnNull = m_ColumnDefinition.IdentityDefaultOnNull,
                UserGenerated = true,
                Hidden = m_ColumnDefinition.Invisible,
                Comment = (m_ColumnDefinition.Invisible && !isRelease12B) ? string.Empty : columnComment,
                EvaluateUsing = m_ColumnDefinition.EvaluateUsing,
                DefaultOnNull = m_ColumnDefinition.DefaultOnNull,
                UnusableBeginningWith = m_ColumnDefinition.UnusableBeginningWith,
                UnusableBefore = m_ColumnDefinition.UnusableBefore,
                Encrypt = m_ColumnDefinition.Encrypt,
                EncryptAlgorithm = m_ColumnDefinition.EncryptAlgorithm,
                IntegrityAlgorithm = m_ColumnDefinition.IntegrityAlgorithm,
                Salt = m_ColumnDefinition.Salt,
                InMemory = inMemory,
                InMemoryMemCompress = memCompress,
                InMemoryDefault = inMemoryDefault
            };

            // Identity columns of any of the three kinds get their own sequence, but only when the
            // definition carries identity sequence options.
            if (parsedColumn.IdentityAlways || parsedColumn.IdentityDefault || parsedColumn.IdentityDefaultOnNull)
            {
                var identitySequence = m_ColumnDefinition.IdentitySequence;
                if (identitySequence != null)
                {
                    // The sequence is named with a new GUID, so each conversion produces a
                    // distinct name; its options are copied from the parsed identity clause.
                    parsedColumn.IdentitySequence = new Sequence(parent.Schema, Guid.NewGuid().ToString(), parent.Database)
                    {
                        CacheSize = identitySequence.CacheSize,
                        Cycle = identitySequence.Cycle,
                        IncrementBy = identitySequence.IncrementBy,
                        LastNumber = identitySequence.StartWith,
                        MaxValue = identitySequence.MaxValue,
                        MinValue = identitySequence.MinValue,
                        Order = identitySequence.Order,
                        Keep = identitySequence.Keep,
                    };

                    // An identity column with sequence options also gets a NOT NULL constraint
                    // from the helper.
                    parsedColumn.NotNullConstraint = ParsedColumnHelper.GetNotNullConstraint(parent, parsedColumn.Name);
                }
            }

            // Nested table columns are marked virtual whatever the definition says.
            if (parsedColumn.Datatype is ZalriLio.Oracle.Common.Datatypes.NestedTable)
            {
                parsedColumn.Virtual = true;
            }

            if (parsedColumn.DefaultOnNull)
            {
                // DEFAULT ON NULL implies a NOT NULL constraint from the helper, replacing any one
                // set for an identity column above.
                parsedColumn.NotNullConstraint = ParsedColumnHelper.GetNotNullConstraint(parent, parsedColumn.Name);
            }

            // An explicit NOT NULL constraint is converted only for a non-nullable column without
            // DEFAULT ON NULL. It therefore replaces an identity-derived constraint but never the
            // DEFAULT ON NULL one.
            if (!parsedColumn.Nullable && !parsedColumn.DefaultOnNull && m_ColumnDefinition.NotNullConstraint != null)
            {
                var parsedConstraintConverter = new ParsedConstraintConverter(m_ColumnDefinition.NotNullConstraint);
                parsedColumn.NotNullConstraint = parsedConstraintConverter.GetNotNullConstraint(parent, parsedColumn);
            }

            foreach (var constraintDefinition in m_ColumnDefinition.InlineConstraints)
            {
                var parsedConstraintConverter = new ParsedConstraintConverter(constraintDefinition);

                // Check constraints go to the table's collection. One flagged IsNotNull also
                // becomes the column's NOT NULL constraint, overriding any constraint set earlier
                // in this method.
                if (constraintDefinition.CheckConstraint)
                {
                    var check = parsedConstraintConverter.GetCheckConstraint(parent, sourceFile, parsedColumn);
                    parent.CheckConstraints.Add(check);

                    if (constraintDefinition.IsNotNull)
                        parsedColumn.NotNullConstraint = check;
                }
                else if (constraintDefinition.RowId || constraintDefinition.Scoped)
                {
                    // A ROWID or SCOPE definition becomes a REF constraint on the table; inline
                    // definitions that are neither check nor REF are skipped.
                    var refConstraint = parsedConstraintConverter.GetRefConstraint(parent, sourceFile, parsedColumn);
                    parent.RefConstraints.Add(refConstraint);
                }
            }
            return parsedColumn;
        }

        private Datatype GetDataType(ISchemaCompareDatabase database)
        {
            // A built-in datatype takes precedence when the definition carries both a built-in and
            // an object datatype.
            if (m_ColumnDefinition.DataType != null)
            {
                var parsedConstraintConverter = new ParsedDatatypeConverter(m_ColumnDefinition.DataType);
                return parsedConstraintConverter.Convert();
            }
            if (m_ColumnDefinition.ObjectDatatype != null)
            {
                var parsedConstraintConverter = new ParsedObjectDatatypeConverter(m_ColumnDefinition.ObjectDatatype);
                return parsedConstraintConverter.Convert(database);
            }
            // A column with neither a built-in nor an object datatype fails conversion with an
            // error naming the column.
            throw new DataCompareException<InvalidOperationException>(SensitiveString.KnownUnsafe("No datatype found for column {0}", m_ColumnDefinition.Name));
        }
    }
}
