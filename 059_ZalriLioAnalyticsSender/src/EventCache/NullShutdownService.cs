/*
 * A Shutdown that does nothing, swapped in by CallOnceShutdownService after its first call.
 */
namespace ZalriLio.Analytics.Sender.EventCache
{
	public class NullShutdownService : IShutdownService
	{
		public void Shutdown()
		{
		}
	}
}
