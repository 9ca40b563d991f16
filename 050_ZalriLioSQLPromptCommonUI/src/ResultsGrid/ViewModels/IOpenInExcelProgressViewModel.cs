/*
 * Progress view model for opening results in Excel: progress value, row position, title and cancel
 * command.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ResultsGrid.ViewModels {
    internal interface IOpenInExcelProgressViewModel {
        int ProgressBarValue { get; set; }
        int CurrentRowNumber { get; set; }
        int TotalRowCount { get; set; }
        string WindowTitle { get; set; }
        ICommand Cancel { get; set; }
    }
}
