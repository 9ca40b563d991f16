using ZalriLio.Analytics.Sender.Util;

namespace ZalriLio.Analytics.Sender.EventCache
{
	/// <summary>
	/// Holds a named mutex so only one process at a time owns the event cache.
	/// </summary>
	public class ReporterMutex : IReporterMutex
	{
		private readonly IMutex m_Mutex;
		private bool m_IsAcquired;

		public ReporterMutex(IMutex mutex)
		{
			m_Mutex = mutex;
		}

		public ReporterMutex(string mutexName)
		: this(
			new MutexWrapper(new System.Threading.Mutex(false, mutexName))
			)
		{
		}

		public bool Acquire()
		{
			try {
				// Does not wait; false means another process holds the mutex.
				m_IsAcquired = m_Mutex.TryAcquire();
			} catch(System.Threading.AbandonedMutexException) {
				//A prior process crashed with the cache file held. If AbandonedMutexException happens, set the flag
				m_IsAcquired = true;
			}
			return m_IsAcquired;
		}

		public void Dispose()
		{
			// Releasing a mutex not owned throws, so release only when acquired.
			if(!m_IsAcquired)
				return;
			m_Mutex.Release();
			m_IsAcquired = false;
		}
	}
}
