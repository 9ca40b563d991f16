/*
 * Starts the uploader with a cancellation token and a flag for pending files.
 */
using System.Threading;

namespace ZalriLio.Analytics.Sender.EventCache
{
    public interface IEventCacheUploader
    {
        void Start(CancellationToken cancellationToken, bool uploadPendingFiles);
    }
}
