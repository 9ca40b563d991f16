/*
 * Static helper dialogs: one offers to save a script too large to open as a SQL file the user
 * chooses, and the other reports a disk-write failure and shows it.
 */
using System;
using System.IO;
using System.Windows;
using ZalriLio.SQLPrompt.UsageReporting.ErrorReporting;
using MessageBox = System.Windows.MessageBox;
using Environment = System.Environment;

namespace ZalriLio.SQLPrompt.CommonUI.Commands
{
	public static class ResultsGridActionDialogs
	{
		public static void ShowOptionalSaveDialog(FileInfo tempFile)
		{
			// Integer division in decimal megabytes: 2,500,000 bytes gives 2, and anything under
			// 1,000,000 bytes shows as 0MB.
			var fileSizeInMb = tempFile.Length / 1000 / 1000;

			if (MessageBox.Show($"The generated script is too large ({fileSizeInMb:n0}MB) to open in SSMS. Do you want to save the script as a SQL file instead?",
					"SQL Prompt - script too large", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
			{
				var saveFileDialog = new System.Windows.Forms.SaveFileDialog {
					AddExtension = true,
					DefaultExt = ".sql",
					Filter = "SQL files (*.sql) | *.sql"
				};

				if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// The third argument overwrites an existing file; the temporary file is
					// copied, not moved.
					File.Copy(tempFile.FullName, saveFileDialog.FileName, true);
				}
			}
		}

		public static void ShowIoErrorDialog(IOException ioException)
		{
			var errorMessage = "There was a problem saving the generated SQL script to disk." + Environment.NewLine + ioException.Message;
			// The error is sent to error reporting before the message box is shown.
			ErrorReporter.SendError(errorMessage, ioException);

			MessageBox.Show(errorMessage, "SQL Prompt - scripting error", MessageBoxButton.OK);
		}
	}
}
