using System.Linq;
using ZalriLio.DalbeBex.Engine;
using CompareEngineOptions = ZalriLio.DalbeBex.Engine.Options;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare
{
    /// <summary>
    /// Migration scripts use the engine's default options, case sensitive when the live database
    /// is (written from the callers; no file says what the working base's root path adds).
    /// </summary>
    public class CompareOptionsFactory : ICompareOptionsFactory
    {
        public ICompareOptions CreateMigrationsScriptOptions(string workingBaseRootPath, bool isLiveDatabaseCaseSensitive) =>
            CompareEngineOptions.Default.GetOptions().Aggregate((ICompareOptions)new CompareOptions(), (options, option) => options.Combine(option.ToString(), true))
                .Combine(nameof(Option.CaseSensitiveObjectDefinition), isLiveDatabaseCaseSensitive)
                // The dependency prompt offers what the work pulls in, which the engine walks only with this on.
                .Combine(nameof(Option.IncludeDependencies), true);
    }
}
