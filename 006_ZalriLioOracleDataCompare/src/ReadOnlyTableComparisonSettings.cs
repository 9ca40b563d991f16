/*
 * Frozen copy of a TableComparisonSettings. The constructor takes the table pair, both where
 * clauses and the comparison-key requirement as they stand, and wraps the column settings in a
 * read-only collection.
 */
using System.Diagnostics.CodeAnalysis;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
  [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
  public sealed class ReadOnlyTableComparisonSettings : ITableComparisonSettings
  {
    readonly Mapping<IHasConstraints> m_TableMapping;
    readonly ReadOnlyColumnComparisonSettingsCollection m_ColumnComparisonSettings;
    readonly string m_SourceWhereClause;
    readonly string m_TargetWhereClause;

    internal ReadOnlyTableComparisonSettings(TableComparisonSettings tableSettings)
    {
      m_TableMapping = new Mapping<IHasConstraints>(tableSettings.SourceTable, tableSettings.TargetTable);
      // TableComparisonSettings recomputes this from both tables' HasData on every read; here the
      // value is fixed when the copy is made.
      RequiresComparisonKey = tableSettings.RequiresComparisonKey;
      // The column settings are enumerated once here, so columns added to the original collection
      // later are not reflected.
      m_ColumnComparisonSettings = new ReadOnlyColumnComparisonSettingsCollection(tableSettings.ColumnComparisonSettings);
      m_SourceWhereClause = tableSettings.SourceWhereClause;
      m_TargetWhereClause = tableSettings.TargetWhereClause;
    }

    public IHasConstraints SourceTable
    {
      get { return m_TableMapping.Source; }
    }

    public IHasConstraints TargetTable
    {
      get { return m_TableMapping.Target; }
    }

    public ReadOnlyColumnComparisonSettingsCollection ColumnComparisonSettings
    {
      get { return m_ColumnComparisonSettings; }
    }

    public string SourceWhereClause
    {
      get { return m_SourceWhereClause; }
    }

    public string TargetWhereClause
    {
      get { return m_TargetWhereClause; }
    }

    public bool RequiresComparisonKey
    {
      get;
      private set;
    }
  }
}
