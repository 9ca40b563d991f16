/*
 * Stops the event cache in a fixed order: cancel the background token, dispose the cache writer,
 * then dispose the reporter mutex.
 */
using System.Threading;
using ZalriLio.Analytics.Sender.EventCache.CacheFiles;

namespace ZalriLio.Analytics.Sender.EventCache
{
	public class ShutdownService : IShutdownService
	{
		private readonly IReporterMutex m_ReporterMutex;
		private readonly IEventCacheWriter m_EventCacheWriter;
		private readonly CancellationTokenSource m_CancellationTokenSource;

		public ShutdownService(IReporterMutex reporterMutex, IEventCacheWriter eventCacheWriter, CancellationTokenSource cancellationTokenSource)
		{
			m_ReporterMutex = reporterMutex;
			m_EventCacheWriter = eventCacheWriter;
			m_CancellationTokenSource = cancellationTokenSource;
		}

		public void Shutdown()
		{
			m_CancellationTokenSource.Cancel();
			// The mutex is released only after the writer is disposed, so it stays held until the
			// cache files are closed.
			m_EventCacheWriter.Dispose();
			m_ReporterMutex.Dispose();
		}
	}
}
