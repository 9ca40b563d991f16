using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare
{
    /// <summary>
    /// Comparison options as the names of those turned on; new ones have none on (written from
    /// the callers).
    /// </summary>
    public class CompareOptions : ICompareOptions
    {
        public CompareOptions() : this(Enumerable.Empty<string>())
        {
        }

        private CompareOptions(IEnumerable<string> enabledOptions)
        {
            EnabledOptions = enabledOptions.ToList();
        }

        public IReadOnlyCollection<string> EnabledOptions { get; }

        public bool DoCaseSensitiveComparison => EnabledOptions.Contains(nameof(DalbeBex.Engine.Option.CaseSensitiveObjectDefinition));

        public ICompareOptions Combine(string optionName, bool enabled)
        {
            var others = EnabledOptions.Where(name => name != optionName);
            return new CompareOptions(enabled ? others.Concat(new[] { optionName }) : others);
        }
    }
}
