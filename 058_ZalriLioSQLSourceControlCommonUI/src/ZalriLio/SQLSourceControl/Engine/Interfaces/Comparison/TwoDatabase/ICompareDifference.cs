namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// One difference between two databases: the object on each side (null on the side where it
    /// does not exist), and whether it is selected for deployment.
    /// </summary>
    public interface ICompareDifference
    {
        ICompareDatabaseObject ObjectIn1 { get; }

        ICompareDatabaseObject ObjectIn2 { get; }

        bool Selected { get; set; }
    }
}
