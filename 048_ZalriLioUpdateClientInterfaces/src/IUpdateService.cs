/*
 * Update-checking contract with settable download flags, offering a synchronous check and a
 * Begin/End pair in the IAsyncResult pattern, where EndCheckForUpdates takes the IAsyncResult
 * returned by BeginCheckForUpdates.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Update.Client.Interfaces
{
	public interface IUpdateService
	{
		bool Download { get; set; }
		bool AutoDownload { get; set; }
		IEnumerable<IUpdate> CheckForUpdates(string serialNumber, bool automatic, DownloadProgress progress);
		IAsyncResult BeginCheckForUpdates(string serialNumber, bool automatic, DownloadProgress progress, AsyncCallback callback, object state);
		IEnumerable<IUpdate> EndCheckForUpdates(IAsyncResult asyncResult);
	}
}
