/*
 * Exposes an export's progress as change-notifying properties for the progress dialog.
 * InitialiseCount must run first to set the total; UpdateCount is then called per row and turns
 * the row number into a percentage for the bar. Cancel wraps the supplied CancellationTokenSource,
 * so invoking the command cancels whatever work holds that source's token.
 */
using System;
using System.Threading;
using System.Windows.Input;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ResultsGrid.ViewModels
{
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
            // Division is done in double so the percentage isn't truncated before rounding: row 37
            // of 50 gives 100 * 37 / 50.0 = 74.
            var progress = (int)Math.Round(100 * currentRowNumber / (double)TotalRowCount);
            // Returns before touching any property when the percentage hasn't moved, so
            // CurrentRowNumber and its notifications change about once per percent rather than
            // once per row.
            if (progress == ProgressBarValue)
                return;

            CurrentRowNumber = currentRowNumber;
            // Capped at 100 for a row number past the total, which can happen when the total was
            // clamped to int.MaxValue.
            ProgressBarValue = progress <= 100 ? progress : 100;
        }

        public void InitialiseCount(long totalRows)
        {
            try
            {
                // Convert.ToInt32 throws OverflowException for counts outside the int range; the
                // catch clamps the total to int.MaxValue instead.
                TotalRowCount = Convert.ToInt32(totalRows);
            }
            catch (OverflowException)
            {
                TotalRowCount = int.MaxValue;
            }
        }
    }
}
