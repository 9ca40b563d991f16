/*
 * Implements the export progress interface with fixed values: the usual window title, a bar at 50
 * for row 25 of 50, and Cancel left null unless assigned.
 */
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ResultsGrid.ViewModels;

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
