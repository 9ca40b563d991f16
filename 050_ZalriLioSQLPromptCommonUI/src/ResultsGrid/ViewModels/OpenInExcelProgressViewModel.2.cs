/*
 * Tracks progress while results go to Excel, storing each bound value through SetField and wiring
 * Cancel to the given token source. InitialiseCount must run before UpdateCount, which divides by
 * TotalRowCount.
 */
using System;
using System.Threading;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ResultsGrid.ViewModels;

public class OpenInExcelProgressViewModel : ViewModelBase, IOpenInExcelProgressViewModel
{
    private int _progressBarValue;
    private int _currentRowNumber;
    private int _totalRowCount;
    private string _windowTitle;

    public int ProgressBarValue
    {
        get => _progressBarValue;
        set => SetField(ref _progressBarValue, value);
    }

    public int CurrentRowNumber
    {
        get => _currentRowNumber;
        set => SetField(ref _currentRowNumber, value);
    }

    public int TotalRowCount
    {
        get => _totalRowCount;
        set => SetField(ref _totalRowCount, value);
    }

    public string WindowTitle
    {
        get => _windowTitle;
        set => SetField(ref _windowTitle, value);
    }


    public ICommand Cancel { get; set; }

    public OpenInExcelProgressViewModel(CancellationTokenSource cancellationTokenSource)
    {
        WindowTitle = "SQL Prompt - Open in Excel";
        Cancel = new RelayCommand(cancellationTokenSource.Cancel);
    }

    public void UpdateCount(int currentRowNumber)
    {
        // Rounded percent of rows done; with 250 rows, row 3 gives 300 / 250 = 1.2, so 1.
        var progress = (int)Math.Round((double)(100 * currentRowNumber) / TotalRowCount);

        // Row 5 of 250 rounds to 2 like row 4, so CurrentRowNumber keeps showing 4 until the
        // percent moves again.
        if (progress != ProgressBarValue)
        {
            CurrentRowNumber = currentRowNumber;
            // Caps the bar at 100 when the row number passes the total.
            ProgressBarValue = progress <= 100 ? progress : 100;
        }
    }

    public void InitialiseCount(long totalRows)
    {
        try
        {
            // Convert.ToInt32 throws OverflowException for counts outside the int range, and the
            // catch caps those at int.MaxValue.
            TotalRowCount = Convert.ToInt32(totalRows);
        }
        catch (OverflowException)
        {
            TotalRowCount = int.MaxValue;
        }
    }
}
