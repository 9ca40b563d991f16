/*
 * Progress callback taking the amount completed so far and the total size being downloaded.
 */
namespace ZalriLio.Update.Client.Interfaces
{
	public delegate void DownloadProgress(long amountCompleted, long totalSizeOfAllDownloaded);
}
