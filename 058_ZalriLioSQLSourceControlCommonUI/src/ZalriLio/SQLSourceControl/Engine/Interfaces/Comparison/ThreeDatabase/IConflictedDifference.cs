namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// A change made both in the database and in source control.
    /// </summary>
    public interface IConflictedDifference : IDifference
    {
        /// <summary>Which side wins when the change is committed or retrieved.</summary>
        Model.Comparison.ThreeDatabase.ConflictResolution ConflictResolution { get; set; }
    }
}
