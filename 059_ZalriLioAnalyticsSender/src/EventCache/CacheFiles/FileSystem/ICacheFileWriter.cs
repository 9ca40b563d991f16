/*
 * Contract for writing string data to a cache file, then flushing and closing it.
 */
namespace ZalriLio.Analytics.Sender.EventCache.CacheFiles.FileSystem
{
    public interface ICacheFileWriter
    {
        void Write(string data);
        void Close();
        void Flush();
    }
}
