/*
 * Opens the bulk SQL formatting window as a modal dialog. The constructor stores the refactoring,
 * formatter, style and progress services along with the options object. Each run creates a new
 * FormatSqlWindow from them, passing only the Engine and Layout sections of the options rather
 * than the whole object.
 */
using ZalriLio.SQLPrompt.CommonUI.BulkActions.Format;
using ZalriLio.SQLPrompt.CommonUI.BulkActions.Format.Files;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SqlPrompt.Formatting.Bulk;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings;
using ZalriLio.SqlPrompt.Formatting.Bulk.Refactorings.Scripts;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Options;
using Format.Engine.Styles;
using Format.Engine.Styles.Loading;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{


    /// <summary>
    /// Status is not overridden, so availability comes from DefaultCommandImpl.
    /// </summary>
    public class ShowBulkFormatSqlCommand : DefaultCommandImpl
    {
        private readonly IRefactoringStepsFactory _refactoringStepsFactory;
        private readonly IBulkFormatter _formatter;
        private readonly IStylesSource _stylesSource;
        private readonly IActiveStyleTracker _activeStyleTracker;
        /// <summary>
        /// The Engine and Layout sections are read when the command runs, not when it is
        /// constructed, so the window gets the values current at invocation.
        /// </summary>
        private readonly SqlPromptOptions _options;
        private readonly IUsageReporter _usageReporter;
        private readonly IBulkFormatProgressProvider _bulkFormatProgressProvider;
        private readonly IScriptsProvider _scriptsProvider;

        public ShowBulkFormatSqlCommand(string name, string caption, IRefactoringStepsFactory refactoringStepsFactory, 
            IBulkFormatter formatter, IStylesSource stylesSource, IActiveStyleTracker activeStyleTracker, SqlPromptOptions options,
            IUsageReporter usageReporter, IBulkFormatProgressProvider bulkFormatProgressProvider, IScriptsProvider scriptsProvider) : base(name, caption, MenuIcons.DiligentlyUnknownIcon, @"SQL::Ctrl+B, Ctrl+Y")
        {
            _refactoringStepsFactory = refactoringStepsFactory;
            _formatter = formatter;
            _activeStyleTracker = activeStyleTracker;
            _options = options;
            _usageReporter = usageReporter;
            _bulkFormatProgressProvider = bulkFormatProgressProvider;
            _scriptsProvider = scriptsProvider;
            _stylesSource = stylesSource;
        }

        protected override void DoAction()
        {
            var bulkEditWindow = new FormatSqlWindow(_refactoringStepsFactory, _formatter, _stylesSource, _activeStyleTracker, _options.Engine, _options.Layout, _usageReporter, _bulkFormatProgressProvider, _scriptsProvider);
            // ShowDialog blocks the caller until the window is closed, and the window is not kept
            // after that.
            bulkEditWindow.ShowDialog();
        }
    }

}
