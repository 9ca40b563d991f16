/*
 * Creates one tool window pane around a progress view at construction, then on each show request
 * swaps in a new view model and brings that pane forward.
 */
using System;
using ZalriLio.SQLPrompt.CommonUI.ToolWindow.Contract;
using ZalriLio.SqlPrompt.Core.ToolWindow;

namespace ZalriLio.SQLPrompt.CommonUI.BulkActions.Format
{
    internal sealed class BulkFormatProgressProvider : IBulkFormatProgressProvider
    {
        private static readonly Guid _bulkFormatProgressPaneGuid = new Guid("{DD0D9C02-FCB2-46F2-BB84-96413E9E37E8}");

        private readonly IToolWindow _toolWindow;
        private readonly ProgressToolWindow _progressToolWindow;

        public BulkFormatProgressProvider(IToolWindowAddinService toolWindowService, ProgressToolWindow progressToolWindow)
        {
            // The pane is created only here; every later ShowProgressPane call reuses it, so a new
            // view model replaces the previous one.
            _toolWindow = toolWindowService.Create(progressToolWindow, "Bulk Formatting", _bulkFormatProgressPaneGuid, true);
            _progressToolWindow = progressToolWindow;
        }

        public void ShowProgressPane(ProgressToolWindowViewModel viewModel)
        {
            _progressToolWindow.DataContext = viewModel;
            _toolWindow.Activate(true);
        }
    }
}
