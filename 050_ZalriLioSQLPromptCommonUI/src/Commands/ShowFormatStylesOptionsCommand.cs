/*
 * Opens the formatting styles window as a modal dialog seeded with the current query text. The
 * text is fetched through a delegate each time the command runs. The factory then builds the
 * window from that text, and the window is centred on the main window before it is shown.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.Forms;
using ZalriLio.SQLPrompt.CommonUI.Utils;
using Format.UI;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    internal sealed class ShowFormatStylesOptionsCommand : DefaultCommandImpl
    {
        private readonly IWindowPositionService _windowPositionService;
        private readonly Func<string> _getCurrentQueryText;
        private readonly IFormattingStylesWindowFactory _formattingStylesWindowFactory;

        public ShowFormatStylesOptionsCommand(string name,
                                              string caption,
                                              IWindowPositionService windowPositionService,
                                              Func<string> getCurrentQueryText,
                                              IFormattingStylesWindowFactory formattingStylesWindowFactory) :
            base(name: name, caption: caption, MenuIcons.DiligentlyUnknownIcon)
            
        {
            _windowPositionService = windowPositionService;
            _getCurrentQueryText = getCurrentQueryText;
            _formattingStylesWindowFactory = formattingStylesWindowFactory;
        }

        protected override void DoAction()
        {
            // The text is read on every run, so the window reflects the query as it stands when
            // the command is invoked.
            var currentQueryText = _getCurrentQueryText();
            var view = _formattingStylesWindowFactory.Create(currentQueryText);

            // Centring must happen before ShowDialog, which blocks until the window closes.
            _windowPositionService.CenterWindowToMainWindow(view);
            view.ShowDialog();
        }

        public override CommandStatus Status
        {
            get
            {
                // Always enabled, with no check on the editor state.
                return CommandStatus.SupportedAndEnabled;
            }
        }
    }
}
