/*
 * Manages a temporary export file. The constructor creates a new, randomly named folder under the
 * temp path and a timestamped .xlsx path inside it, but it does not create the file. Callers write
 * the workbook to FilePath before calling Open. Open marks the file read-only and launches it with
 * its default handler, or selects it in Explorer if that launch fails. Dispose or the finalizer
 * then deletes the whole folder, unless opening failed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ZalriLio.SqlPrompt.Logging;

namespace ZalriLio.SQLPrompt.CommonUI.Excel
{
    public class ExcelFile : IDisposable
    {
        private static readonly ILog _log = LogService.GetLogger();
        private readonly DirectoryInfo _tempFolder;
        private bool _preventDeletionOnDispose;

        public string FilePath { get; }

        public ExcelFile()
        {
            // GetTempPath ends with a directory separator, so plain concatenation gives a valid
            // subfolder path.
            _tempFolder = Directory.CreateDirectory(Path.GetTempPath() + Path.GetRandomFileName());
            var filename = $"Exported results {DateTime.Now:yyyy-MM-dd_HH-mm-ss}.xlsx";
            FilePath = Path.Combine(_tempFolder.FullName, filename);
            _log.Debug($"Successfully created Excel file path '{FilePath}'");
        }

        public void Open()
        {
            // GetAttributes throws if nothing has been written to FilePath yet.
            var attributes = File.GetAttributes(FilePath);
            // Adds read-only to the existing attributes; AttemptDelete clears it again before
            // deleting.
            File.SetAttributes(FilePath, attributes | FileAttributes.ReadOnly);

            var process = new Process { StartInfo = new ProcessStartInfo(FilePath), EnableRaisingEvents = true };
            process.Exited += OnExcelClosed;
            _log.Debug($"Opening Excel file '{FilePath}'");
            try
            {
                process.Start();
            }
            catch (Exception e)
            {
                // Keeps the file on disk so the Explorer window still has something to show after
                // Dispose.
                _preventDeletionOnDispose = true;
                _log.Error(e, $"Error opening Excel file '{FilePath}' - opening Explorer instead");
                Process.Start("explorer.exe", "/select,\"" + FilePath + "\"");
            }
        }

        private void AttemptDelete()
        {
            if (_preventDeletionOnDispose)
            {
                return;
            }

            try
            {
                if (_tempFolder.Exists)
                {
                    _log.Debug($"Deleting Excel file path '{FilePath}' and temp folder");
                    // Clears the read-only flag set in Open so the recursive folder delete can
                    // remove the file. Any error is swallowed, so neither Dispose nor the
                    // finalizer throws.
                    File.SetAttributes(FilePath, FileAttributes.Normal);
                    _tempFolder.Delete(true);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void OnExcelClosed(object sender, EventArgs e)
        {
            ((Process)sender).Exited -= OnExcelClosed;
            _log.Debug($"Excel closed for '{FilePath}'");
            // Blocks the thread that raised Exited for two seconds.
            Thread.Sleep(2000);
        }

        public void Dispose()
        {
            AttemptDelete();
            // The folder has already been handled, so the finalizer does not need to repeat the
            // attempt.
            GC.SuppressFinalize(this);
        }

        ~ExcelFile()
        {
            AttemptDelete();
        }
    }
}
