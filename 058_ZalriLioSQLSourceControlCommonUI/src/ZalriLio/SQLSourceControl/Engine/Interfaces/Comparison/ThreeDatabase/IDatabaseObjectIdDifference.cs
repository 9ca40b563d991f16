namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase
{
    /// <summary>
    /// A change of a database object (as opposed to a script, data file or configuration file).
    /// </summary>
    public interface IDatabaseObjectIdDifference : IDifference
    {
        /// <summary>Whether deploying the change would lose data, and the engine's reason.</summary>
        bool TryGetDataLossMessage(out string message);

        /// <summary>The object the change is to.</summary>
        ZalriLio.SQLSourceControl.Engine.Model.Comparison.DatabaseObjectId DatabaseObjectId { get; }
    }
}
