/*
 * Forwards only the first Shutdown call, then swaps in NullShutdownService so every later call
 * does nothing.
 */
namespace ZalriLio.Analytics.Sender.EventCache
{
	public class CallOnceShutdownService : IShutdownService
	{
		private IShutdownService m_ShutdownService;

		public CallOnceShutdownService(IShutdownService shutdownService)
		{
			m_ShutdownService = shutdownService;
		}

		public void Shutdown()
		{
			m_ShutdownService.Shutdown();
			m_ShutdownService = new NullShutdownService();
		}
	}
}
