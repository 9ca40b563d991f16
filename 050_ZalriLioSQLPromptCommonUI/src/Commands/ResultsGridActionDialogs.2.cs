/*
 * Shows the two dialogs used when a results-grid action scripts SQL to a temporary file. One
 * offers to save a script that is too large to open in SSMS; the other tells the user that writing
 * the file failed and sends an error report.
 */
using System;
using System.IO;
using System.Windows;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using ZalriLio.SQLPrompt.UsageReporting.UsageData;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.ProductUsage;
using ZalriLio.SQLPrompt.UsageReporting.UsageData.Reporting;
using Forms = System.Windows.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
    public static class ResultsGridActionDialogs
    {
        public static void ShowOptionalSaveDialog(FileInfo tempFile)
        {
            // Uses decimal megabytes with integer division, so 25,600,000 bytes is shown as 25MB.
            long mb = tempFile.Length / 1000 / 1000;
            var message =
                $"The generated script is too large ({mb:n0}MB) to open in SSMS. Do you want to save the script as a SQL file instead?";

            var result = MessageBox.Show(message, "SQL Prompt - script too large",
                                MessageBoxButton.OKCancel);

            if (result == MessageBoxResult.OK)
            {
                var saveFileDialog = new Forms.SaveFileDialog
                {
                    AddExtension = true,
                    DefaultExt = ".sql",
                    Filter = "SQL files (*.sql) | *.sql",
                };

                var dialogResult = saveFileDialog.ShowDialog();
                
                if (dialogResult == Forms.DialogResult.OK)
                {
                    // Copies the temp file rather than moving it, and overwrites any file already
                    // at the chosen path.
                    File.Copy(tempFile.FullName, saveFileDialog.FileName, true);
                } 
            }
        }

        public static void ShowIoErrorDialog(IOException ioException)
        {
            var message = $"There was a problem saving the generated SQL script to disk.{Environment.NewLine}{ioException.Message}";

            // The error is reported before the modal box is shown, so the report goes out even if
            // the user never closes the box.
            ErrorReporter.SendErrorWithoutRateLimit(message, ioException);

            MessageBox.Show(message, "SQL Prompt - scripting error",
                    MessageBoxButton.OK);
        }
    }
}
