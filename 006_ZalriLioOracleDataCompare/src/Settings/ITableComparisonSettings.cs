/*
 * One table pairing: the source and target tables, a where clause for each side, and a flag saying
 * whether a comparison key is needed.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare.Settings
{
  public interface ITableComparisonSettings
  {
    IHasConstraints SourceTable { get; }
    IHasConstraints TargetTable { get; }
    string SourceWhereClause { get; }
    string TargetWhereClause { get; }
    bool RequiresComparisonKey { get; }
  }
}
