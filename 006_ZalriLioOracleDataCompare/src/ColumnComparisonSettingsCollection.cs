using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
	/// <summary>
	/// A collection of <see cref="ColumnComparisonSettings"/> objects.
	/// </summary>
	public sealed class ColumnComparisonSettingsCollection : IComparisonSettingsCollection<IColumn, ColumnComparisonSettings>
	{
		/// <summary>
		/// Every member below delegates to this generic collection, so its rules on duplicates,
		/// lookups and exceptions are the ones callers actually get.
		/// </summary>
		readonly ComparisonSettingsCollection<IColumn, ColumnComparisonSettings> m_Collection;
		
		/// <summary>
		/// The factory ignores its first argument and builds settings from the column mapping
		/// alone. "Column" is passed to the generic collection, which uses it to describe this kind
		/// of item.
		/// </summary>
		internal ColumnComparisonSettingsCollection(Mapping<ISchemaCompareDatabase> databaseMapping, IEnumerable<IColumn> targetColumns)
		{
			// Source columns are resolved through the database mapping and paired with columns
			// from targetColumns, which is why both are passed in here.
			m_Collection = new ComparisonSettingsCollection<IColumn, ColumnComparisonSettings>(databaseMapping, targetColumns,
				(_, settingsColumnMapping) => new ColumnComparisonSettings(settingsColumnMapping), "Column");
		}
		
		/// <summary>
		/// The given collection is wrapped, not copied, so changes made through this wrapper and
		/// through the original are seen by both.
		/// </summary>
		internal ColumnComparisonSettingsCollection(ComparisonSettingsCollection<IColumn, ColumnComparisonSettings> collection)
		{
			m_Collection = collection;
		}

		/// <summary>
		/// Returns the <see cref="ColumnComparisonSettings"/> with the specified source and target columns.
		/// </summary>
		/// <param name="sourceColumn">The source column of the comparison settings mapping to retrieve.</param>
		/// <param name="targetColumn">The target source of the comparison settings mapping to retrieve.</param>
		/// <returns>The corresponding <see cref="ColumnComparisonSettings"/>.</returns>
		/// <exception cref="System.ArgumentException">No <see cref="ColumnComparisonSettings"/> with the specified source and target columns exists in the collection.</exception>
		public ColumnComparisonSettings this[IColumn sourceColumn, IColumn targetColumn]
		{
			// Any exception for a missing pair comes from the wrapped collection; nothing is
			// checked here.
			get { return m_Collection[sourceColumn, targetColumn]; }
		}
		
		/// <summary>
		/// Returns the <see cref="ColumnComparisonSettings"/> at the specified position within the collection.
		/// </summary>
		/// <param name="index">The index of the <see cref="ColumnComparisonSettings"/> to retrieve.</param>
		/// <returns>The <see cref="ColumnComparisonSettings"/> at the specified index.</returns>
		/// <exception cref="System.ArgumentOutOfRangeException"><paramref name="index"/> is out of range.</exception>
		public ColumnComparisonSettings this[int index]
		{
			get { return m_Collection[index]; }
		}
		
		/// <summary>
		/// Attempts to retrieve a <see cref="ColumnComparisonSettings"/> with the specified source and target columns.
		/// </summary>
		/// <param name="sourceColumn">The source column of the <see cref="ColumnComparisonSettings"/> to retrieve.</param>
		/// <param name="targetColumn">The target column of the <see cref="ColumnComparisonSettings"/> to retrieve.</param>
		/// <param name="settings">When this method returns, contains the comparison settings corresponding to the specified source and target columns, if found;
		/// otherwise, <see langword="null"/>.</param>
		/// <returns><see langword="true"/> if a <see cref="ColumnComparisonSettings"/> with the specified source and target columns was found; otherwise, <see langword="false"/>.</returns>
		public bool TryGetValue(IColumn sourceColumn, IColumn targetColumn, out ColumnComparisonSettings settings)
		{
			// Unlike the indexer, this reports a missing pair by returning false instead of
			// throwing.
			return m_Collection.TryGetValue(sourceColumn, targetColumn, out settings);
		}
		
		/// <summary>
		/// Attempts to retrieve a <see cref="ColumnComparisonSettings"/> with the specified source column.
		/// </summary>
		/// <param name="sourceColumn">The source column of the <see cref="ColumnComparisonSettings"/> to retrieve.</param>
		/// <param name="settings">When this method returns, contains the comparison settings corresponding to the specified source column, if found;
		/// otherwise, <see langword="null"/>.</param>
		/// <returns><see langword="true"/> if a <see cref="ColumnComparisonSettings"/> with the specified source column was found; otherwise, <see langword="false"/>.</returns>
		public bool TryGetValueBySource(IColumn sourceColumn, out ColumnComparisonSettings settings)
		{
			// Looks up by the column object; the string overload below looks up by name and may
			// find a different match.
			return m_Collection.TryGetValueBySource(sourceColumn, out settings);
		}
		
		/// <summary>
		/// Attempts to retrieve a <see cref="ColumnComparisonSettings"/> with the specified target column.
		/// </summary>
		/// <param name="targetColumn">The target column of the <see cref="ColumnComparisonSettings"/> to retrieve.</param>
		/// <param name="settings">When this method returns, contains the comparison settings corresponding to the specified target column, if found;
		/// otherwise, <see langword="null"/>.</param>
		/// <returns><see langword="true"/> if a <see cref="ColumnComparisonSettings"/> with the specified target column was found; otherwise, <see langword="false"/>.</returns>
		public bool TryGetValueByTarget(IColumn targetColumn, out ColumnComparisonSettings settings)
		{
			return m_Collection.TryGetValueByTarget(targetColumn, out settings);
		}
		
		/// <summary>
		/// Attempts to retrieve a <see cref="ColumnComparisonSettings"/> with the specified source column name.
		/// </summary>
		/// <param name="sourceColumnName">The name of the source column of the <see cref="ColumnComparisonSettings"/> to retrieve.</param>
		/// <param name="settings">When this method returns, contains the comparison settings corresponding to the specified source column name, if found;
		/// otherwise, <see langword="null"/>.</param>
		/// <returns><see langword="true"/> if a <see cref="ColumnComparisonSettings"/> with the specified source column name was found; otherwise, <see langword="false"/>.</returns>
		public bool TryGetValueBySource(string sourceColumnName, out ColumnComparisonSettings settings)
		{
			// Matches on the source column name only, so the result depends on how the wrapped
			// collection treats names.
			return m_Collection.TryGetValueBySource(sourceColumnName, out settings);
		}
		
		/// <summary>
		/// Attempts to retrieve a <see cref="ColumnComparisonSettings"/> with the specified target column name.
		/// </summary>
		/// <param name="targetColumnName">The name of the target column of the <see cref="ColumnComparisonSettings"/> to retrieve.</param>
		/// <param name="settings">When this method returns, contains the comparison settings corresponding to the specified target column name, if found;
		/// otherwise, <see langword="null"/>.</param>
		/// <returns><see langword="true"/> if a <see cref="ColumnComparisonSettings"/> with the specified target column was found; otherwise, <see langword="false"/>.</returns>
		public bool TryGetValueByTarget(string targetColumnName, out ColumnComparisonSettings settings)
		{
			return m_Collection.TryGetValueByTarget(targetColumnName, out settings);
		}
		
		/// <summary>
		/// Adds a new <see cref="ColumnComparisonSettings"/> with the specified source and target columns.
		/// </summary>
		/// <param name="sourceColumn">The source column to add to the collection.</param>
		/// <param name="targetColumn">The target column to add to the collection.</param>
		/// <returns>The new <see cref="ColumnComparisonSettings"/>.</returns>
		/// <exception cref="System.ArgumentNullException">A <see langword="null"/> column was specified.</exception>
		/// <exception cref="System.ArgumentException">A <see cref="ColumnComparisonSettings"/> with the specified source and target columns already exists in the collection.</exception>
		public ColumnComparisonSettings Add(IColumn sourceColumn, IColumn targetColumn)
		{
			// Both columns are given explicitly, so no lookup in the other database is needed.
			// Adding the same pair again throws.
			return m_Collection.Add(sourceColumn, targetColumn);
		}
		
		/// <summary>
		/// Adds a new <see cref="ColumnComparisonSettings"/> with the specified source column and a
		/// corresponding target column (provided that there is an unambiguous one to be found in the target database).
		/// </summary>
		/// <param name="sourceColumn">The source column to add to the collection.</param>
		/// <exception cref="System.ArgumentNullException">A <see langword="null"/> column was specified.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="sourceColumn"/> does not belong
		/// to the source database that is being directly compared by this <see cref="ComparisonSettings"/>.</exception>
		/// <exception cref="System.ArgumentException">A corresponding target column could not be found.</exception>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">A <see cref="ColumnComparisonSettings"/> with the source column already exists in the collection.</exception>
		public ColumnComparisonSettings Add(IColumn sourceColumn)
		{
			// The target column is found by lookup. This fails if there is no match or more than
			// one.
			return m_Collection.Add(sourceColumn);
		}
		
		/// <summary>
		/// Adds a new <see cref="ColumnComparisonSettings"/> with the specified target column and a corresponding
		/// source column (provided that there is an unambiguous one to be found in the source database).
		/// </summary>
		/// <param name="targetColumn">The target column to add to the collection.</param>
		/// <exception cref="System.ArgumentNullException">A <see langword="null"/> column was specified.</exception>
		/// <exception cref="System.ArgumentException"><paramref name="targetColumn"/> does not belong
		/// to the target database that is being directly compared by this <see cref="ComparisonSettings"/>.</exception>
		/// <exception cref="System.ArgumentException">A corresponding source column could not be found.</exception>
		/// <exception cref="System.Collections.Generic.KeyNotFoundException">A <see cref="ColumnComparisonSettings"/> with the target column already exists in the collection.</exception>
		public ColumnComparisonSettings AddTarget(IColumn targetColumn)
		{
			// This mirrors Add(IColumn) from the target side; the source column must be found
			// unambiguously.
			return m_Collection.AddTarget(targetColumn);
		}
		
		/// <summary>
		/// Clears the list of comparison settings.
		/// </summary>
		public void Clear()
		{
			// Only the settings are removed; the databases in the mapping are kept.
			m_Collection.Clear();
		}
		
		/// <summary>
		/// Determines whether the collection contains a <see cref="ColumnComparisonSettings"/> with the specified source and target columns.
		/// </summary>
		/// <param name="sourceColumn">The source column to check.</param>
		/// <param name="targetColumn">The target column to check.</param>
		/// <returns><see langword="true"/> if the <see cref="ColumnComparisonSettings"/> is found; otherwise, <see langword="false"/>.</returns>
		public bool Contains(IColumn sourceColumn, IColumn targetColumn)
		{
			return m_Collection.Contains(sourceColumn, targetColumn);
		}
		
		/// <summary>
		/// Gets the number of <see cref="ColumnComparisonSettings"/> in the collection.
		/// </summary>
		public int Count
		{
			get { return m_Collection.Count; }
		}

		/// <summary>
		/// Removes the <see cref="ColumnComparisonSettings"/> with the specified source and target columns.
		/// </summary>
		/// <param name="sourceColumn">The source column of the comparison settings to remove from the collection.</param>
		/// <param name="targetColumn">The target column of the comparison settings to remove from the collection.</param>
		/// <returns><see langword="true"/> if the <see cref="ColumnComparisonSettings"/> is successfully removed;
		/// otherwise, <see langword="false"/>. This method also returns <see langword="false"/> if a <see cref="ColumnComparisonSettings"/>
		/// with the specified source and target columns was not found in the collection.</returns>
		public bool Remove(IColumn sourceColumn, IColumn targetColumn)
		{
			// Returns false instead of throwing when the pair is absent.
			return m_Collection.Remove(sourceColumn, targetColumn);
		}
		
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		public IEnumerator<ColumnComparisonSettings> GetEnumerator()
		{
			return m_Collection.GetEnumerator();
		}
		
		/// <summary>
		/// The non-generic enumerator comes from the same collection, so both enumerators yield the
		/// same items.
		/// </summary>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_Collection.GetEnumerator();
		}
		
		/// <summary>
		/// A settings object cannot be added directly because it must be created from a
		/// source/target column pair; use the column-based Add overloads.
		/// </summary>
		void ICollection<ColumnComparisonSettings>.Add(ColumnComparisonSettings item)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Membership is only defined by column pair; use Contains(IColumn, IColumn).
		/// </summary>
		bool ICollection<ColumnComparisonSettings>.Contains(ColumnComparisonSettings item)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Copying is not offered; enumerate instead.
		/// </summary>
		void ICollection<ColumnComparisonSettings>.CopyTo(ColumnComparisonSettings[] array, int arrayIndex)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Reports false because the collection can be changed through its typed members, even
		/// though the ICollection Add and Remove throw.
		/// </summary>
		bool ICollection<ColumnComparisonSettings>.IsReadOnly
		{
			get { return false; }
		}
		
		/// <summary>
		/// Removal is only by column pair; use Remove(IColumn, IColumn).
		/// </summary>
		bool ICollection<ColumnComparisonSettings>.Remove(ColumnComparisonSettings item)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Returns the collection of comparison settings as a collection of key/value pairs whose keys are <see cref="IColumn"/>
		/// (the target database version of the columns) and values are <see cref="ColumnComparisonSettings"/> objects.
		/// </summary>
		/// <returns>The collection of column comparison settings.</returns>
		public IEnumerable<KeyValuePair<Mapping<IColumn>, ColumnComparisonSettings>> Values()
		{
			// The keys are the full source/target Mapping<IColumn>, not a single column.
			return m_Collection.Values();
		}
	}
}
