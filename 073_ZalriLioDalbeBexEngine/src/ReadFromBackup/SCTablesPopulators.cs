using ZalriLio.DalbeBex.Engine.ReadFromBackup;

/// <summary>
/// The tables populators Utils picks for SQL Server 2008, 2012 and 2014 backups. Their table
/// views have the 2005 columns that SCTablesPopulator reads (the columns later releases add are
/// read by no backup view), so each asks SCTablesPopulator for its query and column layout.
/// </summary>
internal abstract class SCVersionTablesPopulator : ISCSimplePopulator
{
    private readonly ISCSimplePopulator m_Tables;

    protected SCVersionTablesPopulator(BackupViews backupViews)
    {
        m_Tables = new SCTablesPopulator(backupViews);
    }

    string ISCSimplePopulator.Sql
    {
        get { return m_Tables.Sql; }
    }

    TableDefinition ISCSimplePopulator.TableDefinition
    {
        get { return m_Tables.TableDefinition; }
    }
}

internal sealed class SC2008TablesPopulator : SCVersionTablesPopulator
{
    internal SC2008TablesPopulator(BackupViews backupViews) : base(backupViews)
    {
    }
}

internal sealed class SC2012TablesPopulator : SCVersionTablesPopulator
{
    internal SC2012TablesPopulator(BackupViews backupViews) : base(backupViews)
    {
    }
}

internal sealed class SC2014TablesPopulator : SCVersionTablesPopulator
{
    internal SC2014TablesPopulator(BackupViews backupViews) : base(backupViews)
    {
    }
}
