using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// A database as the options and change lists keep it (written from the callers: a bound database
    /// is handed on as one, and its development model is read).
    /// </summary>
    public interface IDatabaseModel
    {
        DevelopmentModel DevModel { get; }
    }
}
