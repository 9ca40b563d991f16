/*
 * Holds a snapshot of one column pair's settings. The constructor copies the two column references
 * and the comparison-key flag, so later changes to the ColumnComparisonSettings it came from do
 * not show here.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
  public sealed class ReadOnlyColumnComparisonSettings
  {
    readonly Mapping<IColumn> m_ColumnMapping;
    readonly bool m_ComparisonKey;

    internal ReadOnlyColumnComparisonSettings(ColumnComparisonSettings settings)
    {
      m_ColumnMapping = new Mapping<IColumn>(settings.SourceColumn, settings.TargetColumn);
      m_ComparisonKey = settings.ComparisonKey;
    }

    public IColumn SourceColumn
    {
      get { return m_ColumnMapping.Source; }
    }

    public IColumn TargetColumn
    {
      get { return m_ColumnMapping.Target; }
    }

    public bool ComparisonKey
    {
      get { return m_ComparisonKey; }
    }
  }
}
