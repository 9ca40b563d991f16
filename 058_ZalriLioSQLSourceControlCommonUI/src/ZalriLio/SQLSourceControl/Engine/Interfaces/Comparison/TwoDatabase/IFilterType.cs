namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// A kind of object that filter rules apply to; each filter row of the filtering window is for
    /// one.
    /// </summary>
    public interface IFilterType
    {
    }
}
