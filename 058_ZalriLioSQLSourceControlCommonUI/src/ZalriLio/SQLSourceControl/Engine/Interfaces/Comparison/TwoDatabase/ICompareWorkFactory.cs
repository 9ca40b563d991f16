namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// Gives a new comparison work for each script or dependency check (written from the callers).
    /// </summary>
    public interface ICompareWorkFactory
    {
        ICompareWork GetWork();
    }
}
