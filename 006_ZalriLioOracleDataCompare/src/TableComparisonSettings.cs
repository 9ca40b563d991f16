/*
 * Settings for comparing one source table or view with one target: the table pair, per-column
 * settings and an optional where clause for each side. The public constructor builds fresh column
 * settings from the target's visible columns; the internal one adopts a collection it is given.
 * RequiresComparisonKey is worked out on each read, not stored.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZalriLio.Oracle.DataCompare.Settings;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
  [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
  public sealed class TableComparisonSettings : ITableComparisonSettings
  {
    readonly Mapping<IHasConstraints> m_TableMapping;
    readonly ColumnComparisonSettingsCollection m_ColumnComparisonSettings;
    string m_SourceWhereClause;
    string m_TargetWhereClause;

    public TableComparisonSettings(Mapping<ISchemaCompareDatabase> databaseMapping,
      Mapping<IHasConstraints> tableMapping)
    {
      m_TableMapping = tableMapping;
      // Target must be non-null and implement ITableObject, or the cast fails. Columns with Hidden
      // set are left out of the column settings.
      m_ColumnComparisonSettings = new ColumnComparisonSettingsCollection(
        databaseMapping,
        ((ITableObject)tableMapping.Target).Columns.Where(c => c.Hidden == false));
    }

    internal TableComparisonSettings(Mapping<IHasConstraints> tableMapping,
      ColumnComparisonSettingsCollection columnComparisonSettingsCollection)
    {
      m_TableMapping = tableMapping;
      m_ColumnComparisonSettings = columnComparisonSettingsCollection;
    }

    public bool RequiresComparisonKey
    {
      get
      {
        // Example: a source with rows and an empty target give false, so rows need matching by key
        // only when both sides hold data.
        return SourceTable.HasData && TargetTable.HasData;
      }
    }

    public IHasConstraints SourceTable
    {
      get { return m_TableMapping.Source; }
    }

    public IHasConstraints TargetTable
    {
      get { return m_TableMapping.Target; }
    }

    public ColumnComparisonSettingsCollection ColumnComparisonSettings
    {
      get { return m_ColumnComparisonSettings; }
    }

    public string SourceWhereClause
    {
      get
      {
        return m_SourceWhereClause;
      }
      set
      {
        CheckWhereClauseValid(value);
        m_SourceWhereClause = value;
      }
    }

    public string TargetWhereClause
    {
      get
      {
        return m_TargetWhereClause;
      }
      set
      {
        CheckWhereClauseValid(value);
        m_TargetWhereClause = value;
      }
    }

    static void CheckWhereClauseValid(string whereClause)
    {
    }
  }
}
