/*
 * Supplies fixed, non-notifying progress values (25 of 50 rows, bar at 50) and no Cancel command,
 * so a progress view can be shown without any export running.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ResultsGrid.ViewModels
{
    internal class FakeOpenInExcelProgressViewModel : IOpenInExcelProgressViewModel
    {
        public int ProgressBarValue { get; set; }

        public int CurrentRowNumber { get; set; }

        public int TotalRowCount { get; set; }

        public string WindowTitle { get; set; }

        public ICommand Cancel { get; set; }

        public FakeOpenInExcelProgressViewModel()
        {
            WindowTitle = "SQL Prompt - Open in Excel";
            ProgressBarValue = 50;
            CurrentRowNumber = 25;
            TotalRowCount = 50;
        }
    }
}
