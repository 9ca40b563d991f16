/*
 * Builds the default setup for comparing data between a source and a target Oracle database.
 * SetDefaultMappings pairs tables, views and materialized views, first by fully qualified name and
 * then by a name that is unique on both sides. For each pair it adds column settings for visible
 * columns whose types are supported and comparable. SetDefaultComparisonKeys then reads those
 * table settings and marks key columns, trying the first primary key, then the first index
 * constraint, then unique indexes. Call SetDefaultMappings first: key selection only finds columns
 * that already have column settings. Both steps share the database mapping and the table settings
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Shared.Utils.Logging;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// Encapsulates the settings for an Oracle database comparison.
	/// </summary>
	public sealed class ComparisonSettings : IComparisonOptions
	{
		/// <summary>
		/// Used in the catch blocks below to record which item was being processed before the
		/// exception is rethrown unchanged.
		/// </summary>
		static readonly IMessageLogger s_Logger = LogManager.GetLogger("ComparisonSettings");
		/// <summary>
		/// Injected so the internal constructor can supply other rules; the public constructor
		/// passes DataTypeSupportInfo.IsSupportedDatatype here and Datatype.CanCompare for the next
		/// field.
		/// </summary>
		private readonly Predicate<IColumn> m_SupportedDataType;
		private readonly Func<Datatype, Datatype, bool> m_ComparableDatatypes;
		readonly Mapping<ISchemaCompareDatabase> m_DatabaseMapping;
		TableComparisonSettingsCollection m_TableComparisonSettings;
		/// <summary>
		/// Each list stays null unless the application is SourceControl and that side's identifier
		/// is a scripts folder; the checks in SetDefaultMappings skip a null list.
		/// </summary>
		readonly List<String> m_SourceExcludedObjects, m_TargetExcludedObjects;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ComparisonSettings"/> class, specifying certain defaults.
		/// </summary>
		/// <param name="sourceDatabase">The database to use as the source in a database comparison.</param>
		/// <param name="targetDatabase">The database to use as the target in a database comparison.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="sourceDatabase"/> or <paramref name="targetDatabase"/> is <see langword="null"/>.</exception>
		public ComparisonSettings(ISchemaCompareDatabase sourceDatabase, ISchemaCompareDatabase targetDatabase)
			: this(sourceDatabase, targetDatabase, DataTypeSupportInfo.IsSupportedDatatype, Datatype.CanCompare)
		{
		}
		
		internal ComparisonSettings(ISchemaCompareDatabase sourceDatabase, ISchemaCompareDatabase targetDatabase
			, Predicate<IColumn> supportedDataType, Func<Datatype, Datatype, bool> comparableDatatypes)
		{
			m_SupportedDataType = supportedDataType;
			m_ComparableDatatypes = comparableDatatypes;
			m_DatabaseMapping = new Mapping<ISchemaCompareDatabase>(sourceDatabase, targetDatabase);
			// The table settings collection is built over the same mapping, so every pair it holds
			// refers to these two databases.
			m_TableComparisonSettings = new TableComparisonSettingsCollection(m_DatabaseMapping);


            // Excluded object names are read from each side's scripts folder path; a database
            // identified any other way gets no exclusion list.
            if (Utils.Application == ApplicationName.SourceControl)
		    {
		        var sourceOid = sourceDatabase.Identifier as DatabaseIdentifierScriptsFolder;
		        if(sourceOid != null)
                    m_SourceExcludedObjects = Utils.GetExcludedObjects(sourceOid.Path);

                var targetOid = targetDatabase.Identifier as DatabaseIdentifierScriptsFolder;
                if (targetOid != null)
                    m_TargetExcludedObjects = Utils.GetExcludedObjects(targetOid.Path);
            }
		}

		/// <summary>
		/// Gets the settings for all <see cref="TableComparison">table comparisons</see>.
		/// </summary>
		public IComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> TableComparisonSettings
		{
			get { return m_TableComparisonSettings; }
			internal set { m_TableComparisonSettings = value as TableComparisonSettingsCollection; }
		}

        /// <summary>
        /// Gets the database to use as the source in a database comparison.
        /// </summary>
        public ISchemaCompareDatabase SourceDatabase
        {
            get { return m_DatabaseMapping.Source; }
        }

        /// <summary>
        /// Gets the database to use as the target in a database comparison.
        /// </summary>
        public ISchemaCompareDatabase TargetDatabase
        {
            get { return m_DatabaseMapping.Target; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to check if tables contain any rows of data.
        /// </summary>
        /// <remarks>
        /// Setting this value does not affect the actual comparison nor the results.
        /// It can be used to determine whether or not to perform certain actions, for example,
        /// whether or not to present a confirmation message before overwriting a target table.
        /// </remarks>
        public bool CheckForData { get; set; }

        public bool IncludeViews { get; set; }
        public bool TrimTrailingSpaces { get; set; }
        public bool IgnoreControlCharacters { get; set; }
        public bool IgnoreWhiteSpace { get; set; }
        public string DbTimeZone { get; set; }
        /// <summary>
        /// Read by SetDefaultMappings: when true, a source column with no same-named target column
        /// is still added through the single-column Add instead of being skipped.
        /// </summary>
        public bool IncludeSourceTables { get; set; }

        public IEnumerable<IHasConstraints> DatabaseHasConstraints(ISchemaCompareDatabase database)
        {
            // Recomputed on every call, and SetDefaultMappings calls it three times. Union drops
            // items equal to ones already yielded, so an object appearing in two of the lists is
            // returned once.
            return database.Tables.Union<IHasConstraints>(database.MaterializedViews)
                .Union<IHasConstraints>(database.Views);
        }

        /// <summary>
        /// Sets the default table and column mappings.
        /// </summary>
        public void SetDefaultMappings()
        {
            // Discards every existing pair, including any added by hand, so repeated calls rebuild
            // the mappings from scratch.
            m_TableComparisonSettings.Clear();

            // Groups target objects by unqualified name, because the same name can exist in
            // several schemas.
            MultiDictionary<string, IHasConstraints> byName = new
                MultiDictionary<string, IHasConstraints>();
            // Keeps only the first target object for each fully qualified name; later duplicates
            // are ignored instead of throwing.
            var byNameAndSchema = new Dictionary<string, IHasConstraints>();

            foreach (IHasConstraints table in DatabaseHasConstraints(m_DatabaseMapping.Target))
            {
                try
                {
                    byName.Add(table.Name, table);
                    if (!byNameAndSchema.ContainsKey(table.FullyQualifiedName))
                        byNameAndSchema.Add(table.FullyQualifiedName, table);
                }
                catch (Exception)
                {
                    s_Logger.Error("Throw- FullyQualifiedName: {0}", table.FullyQualifiedName);
                    throw;
                }
            }

            // Counts source objects per unqualified name, so the name-only fallback is used only
            // when the name is unique on both sides.
            MultiDictionary<string, IHasConstraints> sourceByName = new
                MultiDictionary<string, IHasConstraints>();
            foreach (IHasConstraints table in DatabaseHasConstraints(m_DatabaseMapping.Source))
            {
                try
                {
                    sourceByName.Add(table.Name, table);
                }
                catch (Exception)
                {
                    s_Logger.Error("Throw- sourceByName: {0}", sourceByName);
                    throw;
                }
            }

            // Example: source HR.EMP pairs with target HR.EMP directly. If the target only has
            // SALES.EMP, and EMP occurs once in each database, they still pair. If EMP exists in
            // two target schemas, the source object is left unmapped.
            foreach (IHasConstraints source in DatabaseHasConstraints(m_DatabaseMapping.Source))
            {
                IHasConstraints target = null;
                byNameAndSchema.TryGetValue(source.FullyQualifiedName, out target);

                if (target == null)
                {
                    // If tables don't match on NameAndSchema, try only by name
                    MultiDictionary<string, IHasConstraints>.ValueCollection valuesBySourceName, valuesByTargetName;
                    sourceByName.TryGetValues(source.Name, out valuesBySourceName);

                    // No null check is needed here, because the current source object was itself
                    // added to sourceByName under this name.
                    if (valuesBySourceName.Count != 1)
                        continue;

                    byName.TryGetValues(source.Name, out valuesByTargetName);
                    // The target may not contain the name at all, so a missing entry is treated
                    // like an ambiguous one.
                    if ((valuesByTargetName == null)  ||
                        valuesByTargetName.Count != 1)
                        continue;

                    target = valuesByTargetName[0];
                }
                
                // Exclusions match on the plain object name with exact, case-sensitive string
                // equality.
                if (m_SourceExcludedObjects != null && m_SourceExcludedObjects.Any(x => x == source.Name))
                    continue;
                if (m_TargetExcludedObjects != null && m_TargetExcludedObjects.Any(x => x == target.Name))
                    continue;

                // Prevents adding a pair twice when the fallback leads a source object back to a
                // target that is already paired with it.
                if (!m_TableComparisonSettings.Contains(source, target))
                {

                    TableComparisonSettings tablesettings = m_TableComparisonSettings.Add(source, target);
                    // Hidden target columns are left out. ToDictionary throws if two visible
                    // target columns share a name.
                    IDictionary<string, IColumn> targetColumnNames = target.Columns.Where(c => !c.Hidden)
                        .ToDictionary(targetColumn => targetColumn.Name);

                    foreach (IColumn sourceColumn in source.Columns.Where(c => !c.Hidden))
                    {
                        // Source columns of unsupported types get no settings at all, even when
                        // IncludeSourceTables is set.
                        if (!m_SupportedDataType(sourceColumn))
                            continue;

                        IColumn targetColumn;
                        targetColumnNames.TryGetValue(sourceColumn.Name, out targetColumn);
                        if (targetColumn == null)
                        {
                            if (IncludeSourceTables)
                                tablesettings.ColumnComparisonSettings.Add(sourceColumn);
                            continue;
                        }

                        // A target column with no datatype, or with a type the comparer rejects,
                        // is skipped, so that column is not compared.
                        if (targetColumn.Datatype == null || !ComparableDatatypes(sourceColumn.Datatype, targetColumn.Datatype))
                            continue;

                        try
                        {
                            tablesettings.ColumnComparisonSettings.Add(sourceColumn, targetColumn);
                        }
                        catch (Exception)
                        {
                            // Logs both columns' names, then rethrows so the caller sees the
                            // original failure from Add.
                            s_Logger.Error("Throw- ColumnComparisonSettings: source {0}, target {1}", sourceColumn.FullyQualifiedName, targetColumn.FullyQualifiedName);
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determine if two Datatype are compatible, in direct comparison
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns></returns>
        public bool ComparableDatatypes(Datatype left, Datatype right)
        {
            return m_ComparableDatatypes(left, right);
        }

        /// <summary>
        /// Sets the default comparison keys.
        /// </summary>
        public void SetDefaultComparisonKeys()
        {
            // Works only on pairs already in the collection; if SetDefaultMappings has not run,
            // there are no pairs and nothing is marked.
            foreach (TableComparisonSettings settings in m_TableComparisonSettings)
            {
                IHasConstraints table = settings.SourceTable;

                // Holds the column settings chosen as keys for this table; each tier below runs
                // only if the previous ones found none.
                var columnsettings = new UniqueList<ColumnComparisonSettings>();
                foreach (IIndexConstraint index in table.IndexConstraints)
                {
                    // Only the first primary key constraint is used; the break after its columns
                    // stops the search.
                    if (!index.PrimaryKey)
                        continue;

                    foreach (string columnname in index.Columns)
                    {
                        IColumn column;
                        ColumnComparisonSettings settingsByColumn;
                        if (table.Columns.TryGetValue(columnname, out column) 
                            && settings.ColumnComparisonSettings.TryGetValueBySource(column, out settingsByColumn))
                        {
                            columnsettings.Add(settingsByColumn);
                        }
                    }

                    break;
                }

                // if no pk key is found, use the first index constraint
                if (columnsettings.Count == 0)
                {
                    // Fallback: take the first index constraint of any kind, whatever its type.
                    foreach (IIndexConstraint index in table.IndexConstraints)
                    {
                        foreach (string columnname in index.Columns)
                        {
                            IColumn column;
                            ColumnComparisonSettings settingsByColumn;
                            if (table.Columns.TryGetValue(columnname, out column)
                                && settings.ColumnComparisonSettings.TryGetValueBySource(column, out settingsByColumn))
                            {
                                columnsettings.Add(settingsByColumn);
                            }
                        }

                        break;
                    }
                }

                // still nothing, look at unique indexes
                if (columnsettings.Count == 0)
                {
                    // Third tier: scans every index in the source database for unique indexes on
                    // this table. Columns from all matching unique indexes are gathered, not just
                    // the first.
                    foreach (IIndex index in m_DatabaseMapping.Source.Indexes)
                    {
                        if(index.Parent != table || !index.Unique)
                            continue;

                        foreach (Tuple<ITableColumn, Order> indexcolumn in index.Columns)
                        {
                            // For an expression column, the identifiers inside the expression are
                            // looked up instead of the expression text.
                            if (indexcolumn.Item1.Expression)
                            {
                                List<string> columnnames = GetExpressionColumnNames(indexcolumn.Item1.Column);
                                foreach (string expressionColumnName in columnnames)
                                {
                                    IColumn column;
                                    ColumnComparisonSettings settingsByColumn;
                                    if (table.Columns.TryGetValue(expressionColumnName, out column)
                                        && settings.ColumnComparisonSettings.TryGetValueBySource(column, out settingsByColumn))
                                    {
                                        columnsettings.Add(settingsByColumn);
                                    }
                                }
                                // Moves to the next index column so the expression text is not
                                // also tried as a plain column name.
                                continue;
                            }

                            string columnname = indexcolumn.Item1.Column;
                            {
                                IColumn column;
                                ColumnComparisonSettings settingsByColumn;
                                if (table.Columns.TryGetValue(columnname, out column)
                                    && settings.ColumnComparisonSettings.TryGetValueBySource(column, out settingsByColumn))
                                {
                                    columnsettings.Add(settingsByColumn);
                                }
                            }
                        }
                    }
                    
                }


                foreach (ColumnComparisonSettings comparisonSettings in columnsettings)
                {
                    // The boolean result is ignored, so a column that cannot become a key is
                    // simply left unmarked.
                    comparisonSettings.TrySetComparisonKey(true);
                }
            }
        }

        /// <summary>
        /// Returns all the column names that are used in an expression 
        /// e.g 'x'|| z returns x and z.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static List<string> GetExpressionColumnNames(string expression)
        {
            if (expression == null)
                throw new ArgumentNullException();

            var names = new List<string>();

            // Each index holds the position of the currently open quote, or -1 when that kind of
            // quote is not open.
            int firstSingleQuoteIndex = -1;
            int firstDoublequoteIndex = -1;
            int currentIndex = 0;

            foreach (char c in expression)
            {
                // A single quote opens or closes a literal only outside a double-quoted
                // identifier, and a double quote counts only outside a literal. Example: for
                // 'x'||"Z", the quotes at 0 and 2 bracket the literal, and the double quotes at 5
                // and 7 produce Substring(6, 1), which is "Z".
                if (c == '\'' && firstDoublequoteIndex == -1)
                    firstSingleQuoteIndex = firstSingleQuoteIndex >= 0 ? -1 : currentIndex;
                else if (c == '\"' && firstSingleQuoteIndex == -1)
                {
                    if (firstDoublequoteIndex >= 0)
                    {
                        // Only text between a pair of double quotes is collected. A quote still
                        // open at the end of the string contributes nothing.
                        names.Add(expression.Substring(firstDoublequoteIndex + 1, currentIndex - firstDoublequoteIndex - 1));
                        firstDoublequoteIndex = -1;
                    }
                    else
                        firstDoublequoteIndex = currentIndex;
                }

                currentIndex++;
            }

            return names;
        }

	    /// <summary>
	    /// Set to true if the datetime type (e.g date vs timestamp) should be ignored when calculating diffs
	    /// </summary>
	    public bool IgnoreDateTypeDifferences { get; set; }
    }
}
