/*
 * Single-method contract for triggering shutdown, taking no arguments and returning nothing.
 */
namespace ZalriLio.Analytics.Sender.EventCache
{
    public interface IShutdownService
    {
        void Shutdown();
    }
}
