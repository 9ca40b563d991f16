using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare
{
    /// <summary>A new engine work each time (written from the callers).</summary>
    public class CompareWorkFactory : ICompareWorkFactory
    {
        public ICompareWork GetWork() => new CompareWork();
    }
}
