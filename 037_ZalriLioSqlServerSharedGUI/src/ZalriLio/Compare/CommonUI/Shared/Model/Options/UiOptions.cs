using System.Collections.Generic;

namespace ZalriLio.Compare.CommonUI.Shared.Model.Options
{
    /// <summary>The options screen's list of options and the rules between them.</summary>
    public class UiOptions
    {
        public UiOptions(IEnumerable<UiOption> options, OptionDependencies dependencies)
        {
            Options = options;
            Dependencies = dependencies;
        }

        public IEnumerable<UiOption> Options { get; }

        public OptionDependencies Dependencies { get; }
    }
}
