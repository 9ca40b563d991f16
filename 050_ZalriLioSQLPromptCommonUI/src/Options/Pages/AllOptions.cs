using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Options.ConnectionColoring;
using ZalriLio.SqlPrompt.Options.TabHistory;
using ZalriLio.SqlPrompt.Options.UI;
using EngineOptions = ZalriLio.SqlPrompt.Engine.EngineOptions;

namespace ZalriLio.SQLPrompt.CommonUI.Options.Pages
{
    /// <summary>
    /// The options the options form's pages edit: a staged copy that starts at the defaults and
    /// is copied to the saved options only when the form is accepted.
    /// </summary>
    public sealed class AllOptions
    {
        public UIOptions UI { get; } = OptionsBase.CreateInstance<UIOptions>();

        public EngineOptions Engine { get; } = OptionsBase.CreateInstance<EngineOptions>();

        public LayoutOptions Layout { get; } = OptionsBase.CreateInstance<LayoutOptions>();

        public TabMagicOptions TabHistory { get; } = OptionsBase.CreateInstance<TabMagicOptions>();

        public ColoringSettings Coloring { get; } = new ColoringSettings();
    }
}
