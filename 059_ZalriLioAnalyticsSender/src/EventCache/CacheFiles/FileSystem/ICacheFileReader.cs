/*
 * Contract for reading a cache file as one string, then closing it.
 */
namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem
{
    public interface ICacheFileReader
    {
        string ReadFile();
        void Close();
    }
}
