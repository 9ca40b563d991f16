/*
 * Internal progress view model with settable progress value, current row, total row count, window
 * title and cancel command.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ResultsGrid.ViewModels
{
    interface IOpenInExcelProgressViewModel
    {
        int ProgressBarValue { get; set; }

        int CurrentRowNumber { get; set; }

        int TotalRowCount { get; set; }

        string WindowTitle { get; set; }

        ICommand Cancel { get; set; }
    }
}
