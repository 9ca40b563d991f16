/*
 * Read-only set of column comparison settings, built once from a sequence of
 * ColumnComparisonSettings by wrapping each one in a ReadOnlyColumnComparisonSettings. Entries are
 * keyed by a Mapping of source and target column, so pair lookups go through the keyed collection
 * instead of scanning. Positional access and enumeration also use that collection. Every member
 * that would change the contents throws NotSupportedException, and IsReadOnly reports true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Oracle.DataCompare
{
  public sealed class ReadOnlyColumnComparisonSettingsCollection :
    IComparisonSettingsCollection<IColumn, ReadOnlyColumnComparisonSettings>
  {
    /// <summary>
    /// The key is built from each item's own columns, so an item's key is the column pair it
    /// reports.
    /// </summary>
    readonly GenericKeyedCollection<Mapping<IColumn>, ReadOnlyColumnComparisonSettings> m_Collection =
      new GenericKeyedCollection<Mapping<IColumn>, ReadOnlyColumnComparisonSettings>(s => new Mapping<IColumn>(s.SourceColumn, s.TargetColumn));

    internal ReadOnlyColumnComparisonSettingsCollection(IEnumerable<ColumnComparisonSettings> columnSettingsCollection)
    {
      foreach (var columnSettings in columnSettingsCollection)
      {
        var reaonlyColumnSettings = new ReadOnlyColumnComparisonSettings(columnSettings);
        m_Collection.Add(reaonlyColumnSettings);
      }
    }

    public ReadOnlyColumnComparisonSettings this[IColumn sourceColumn, IColumn targetColumn]
    {
      get
      {
        // Checked first so that a missing pair raises ArgumentOutOfRangeException. The cast
        // selects the message-and-inner-exception overload, which makes the text the message
        // rather than the parameter name.
        if (!m_Collection.Contains(new Mapping<IColumn>(sourceColumn, targetColumn)))
          throw new ArgumentOutOfRangeException("The specified sourceColumn and targetColumn pair does not exist in the collection.", (Exception)null);
        return m_Collection[new Mapping<IColumn>(sourceColumn, targetColumn)];
      }
    }

    public ReadOnlyColumnComparisonSettings this[int index]
    {
      get
      {
        return m_Collection[index];
      }
    }

    /// <summary>
    /// Unlike the indexer, a missing pair returns false instead of throwing.
    /// </summary>
    public bool TryGetValue(IColumn sourceColumn, IColumn targetColumn, out ReadOnlyColumnComparisonSettings settings)
    {
      return m_Collection.TryGetValue(new Mapping<IColumn>(sourceColumn, targetColumn), out settings);
    }

    ReadOnlyColumnComparisonSettings IComparisonSettingsCollection<IColumn, ReadOnlyColumnComparisonSettings>.Add(IColumn sourceColumn, IColumn targetColumn)
    {
      throw new NotSupportedException();
    }

    void ICollection<ReadOnlyColumnComparisonSettings>.Clear()
    {
      throw new NotSupportedException();
    }

    public bool Contains(IColumn sourceColumn, IColumn targetColumn)
    {
      return m_Collection.Contains(new Mapping<IColumn>(sourceColumn, targetColumn));
    }

    public int Count
    {
      get { return m_Collection.Count; }
    }

    bool IComparisonSettingsCollection<IColumn, ReadOnlyColumnComparisonSettings>.Remove(IColumn sourceColumn, IColumn targetColumn)
    {
      throw new NotSupportedException();
    }

    public IEnumerator<ReadOnlyColumnComparisonSettings> GetEnumerator()
    {
      return m_Collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_Collection.GetEnumerator();
    }

    void ICollection<ReadOnlyColumnComparisonSettings>.Add(ReadOnlyColumnComparisonSettings item)
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Linear scan with default equality. ReadOnlyColumnComparisonSettings does not override
    /// Equals, so only the same instance matches.
    /// </summary>
    bool ICollection<ReadOnlyColumnComparisonSettings>.Contains(ReadOnlyColumnComparisonSettings item)
    {
      foreach (var settings in m_Collection)
      {
        if (EqualityComparer<ReadOnlyColumnComparisonSettings>.Default.Equals(settings, item))
          return true;
      }
      return false;
    }

    void ICollection<ReadOnlyColumnComparisonSettings>.CopyTo(ReadOnlyColumnComparisonSettings[] array, int arrayIndex)
    {
      // Copies in positional order starting at arrayIndex. There is no size check beforehand, so
      // the array must have room for Count items from that point on.
      for (int i = 0; i < m_Collection.Count; i++)
        array[arrayIndex + i] = m_Collection[i];
    }

    bool ICollection<ReadOnlyColumnComparisonSettings>.IsReadOnly
    {
      get { return true; }
    }

    bool ICollection<ReadOnlyColumnComparisonSettings>.Remove(ReadOnlyColumnComparisonSettings item)
    {
      throw new NotSupportedException();
    }

    public IEnumerable<KeyValuePair<Mapping<IColumn>, ReadOnlyColumnComparisonSettings>> Values()
    {
      throw new NotImplementedException("ReadOnlyColumnComparisonSettingsCollection.Values");
    }
  }
}
