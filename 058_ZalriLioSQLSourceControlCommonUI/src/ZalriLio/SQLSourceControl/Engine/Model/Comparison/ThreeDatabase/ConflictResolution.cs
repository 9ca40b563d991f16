namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase
{
    /// <summary>
    /// What the user chose for an object changed both in the database and in source control:
    /// nothing yet, keep the database's version, or take source control's.
    /// </summary>
    public enum ConflictResolution
    {
        None,
        KeepMine,
        TakeSource,
        ApplyTheirChanges = TakeSource
    }
}
