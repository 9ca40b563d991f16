using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Options.UI
{
    /// <summary>
    /// The editor add-in's own settings: suggestions, code analysis, the popups, and the candidate
    /// list and schema panel sizes. The abstract option properties are supplied by the options
    /// base, with defaults taken from their Option attributes; SaveOptions writes them to the
    /// class's options file.
    /// </summary>
    public abstract class UIOptions : OptionsBase
    {
        [Option(DefaultValue = true)]
        public abstract bool SuggestionsEnabled { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool IsCodeAnalysisEnabled { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool EnableSurroundWithPopup { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool TransparentPopupsEnabled { get; set; }

        [Option(DefaultValue = false)]
        public abstract bool ShowSchemaPrefixes { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool CandidateListOrderColumnsAlphabetically { get; set; }

        [Option(DefaultValue = 0)]
        public abstract int CandidateListWidth { get; set; }

        [Option(DefaultValue = 0)]
        public abstract int CandidateListHeight { get; set; }

        /// <summary>
        /// Fractional position of the split between the candidate list's columns.
        /// </summary>
        [Option(DefaultValue = 0.5f)]
        public abstract float CandidateListColumnDivider { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowColumnPickerTip { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowSwitchToColumnPickerTip { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowDontDisplayObjectDescriptionBoxTip { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowSchemaPanel { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool SchemaPanelShowTable { get; set; }

        [Option(DefaultValue = 0)]
        public abstract int SchemaPanelWidth { get; set; }

        [Option(DefaultValue = 0)]
        public abstract int SchemaPanelHeight { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowExecutionWarnings { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowExecutionWarningsForInnerJoins { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowExecutionWarningsForProcsAndTriggers { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowExecutionWarningsForDropStatements { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool ShowExecutionWarningsForTruncateStatements { get; set; }

        [Option(DefaultValue = true)]
        public abstract bool EnableHighlightMatchingObjects { get; set; }

        /// <summary>
        /// The name of the formatting style the Styles page and the format commands use.
        /// </summary>
        [Option(DefaultValue = FormattingConstants.DefaultStyleName)]
        public abstract string FormatterActiveStyleName { get; set; }
    }

    /// <summary>
    /// Reads the UI options from their options file (defaults when there is none).
    /// </summary>
    public interface IUIOptionsLoader
    {
        UIOptions Load();
    }

    /// <summary>
    /// Writes the UI options to their options file.
    /// </summary>
    public interface IUIOptionsSaver
    {
        void Save(UIOptions options);
    }

    public sealed class UIOptionsLoader : IUIOptionsLoader
    {
        public UIOptions Load()
        {
            return OptionsBase.LoadOptions<UIOptions>();
        }
    }

    public sealed class UIOptionsSaver : IUIOptionsSaver
    {
        public void Save(UIOptions options)
        {
            options.SaveOptions();
        }
    }
}
