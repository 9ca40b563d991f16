namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// A change made both in the database and in source control.
    /// </summary>
    public interface IConflictedDifference : IDifference
    {
    }
}
