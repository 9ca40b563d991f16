namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// The options a comparison of two databases runs with.
    /// </summary>
    public interface ICompareOptions
    {
    }
}
