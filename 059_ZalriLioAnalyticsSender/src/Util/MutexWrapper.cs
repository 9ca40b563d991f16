/*
 * Adapts System.Threading.Mutex to IMutex with a non-blocking acquire and a plain release.
 */
using System.Threading;

namespace ZalriLio.Analytics.Sender.Util
{
	public class MutexWrapper : IMutex
	{
		private readonly Mutex m_Mutex;

		public MutexWrapper(Mutex mutex)
		{
			m_Mutex = mutex;
		}

		public bool TryAcquire()
		{
			return m_Mutex.WaitOne(0);
		}

		public void Release()
		{
			m_Mutex.ReleaseMutex();
		}
	}
}
