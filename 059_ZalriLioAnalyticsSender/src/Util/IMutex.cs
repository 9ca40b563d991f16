/*
 * Lock contract where TryAcquire returns a bool and Release gives the lock up.
 */
namespace ZalriLio.Analytics.Sender.Util
{
    public interface IMutex
    {
        bool TryAcquire();
        void Release();
    }
}
