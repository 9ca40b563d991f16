using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// A database object on one side of a comparison.
    /// </summary>
    public interface ICompareDatabaseObject
    {
        DatabaseObjectId DatabaseObjectId { get; }
    }
}
