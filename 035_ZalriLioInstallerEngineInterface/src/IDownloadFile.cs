/*
 * Names a downloadable file by its file name, size in bytes as a long, and URL.
 */
namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IDownloadFile
    {
        string FileName { get; }
        long FileSize { get; }
        string Url { get; }
    }
}
