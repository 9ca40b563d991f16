/*
 * Builds the warnings shown before a deployment, all at once in the constructor, from a
 * synchronization settings object. It first checks the database versions on the first source and
 * target found. Then, for each table with included rows, it checks the column datatypes with the
 * directed source and target, followed by the table's invalid rows. Each warning subclass passes a
 * fixed severity and kind to the base class, and builds its Name and Description text on request
 * from the settings or result it holds. CompareTo orders warnings by severity, then kind, then
 * name or description. A separate comparer orders table results by their target-table foreign keys
 * for a topological sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.DataCompare.Results;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using OracleType = ZalriLio.Oracle.Common.Datatypes.OracleType;

namespace ZalriLio.Oracle.DataCompare.Synchronization
{
    /// <summary>
    /// The list is filled once in the constructor and is not recalculated if the settings change
    /// later.
    /// </summary>
    public class SynchronizationWarnings : List<SynchronizationWarnings.SynchronizationWarning>
    {
        public abstract class SynchronizationWarning : IComparable<SynchronizationWarning>
        {
            private readonly WarningType m_TypeOfWarning;
            private readonly SeverityLevel m_Severity;

            protected SynchronizationWarning(SeverityLevel severity, WarningType warningType)
            {
                m_Severity = severity;
                m_TypeOfWarning = warningType;
            }

            public SeverityLevel Severity => m_Severity;

            public WarningType TypeOfWarning => m_TypeOfWarning;

            /// <summary>
            /// Covers the kinds listed below; ColumnMappingWarning overrides this property. Any
            /// kind not listed throws ArgumentOutOfRangeException.
            /// </summary>
            public virtual string Title
            {
                get
                {
                    switch (TypeOfWarning)
                    {
                        case WarningType.InvalidDataWarning:
                            return "Invalid data cannot be deployed";
                        case WarningType.DataTypesNotIdenticalWarning:
                            return "Datatype mismatch";
                        case WarningType.DeprecatedOracleVersion:
                            return "Oracle 9i and 10g support is deprecated";
                        case WarningType.XmlDataExceedsMaxLiteralLength:
                            return "XML value exceeds maximum support size";
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }

            public abstract string Description { get; }

            public abstract string Name { get; }

            /// <summary>
            /// A null other compares as smaller, so this warning sorts after it. Severity and kind
            /// compare by their numeric enum values, so an ascending sort puts Low before High.
            /// Example: two High warnings, a ColumnMappingWarning (0) and an InvalidDataWarning
            /// (1), are ordered by kind, with the column mapping warning first.
            /// </summary>
            public int CompareTo(SynchronizationWarning other)
            {
                if (other == null)
                    return 1;

                int comparison = Severity.CompareTo(other.Severity);
                if (comparison != 0)
                    return comparison;

                comparison = TypeOfWarning.CompareTo(other.TypeOfWarning);
                if (comparison != 0)
                    return comparison;

                // When both names are non-null they decide the order alone, even if they are
                // equal; descriptions are compared only when a name is missing. The comparison is
                // ordinal and ignores case.
                if (other.Name != null && Name != null)
                    return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);

                if (other.Description != null && Description != null)
                    return string.Compare(Description, other.Description, StringComparison.OrdinalIgnoreCase);

                return 0;
            }

            /// <summary>
            /// These numeric values set the order of kinds in CompareTo.
            /// </summary>
            public enum WarningType
            {
                ColumnMappingWarning = 0,
                InvalidDataWarning = 1,
                DataTypesNotIdenticalWarning = 2,
                DeprecatedOracleVersion = 3,
                XmlDataExceedsMaxLiteralLength = 4
            }

            /// <summary>
            /// Ascending values, so High compares greatest.
            /// </summary>
            public enum SeverityLevel
            {
                Low = 0,
                Medium = 1,
                High = 2
            }
        }

        private readonly SynchronizationSettings m_SynchronizationSettings;

        /// <summary>
        /// CalculateWarnings runs here, so the comparison result and the per-table synchronization
        /// settings must already be in place when the object is built.
        /// </summary>
        public SynchronizationWarnings(SynchronizationSettings synchronizationSettings)
        {
            if (synchronizationSettings == null)
            {
                throw new ArgumentNullException("synchronizationSettings");
            }
            m_SynchronizationSettings = synchronizationSettings;
            CalculateWarnings();
        }

        private void CalculateWarnings()
        {
            // The version warning is added first and does not depend on whether any rows are
            // included.
            WarnAboutDeprecatedVersion();

            foreach (TableComparisonResult tableComparisonResult in m_SynchronizationSettings.ComparisonResult.TableResults)
            {
                // Tables with no included rows produce no warnings at all, including for invalid
                // data. The settings are looked up by the result object itself.
                if (m_SynchronizationSettings.TableSynchronizationSettings[tableComparisonResult].RowIncludeStates.IncludedRowCount != 0)
                {
                    foreach (ReadOnlyColumnComparisonSettings colSetting in tableComparisonResult.Settings.ColumnComparisonSettings)
                    {
                        // Directed columns are used so that "source" is the side the data will
                        // come from in either direction.
                        IColumn target = SynchronizationUtils.GetDirectedTargetColumn(colSetting, m_SynchronizationSettings.SynchronizationDirection);
                        IColumn source = SynchronizationUtils.GetDirectedSourceColumn(colSetting, m_SynchronizationSettings.SynchronizationDirection);

                        // Raised when Datatype.AreSame holds but the target does not pass
                        // HasGreaterOrEqualRangeThan against the source. A null column or datatype
                        // on either side skips the check.
                        if (target?.Datatype != null)
                        {
                            if (source?.Datatype != null &&
                            Datatype.AreSame(target.Datatype, source.Datatype) && !target.Datatype.HasGreaterOrEqualRangeThan(source.Datatype))
                            {
                                Add(new ColumnMappingWarning(colSetting));
                            }
                        }

                        // This requires AreSame to be false while the check above requires it to
                        // be true, so a column gets at most one of the two warnings. A mismatch is
                        // reported only when CanCompare accepts the pair.
                        if (target?.Datatype != null)
                        {
                            if (source?.Datatype != null && !Datatype.AreSame(target.Datatype, source.Datatype) &&
                                Datatype.CanCompare(source.Datatype, target.Datatype))
                            {
                                Add(new DatatypesNotIdenticalWarning(colSetting));
                            }
                        }
                    }
                    // At most one invalid-data warning is added per table, after that table's
                    // column warnings.
                    if (tableComparisonResult.HasInvalidData)
                    {
                        Add(new InvalidDataWarning(tableComparisonResult));
                    }
                }
            }
        }

        /// <summary>
        /// Only the first table result with a non-null source table is checked for the source
        /// database, and likewise for the target. Versions at or below TenG2 are flagged. If both
        /// sides qualify, both identifiers go into one warning rather than two.
        /// </summary>
        private void WarnAboutDeprecatedVersion()
        {
            // Find the database
            ISchemaCompareDatabase sourceDatabase = m_SynchronizationSettings.ComparisonResult.TableResults.FirstOrDefault(tr => tr?.Settings?.SourceTable != null)?.Settings?.SourceTable?.Database;
            ISchemaCompareDatabase targetDatabase = m_SynchronizationSettings.ComparisonResult.TableResults.FirstOrDefault(tr => tr?.Settings?.TargetTable != null)?.Settings?.TargetTable?.Database;

            // determine whether either is a deprecated version
            List<string> deprecatedVersions = new List<string>();
            if (sourceDatabase != null && sourceDatabase.DatabaseVersion <= DatabaseVersion.TenG2)
            {
                deprecatedVersions.Add(sourceDatabase.Identifier.ToString());
            }
            if (targetDatabase != null && targetDatabase.DatabaseVersion <= DatabaseVersion.TenG2)
            {
                deprecatedVersions.Add(targetDatabase.Identifier.ToString());
            }

            // Warn if needed
            if (deprecatedVersions.Count >= 1)
            {
                Add(new DeprecatedOracleVersionWarning(deprecatedVersions));
            }
        }
    }

    /// <summary>
    /// High severity. Its text uses the settings' SourceColumn and TargetColumn properties
    /// directly.
    /// </summary>
    public class ColumnMappingWarning : SynchronizationWarnings.SynchronizationWarning
    {
        private readonly ReadOnlyColumnComparisonSettings m_ColumnComparisonSetting;

        public ColumnMappingWarning(ReadOnlyColumnComparisonSettings columnComparisonSetting) : base(SeverityLevel.High, WarningType.ColumnMappingWarning)
        {
            m_ColumnComparisonSetting = columnComparisonSetting;
        }

        public override string ToString()
        {
            return "Possible data loss mapping from " + m_ColumnComparisonSetting.SourceColumn.Name + " to " +
                   m_ColumnComparisonSetting.TargetColumn.Name;
        }

        /// <summary>
        /// The title is chosen from the source column's Oracle type: character types, numeric
        /// types, or anything else.
        /// </summary>
        public override string Title
        {
            get
            {
                var type = m_ColumnComparisonSetting.SourceColumn.Datatype.OracleType;
                switch (type)
                {
                    case OracleType.Varchar2:
                    case OracleType.Char:
                    case OracleType.NVarchar2:
                    case OracleType.NChar:
                        return "Character length mismatch";

                    case OracleType.Number:
                    case OracleType.Float:
                        return "Scale or precision mismatch";
                    default:
                        return "Possible column mapping error";
                }
            }
        }

        public override string Description
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                // Placeholder order: {0} and {1} are the source and target names, and {2} and {3}
                // are their size descriptions.
                stringBuilder.AppendFormat("If a value you want to deploy from {0} ({2}) cannot be inserted into {1} ({3}), the deployment script will fail. If the script fails, any changes are rolled back; data is preserved.",
                                ColName(m_ColumnComparisonSetting.SourceColumn),
                                ColName(m_ColumnComparisonSetting.TargetColumn),
                                ColSizeDescription(m_ColumnComparisonSetting.SourceColumn), ColSizeDescription(m_ColumnComparisonSetting.TargetColumn));
                return stringBuilder.ToString();
            }
        }

        public override string Name => ColName(m_ColumnComparisonSetting.SourceColumn);

        /// <summary>
        /// Formats a column as its parent's name and its own name, such as EMP.SAL.
        /// DatatypesNotIdenticalWarning reuses it.
        /// </summary>
        public static string ColName(IColumn c)
        {
            return c.Parent.Name + "." + c.Name;
        }

        /// <summary>
        /// Builds the size part of the Description text for one column.
        /// </summary>
        private static string ColSizeDescription(IColumn c)
        {
            var datatype = c.Datatype;
            var sb = new StringBuilder();
            switch (datatype.OracleType)
            {
                case OracleType.Number:
                    {
                        // The cast depends on an OracleType of Number always belonging to a Number
                        // instance; otherwise it throws InvalidCastException.
                        var number = (Number)datatype;
                        // The format string puts precision first. Example: precision 10 and scale
                        // 2 give "Precision = 10, Scale = 2". A missing scale leaves "Precision =
                        // 10, " with an empty tail.
                        sb.AppendFormat(@"{1}, {0}",
                            !number.Scale.HasValue ? string.Empty : "Scale = " + number.Scale,
                            !number.Precision.HasValue ? string.Empty : "Precision = " + number.Precision);
                    }
                    break;
                case OracleType.Float:
                    {
                        var number = (Float)datatype;
                        sb.AppendFormat("Precision = {0}", number.Precision);
                    }
                    break;
                default:
                    // Every other type, including the character types, reports its Length.
                    sb.AppendFormat("Length = {0}", datatype.Length);
                    break;
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Medium severity. It has no Title override, so the base class maps its kind to "Datatype
    /// mismatch".
    /// </summary>
    class DatatypesNotIdenticalWarning : SynchronizationWarnings.SynchronizationWarning
    {
        private readonly ReadOnlyColumnComparisonSettings m_ColumnComparisonSetting;

        public DatatypesNotIdenticalWarning(ReadOnlyColumnComparisonSettings columnComparisonSetting) : base(SeverityLevel.Medium, WarningType.DataTypesNotIdenticalWarning)
        {
            m_ColumnComparisonSetting = columnComparisonSetting;
        }

        public override string Description => "The datatype for this column is different in the source and target schema. You can deploy the column, but in some cases the deployment script may fail. If the script fails, any changes are rolled back; data is preserved.";

        public override string Name => ColumnMappingWarning.ColName(m_ColumnComparisonSetting.SourceColumn);
    }

    /// <summary>
    /// High severity. It is raised once per table whose comparison result has invalid data.
    /// </summary>
    public class InvalidDataWarning : SynchronizationWarnings.SynchronizationWarning
    {
        private readonly TableComparisonResult m_TableComparisonResult;

        public InvalidDataWarning(TableComparisonResult tableComparisonResult) : base(SeverityLevel.High, WarningType.InvalidDataWarning)
        {
            m_TableComparisonResult = tableComparisonResult;
        }

        public override string Description
        {
            get
            {
                StringBuilder stringBuilder = new StringBuilder();
                // Plural wording is used only when the count is above 1, so a count of 0 or 1
                // reads "row" and "contains".
                stringBuilder.AppendFormat("{0} contains {1} {2} with invalid data that cannot be deployed.", m_TableComparisonResult.Settings.SourceTable.Name, m_TableComparisonResult.InvalidDataRowsCount, m_TableComparisonResult.InvalidDataRowsCount > 1 ? "rows" : "row");
                stringBuilder.AppendFormat(" {0} {1} invalid data WHERE ", m_TableComparisonResult.InvalidDataRowsCount > 1 ? "Rows" : "Row", m_TableComparisonResult.InvalidDataRowsCount > 1 ? "contain" : "contains");

                // There is one inner list per invalid row. primaryKeyIndex is incremented with
                // each Add, so it always points at the list just added.
                List<List<string>> tableKeyValues = new List<List<string>>();
                int primaryKeyIndex = -1;

                foreach (RowComparisonResult invalidDataRow in m_TableComparisonResult.InvalidDataRows)
                {
                    tableKeyValues.Add(new List<string>());
                    primaryKeyIndex++;
                    for (int columnIndex = 0; columnIndex < m_TableComparisonResult.Settings.ColumnComparisonSettings.Count; columnIndex++)
                    {
                        ReadOnlyColumnComparisonSettings column = m_TableComparisonResult.Settings.ColumnComparisonSettings[columnIndex];
                        // Only comparison-key columns are listed. CellResults is read with the
                        // same index as ColumnComparisonSettings, so the two must line up column
                        // for column.
                        if (column.ComparisonKey)
                        {
                            IComparable sourceValue = invalidDataRow.CellResults[columnIndex].SourceValue;
                            IComparable targetValue = invalidDataRow.CellResults[columnIndex].TargetValue;
                            // The target value is shown when present; otherwise the source value
                            // is shown.
                            tableKeyValues[primaryKeyIndex].Add(string.Format("{0} = {1}", column.SourceColumn.Name,
                                                                              (targetValue == null
                                                                                   ? DatatypeUtils.FormatValue(sourceValue, false)
                                                                                   : DatatypeUtils.FormatValue(targetValue, false))));
                        }
                    }
                }

                // Example: two rows keyed on ID and CODE produce "ID = 1 AND CODE = a, ID = 2 AND
                // CODE = b." Each key after the first gets "AND ", keys are joined by a space,
                // rows by ", ", and the last row ends with a period. With no invalid rows, the
                // text ends at "WHERE ".
                for (int index = 0; index < tableKeyValues.Count; index++)
                {
                    List<string> primaryKeys = tableKeyValues[index];
                    for (int primaryKeyItemIndex = 0; primaryKeyItemIndex < primaryKeys.Count; primaryKeyItemIndex++)
                    {
                        if (primaryKeyItemIndex > 0)
                        {
                            stringBuilder.Append("AND ");
                        }
                        stringBuilder.Append(primaryKeys[primaryKeyItemIndex]);
                        stringBuilder.Append(primaryKeyItemIndex == primaryKeys.Count - 1 ? String.Empty : " ");
                    }
                    stringBuilder.Append(index == tableKeyValues.Count - 1 ? "." : ", ");
                }
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// The warning is named after the source table as stored in the settings, not after the
        /// directed table.
        /// </summary>
        public override string Name => m_TableComparisonResult.Settings.SourceTable.Name;
    }

    /// <summary>
    /// Low severity. It holds the identifiers of the databases found at or below TenG2.
    /// </summary>
    public class DeprecatedOracleVersionWarning : SynchronizationWarnings.SynchronizationWarning
    {
        private readonly List<string> m_NineIDatabases;

        public DeprecatedOracleVersionWarning(List<string> nineIDatabases) : base(SeverityLevel.Low, WarningType.DeprecatedOracleVersion)
        {
            m_NineIDatabases = nineIDatabases;
        }

        public override string Description
        {
            get
            {
                // Example: one identifier reads "X is an Oracle 9i or 10g database". Two read "X
                // and Y are Oracle 9i or 10g databases", because Name joins them with " and ".
                var is9i = m_NineIDatabases.Count == 1 ? "is an" : "are";
                var databaseString = m_NineIDatabases.Count == 1 ? "database" : "databases";
                return $"{Name} {is9i} Oracle 9i or 10g {databaseString}. Support for Oracle 9i and 10g will be removed in Data Compare for Oracle 6.";
            }
        }

        public override string Name => string.Join(" and ", m_NineIDatabases);
    }

    /// <summary>
    /// Gives the topological sort its order among target tables: IsChildOf supplies the foreign-key
    /// edges, and Compare orders tables by name.
    /// </summary>
    class TableResultTopologicalComparer : ZalriLio.Shared.Utils.Sorting.ITopologicalComparer<TableComparisonResult>
    {
        /// <summary>
        /// Holds, per table result, the names of target-table columns whose foreign keys are
        /// treated as breakable.
        /// </summary>
        readonly Shared.Utils.Collections.UniqueMultiDictionary<TableComparisonResult, string> m_TableColumnNamesBreakableForeignKeys = new Shared.Utils.Collections.UniqueMultiDictionary<TableComparisonResult, string>();

        /// <summary>
        /// Converts column indices into names from the target table's Columns, so IsChildOf can
        /// match them against foreign-key column keys.
        /// </summary>
        public TableResultTopologicalComparer(Shared.Utils.Collections.MultiDictionary<TableComparisonResult, int> tableColumnIndicesBreakableForeignKeys)
        {
            foreach (var pair in tableColumnIndicesBreakableForeignKeys)
            {
                foreach (var columnIndex in pair.Value)
                {
                    var column = pair.Key.Settings.TargetTable.Columns[columnIndex];
                    m_TableColumnNamesBreakableForeignKeys.Add(pair.Key, column.Name);
                }
            }
        }

        /// <summary>
        /// Orders by target table name using string.CompareTo, which is culture-sensitive.
        /// </summary>
        public int Compare(TableComparisonResult x, TableComparisonResult y)
        {
            return x.Settings.TargetTable.Name.CompareTo(y.Settings.TargetTable.Name);
        }

        /// <summary>
        /// x is a child of y when some foreign key on x's target table refers to an index whose
        /// parent is y's target table (checked by reference). The key must be enabled, not
        /// deferrable and not marked rely. At least one of its columns must also be missing from
        /// x's breakable set. A key whose columns are all breakable creates no dependency.
        /// </summary>
        public bool IsChildOf(TableComparisonResult x, TableComparisonResult y)
        {
            var columnNamesBreakableForeignKeys = m_TableColumnNamesBreakableForeignKeys[x];
            foreach (var foreignKeyConstraint in x.Settings.TargetTable.ForeignKeyConstraints)
                if (ReferenceEquals(foreignKeyConstraint.ReferencedIndex.Parent, y.Settings.TargetTable) && foreignKeyConstraint.Enabled && !foreignKeyConstraint.Deferrable && !foreignKeyConstraint.Rely)
                    foreach (var pair in foreignKeyConstraint.Columns)
                        if (!columnNamesBreakableForeignKeys.Contains(pair.Key))
                            return true;
            return false;
        }
    }
}
