/*
 * Contract for downloading a set of requested updates with progress callbacks, and for attempting
 * to delete an update's download.
 */
using System.Collections.Generic;

namespace ZalriLio.Update.Client.Interfaces.Download
{
	public interface IDownloadManager
	{
		void AttemptToDeleteDownload(IUpdate update);
		IEnumerable<IUpdate> Download(IEnumerable<IUpdate> requestedDownloads, DownloadProgress progress);
	}
}
