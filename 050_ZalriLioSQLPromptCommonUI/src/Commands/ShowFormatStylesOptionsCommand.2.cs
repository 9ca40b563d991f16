/*
 * Opens the formatting-styles window as a modal dialog, showing the styles folder, the active
 * style name and the current query text. When the window closes, the style it reports as active is
 * written back to the options and saved.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Options;
using Format.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    internal class ShowFormatStylesOptionsCommand : DefaultCommandImpl
    {
        private readonly IWindowPositionService _windowPositionService;
        private readonly ISqlPromptOptions _options;
        private readonly Func<string> _getCurrentQueryText;
        private readonly IFormattingStylesMenuWatcher _formattingStylesMenuWatcher;

        public ShowFormatStylesOptionsCommand(string name, string caption, IWindowPositionService windowPositionService, ISqlPromptOptions options, Func<string> getCurrentQueryText, IFormattingStylesMenuWatcher formattingStylesMenuWatcher)
            : base(name, caption)
        {
            _windowPositionService = windowPositionService;
            _options = options;
            _getCurrentQueryText = getCurrentQueryText;
            _formattingStylesMenuWatcher = formattingStylesMenuWatcher;
        }

        protected override void DoAction()
        {
            // The whole dialog session, including the save, runs inside the callback the menu
            // watcher wraps.
            _formattingStylesMenuWatcher.RecreateMenusIfStylesChangeDuring(() =>
            {
                // The query text is fetched when the command runs, so the window gets the editor
                // text as it is at that moment.
                var currentQueryText = _getCurrentQueryText();
                var window = new FormattingStylesWindow(StorageFolders.GetFormattingV2StylesPath(),
                                                         _options.IUIOptions.FormatterActiveStyleName, currentQueryText);
                _windowPositionService.CenterWindowToMainWindow(window);
                window.ShowDialog();

                // This runs however the window was closed, so the options always take the window's
                // final active style name.
                _options.IUIOptions.FormatterActiveStyleName = window.ActiveStyleName;
                _options.SaveOptions();
            }
            );
        }

        public override CommandStatus Status => CommandStatus.Enabled;
    }
}
