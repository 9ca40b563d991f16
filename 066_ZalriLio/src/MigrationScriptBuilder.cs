using System.Collections;
using ZalriLio.LogRescue.Scripting;

/// <summary>
/// The statements that turn one version of a table's schema into another (in no file: written from
/// its users, TableScript and TableMigrationTracker): each column or index only in the first is
/// dropped, each only in the second is added, each changed one is altered.
/// </summary>
internal class MigrationScriptBuilder
{
    private readonly DifferenceList differences = new DifferenceList();

    public MigrationScriptBuilder(TableScript from, TableScript to)
    {
        from.Diff(to, this.differences);
    }

    public int GetDifferenceCount()
    {
        return this.differences.Count;
    }

    public IList GetMigrationSql(IWarningSink warn, IErrorHandlerProvider err)
    {
        ArrayList sql = new ArrayList();
        for (int i = 0; i < this.differences.Count; i++)
        {
            ColumnDifference difference = this.differences[i];
            if (difference.Target == null)
                sql.AddRange(((IColumn)difference.Source).GetDropSQL(warn, err));
            else if (difference.Source == null)
                sql.AddRange(((IColumn)difference.Target).GetCreateSQL(warn, err));
            else if (difference.Source is Column)
                sql.AddRange(((Column)difference.Source).GetMigrateSQL(difference.Target, warn, err));
            else
                sql.AddRange(((TableIndex)difference.Source).GetMigrateSQL(difference.Target, warn, err));
        }
        return sql;
    }
}
