/*
 * Read-only comparison flags and a database time zone string, together with per-table settings
 * that are keyed by pairs of source and target IHasConstraints.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings
{
  public interface IComparisonOptions
  {
    bool CheckForData { get; }
    bool IncludeViews { get; }
    bool TrimTrailingSpaces { get; }
    bool IgnoreControlCharacters { get; }
    bool IgnoreWhiteSpace { get; }
    bool IncludeSourceTables { get; }
    bool IgnoreDateTypeDifferences { get; }
    string DbTimeZone { get; }
    IComparisonSettingsCollection<IHasConstraints, TableComparisonSettings> TableComparisonSettings { get; }
  }
}
