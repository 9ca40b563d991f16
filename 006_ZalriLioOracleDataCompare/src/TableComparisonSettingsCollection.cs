/*
 * Every member forwards to an internal ComparisonSettingsCollection keyed on IHasConstraints,
 * which holds tables, views and materialized views alike. The public constructor seeds that
 * collection's ordering with the target database's objects. It also supplies the factory that
 * creates a TableComparisonSettings for each new pair. The item-based ICollection members Add,
 * Contains, CopyTo and Remove throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
  public sealed class TableComparisonSettingsCollection : IComparisonSettingsCollection<IHasConstraints, TableComparisonSettings>
  {
    readonly ComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> m_Collection;

    public TableComparisonSettingsCollection(Mapping<ISchemaCompareDatabase> databaseMapping)
    {
      // Union keeps first-seen order and drops duplicates. Enumeration therefore lists target
      // tables, then views, then materialized views, and the comparer's constructor never meets
      // the same object twice.
      m_Collection = new ComparisonSettingsCollection<IHasConstraints, TableComparisonSettings>(
        databaseMapping,
        databaseMapping.Target.Tables.Union<IHasConstraints>(
          databaseMapping.Target.Views.Union<IHasConstraints>(databaseMapping.Target.MaterializedViews)),
        (settingsDatabaseMapping, settingsColumnMapping)
          => new TableComparisonSettings(settingsDatabaseMapping, settingsColumnMapping),
        "Table");
    }

    /// <summary>
    /// Shares the given collection instead of copying it, so both wrappers see the same entries.
    /// </summary>
    internal TableComparisonSettingsCollection(ComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> comparisonSettingsCollection)
    {
      m_Collection = comparisonSettingsCollection;
    }

    public TableComparisonSettings this[IHasConstraints sourceTable, IHasConstraints targetTable]
    {
      // Creates and stores settings when the pair is not yet present, so reading can add an entry.
      get { return m_Collection[sourceTable, targetTable]; }
    }

    public TableComparisonSettings this[int index]
    {
      // Position follows the target ordering set up in the constructor, not the order of Add
      // calls.
      get { return m_Collection[index]; }
    }

    public bool TryGetValue(IHasConstraints sourceTable, IHasConstraints targetTable, out TableComparisonSettings settings)
    {
      return m_Collection.TryGetValue(sourceTable, targetTable, out settings);
    }

    public bool TryGetValueBySource(IHasConstraints sourceTable, out TableComparisonSettings settings)
    {
      return m_Collection.TryGetValueBySource(sourceTable, out settings);
    }

    public bool TryGetValueByTarget(IHasConstraints targetTable, out TableComparisonSettings settings)
    {
      return m_Collection.TryGetValueByTarget(targetTable, out settings);
    }

    public bool TryGetValueBySource(string sourceTableName, out TableComparisonSettings settings)
    {
      // The name match ignores case and returns the first hit in that order.
      return m_Collection.TryGetValueBySource(sourceTableName, out settings);
    }

    public bool TryGetValueByTarget(string targetTableName, out TableComparisonSettings settings)
    {
      return m_Collection.TryGetValueByTarget(targetTableName, out settings);
    }

    public TableComparisonSettings Add(IHasConstraints sourceTable, IHasConstraints targetTable)
    {
      return m_Collection.Add(sourceTable, targetTable);
    }

    public TableComparisonSettings Add(IHasConstraints sourceTable)
    {
      // Adds a source-only pair whose target is null.
      return m_Collection.Add(sourceTable);
    }

    public void Clear()
    {
      m_Collection.Clear();
    }

    public bool Contains(IHasConstraints sourceTable, IHasConstraints targetTable)
    {
      return m_Collection.Contains(sourceTable, targetTable);
    }

    public int Count
    {
      get { return m_Collection.Count; }
    }

    public bool Remove(IHasConstraints sourceTable, IHasConstraints targetTable)
    {
      // Removes only the exact source and target pair; returns false otherwise.
      return m_Collection.Remove(sourceTable, targetTable);
    }

    public IEnumerator<TableComparisonSettings> GetEnumerator()
    {
      return m_Collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_Collection.GetEnumerator();
    }

    void ICollection<TableComparisonSettings>.Add(TableComparisonSettings item)
    {
      throw new NotSupportedException();
    }

    bool ICollection<TableComparisonSettings>.Contains(TableComparisonSettings item)
    {
      throw new NotSupportedException();
    }

    void ICollection<TableComparisonSettings>.CopyTo(TableComparisonSettings[] array, int arrayIndex)
    {
      throw new NotSupportedException();
    }

    bool ICollection<TableComparisonSettings>.IsReadOnly
    {
      get { return false; }
    }

    bool ICollection<TableComparisonSettings>.Remove(TableComparisonSettings item)
    {
      throw new NotSupportedException();
    }

    public IEnumerable<KeyValuePair<Mapping<IHasConstraints>, TableComparisonSettings>> Values()
    {
      // Read-only live view of the pair keys and their settings.
      return m_Collection.Values();
    }
  }
}
