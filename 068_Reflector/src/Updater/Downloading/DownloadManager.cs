/*
 * Downloads a list of items to files on a background thread and reports progress, saved files and
 * errors through three multicast delegates. StartDownload sums item sizes into totalBytes and
 * starts DownloadAll, which calls DownloadFile for each item in turn. Each finished file adds its
 * length to completedBytes, so progress is cumulative across items. The worker thread and Cancel
 * share the current response and writer and release them through CloseStreams under the instance
 * lock; Cancel and DeletePartialFiles need StartDownload to have run first with a non-empty list.
 */
namespace Updater.Downloading
{
	internal class DownloadManager
	{
		private DownloadManager.ProgressHandler progressHandler;
		private DownloadManager.FileSavedHandler savedHandler;
		private DownloadManager.ErrorHandler errorHandler;
		private DownloadResponse response;
		private FileWriter writer;
		private static System.Threading.Thread downloadThread;
		private long completedBytes;
		private long totalBytes;
		private bool cancelled;
		private System.Collections.Generic.List<ns32.DownloadItem> items;
		private ns32.FileCallback fileCallback;
		private bool downloadFlag;

		/// <summary>
		/// Lock-free add: combines onto the value last read and swaps it in only if the field still
		/// holds that value, retrying otherwise, so no concurrent subscription is lost. The other
		/// two Add methods work the same way.
		/// </summary>
		public void AddProgressHandler(DownloadManager.ProgressHandler handler)
		{
			DownloadManager.ProgressHandler previous;
			DownloadManager.ProgressHandler current = this.progressHandler;
			do
			{
				previous = current;
				DownloadManager.ProgressHandler combined = (DownloadManager.ProgressHandler)System.Delegate.Combine(previous, handler);
				current = System.Threading.Interlocked.CompareExchange<DownloadManager.ProgressHandler>(ref this.progressHandler, combined, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		public void AddSavedHandler(DownloadManager.FileSavedHandler handler)
		{
			DownloadManager.FileSavedHandler previous;
			DownloadManager.FileSavedHandler current = this.savedHandler;
			do
			{
				previous = current;
				DownloadManager.FileSavedHandler combined = (DownloadManager.FileSavedHandler)System.Delegate.Combine(previous, handler);
				current = System.Threading.Interlocked.CompareExchange<DownloadManager.FileSavedHandler>(ref this.savedHandler, combined, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		public void AddErrorHandler(DownloadManager.ErrorHandler handler)
		{
			DownloadManager.ErrorHandler previous;
			DownloadManager.ErrorHandler current = this.errorHandler;
			do
			{
				previous = current;
				DownloadManager.ErrorHandler combined = (DownloadManager.ErrorHandler)System.Delegate.Combine(previous, handler);
				current = System.Threading.Interlocked.CompareExchange<DownloadManager.ErrorHandler>(ref this.errorHandler, combined, previous);
			}
			while (!object.ReferenceEquals(current, previous));
		}

		/// <summary>
		/// With fileCallback set, the item goes to it instead of the network and FinishFile(null)
		/// reports it. Otherwise the file is fetched into targetPath. An IOException whose message
		/// matches the second table string, or a WebException with status ConnectionClosed, is
		/// swallowed, so the file is neither reported as saved nor counted.
		/// </summary>
		internal void DownloadFile(ns32.DownloadItem item, string targetPath, bool flag)
		{
			if (this.fileCallback == null)
			{
				// Length of a file already at targetPath, or 0 if none, handed to the request
				// through method_0.
				int existingLength = this.GetExistingLength(targetPath);
				try
				{
					Class552 request = new Class552(item.method_4());
					request.method_0(existingLength);
					try
					{
						this.response = request.method_1();
					}
					catch (ZalriLio.Update.Download.DownloadAlreadyCompletedException)
					{
						this.FinishFile(targetPath);
						return;
					}
					if (this.response.method_0(item.method_4()))
					{
						item.method_5(this.response.method_1());
						this.CloseStreams();
						// After method_5 the item is retried, with the path recomputed from
						// item.method_4() instead of the caller's targetPath.
						this.DownloadFile(item, DownloadManager.GetTargetPath(item.method_4(), ns32.DownloadFolders.GetDownloadFolder()), flag);
					}
					else
					{
						if (this.response.method_3())
						{
							this.FinishFile(targetPath);
						}
						else
						{
							try
							{
								this.writer = new FileWriter(targetPath, this.response.method_4());
								this.writer.method_0(new FileWriter.ChunkProgressCallback(this.ReportProgress));
								// Cancel on another thread can null response through CloseStreams
								// after the writer is created.
								if (this.response != null)
								{
									this.writer.method_1(this.response.method_2());
									this.FinishFile(targetPath);
								}
							}
							catch (System.UnauthorizedAccessException ex)
							{
								throw new Exception9(ns32.ErrorMessages.smethod_4(), ex);
							}
							catch (System.IO.IOException ex2)
							{
								if (ex2.Message.Equals(App.Resources.StringTable2.TextAt162986Len226()))
								{
									throw new Exception9(ns32.ErrorMessages.smethod_9(), ex2);
								}
								if (ex2.Message != App.Resources.StringTable2.StringSegment001())
								{
									throw new Exception9(ns32.ErrorMessages.smethod_4(), ex2);
								}
							}
							catch (System.Net.WebException ex3)
							{
								if (ex3.Status != System.Net.WebExceptionStatus.ConnectionClosed)
								{
									throw new Exception9(ns32.ErrorMessages.smethod_9(), ex3);
								}
							}
						}
					}
				}
				finally
				{
					this.CloseStreams();
				}
			}
			else
			{
				this.fileCallback(item.method_4(), flag);
				this.FinishFile(null);
			}
		}

		private void ReportProgress(string fileName, long bytesWritten)
		{
			DownloadManager.ProgressHandler handler = this.progressHandler;
			if (handler != null)
			{
				// Example: 3000 bytes in finished files and 500 written of the current one reports
				// 3500 out of totalBytes.
				handler(this.completedBytes + bytesWritten, this.totalBytes);
			}
		}

		private void ReportError(System.Exception exception)
		{
			DownloadManager.ErrorHandler handler = this.errorHandler;
			if (handler != null)
			{
				handler(exception);
			}
		}

		private int GetExistingLength(string path)
		{
			int result = 0;
			if (System.IO.File.Exists(path))
			{
				result = System.Convert.ToInt32(new System.IO.FileInfo(path).Length);
			}
			return result;
		}

		private void CloseStreams()
		{
			// Shared with Cancel, so the worker and a cancelling thread never close the same
			// objects at once; nulling the fields makes repeated calls do nothing.
			lock (this)
			{
				if (this.writer != null)
				{
					this.writer.Close();
					this.writer = null;
				}
				if (this.response != null)
				{
					this.response.Close();
					this.response = null;
				}
			}
		}

		private void FinishFile(string savedPath)
		{
			this.CloseStreams();
			if (savedPath != null)
			{
				// A null path, as passed for callback items, adds nothing to completedBytes.
				this.completedBytes += new System.IO.FileInfo(savedPath).Length;
			}
			DownloadManager.FileSavedHandler handler = this.savedHandler;
			if (handler != null)
			{
				handler(savedPath);
			}
		}

		public void StartDownload(System.Collections.Generic.List<ns32.DownloadItem> downloadItems, ns32.FileCallback callback, bool flag)
		{
			// An empty list returns before any field is set or a thread is started.
			if (downloadItems.Count == 0)
			{
				return;
			}
			this.items = downloadItems;
			this.fileCallback = callback;
			this.downloadFlag = flag;
			this.totalBytes = 0L;
			foreach (ns32.DownloadItem current in downloadItems)
			{
				this.totalBytes += current.Size;
			}
			// The field is static, so Cancel aborts the thread started most recently by any
			// instance.
			DownloadManager.downloadThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.DownloadAll));
			DownloadManager.downloadThread.Name = App.Resources.StringTable2.TextAt47362Len30();
			DownloadManager.downloadThread.IsBackground = true;
			DownloadManager.downloadThread.Start();
		}

		internal static string GetTargetPath(string source, string folder)
		{
			string fileName = System.IO.Path.GetFileName(source);
			return System.IO.Path.Combine(folder, fileName);
		}

		internal void DownloadAll()
		{
			try
			{
				this.cancelled = false;
				foreach (ns32.DownloadItem current in this.items)
				{
					string targetPath = DownloadManager.GetTargetPath(current.method_4(), ns32.DownloadFolders.GetDownloadFolder());
					if (!this.cancelled)
					{
						this.DownloadFile(current, targetPath, this.downloadFlag);
					}
				}
			}
			catch (Exception9 ex)
			{
				this.ReportError(ex);
			}
			catch (System.Threading.ThreadAbortException)
			{
				// Rethrown so the abort from Cancel is not passed to the error handler by the
				// general catch below.
				throw;
			}
			catch (System.Exception ex2)
			{
				this.ReportError(ex2);
			}
		}

		public void Cancel()
		{
			lock (this)
			{
				this.cancelled = true;
				this.CloseStreams();
				try
				{
					// downloadThread is used without a null check, so StartDownload must have
					// started a thread; a ThreadStateException from Abort is ignored.
					DownloadManager.downloadThread.Abort();
				}
				catch (System.Threading.ThreadStateException)
				{
				}
			}
		}

		public void DeletePartialFiles()
		{
			try
			{
				// Deletes the file at every item's target path, finished or not; the first
				// IOException ends the loop and is swallowed.
				foreach (ns32.DownloadItem current in this.items)
				{
					string text = DownloadManager.GetTargetPath(current.method_4(), ns32.DownloadFolders.GetDownloadFolder());
					if (System.IO.File.Exists(text))
					{
						System.IO.File.Delete(text);
					}
				}
			}
			catch (System.IO.IOException)
			{
			}
		}

		public DownloadManager()
		{
		}

		public delegate void ErrorHandler(System.Exception ex);

		public delegate void FileSavedHandler(string savedFilePath);

		/// <summary>
		/// amountCompleted counts bytes of finished files plus those written of the current one;
		/// totalLength is the sum of item sizes.
		/// </summary>
		public delegate void ProgressHandler(long amountCompleted, long totalLength);
	}
}
