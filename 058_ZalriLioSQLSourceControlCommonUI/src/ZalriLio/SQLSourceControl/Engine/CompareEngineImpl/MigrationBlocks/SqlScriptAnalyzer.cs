using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLSourceControl.Analytics;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.MigrationBlocks
{
    /// <summary>
    /// Finds the objects a migration script names, through the compare engine's dependency parser
    /// (073), as "schema.name" (written from the callers; no caller says what it reports, so the
    /// usage reporter is taken and not used).
    /// </summary>
    public class SqlScriptAnalyzer
    {
        public SqlScriptAnalyzer(IUsageReporter usageReporter)
        {
        }

        /// <summary>What a script the parser can't read names is left out, as the folder reader does.</summary>
        public IEnumerable<string> GetScriptDependencies(string script) =>
            DependenciesHelper.GetDependencies(script, true, false).Select(name => string.Join(".", name.Where(part => part != null).Reverse())).Distinct().ToList();
    }
}
