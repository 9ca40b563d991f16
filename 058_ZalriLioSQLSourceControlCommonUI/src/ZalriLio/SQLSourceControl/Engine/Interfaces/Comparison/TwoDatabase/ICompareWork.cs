namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// A comparison of two databases being worked on (registered, compared, scripted).
    /// </summary>
    public interface ICompareWork
    {
    }
}
