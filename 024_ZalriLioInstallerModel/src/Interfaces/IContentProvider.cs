/*
 * Waits on content extraction with a progress handler, or cancels decompression.
 */
using System;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IContentProvider
    {
        void CancelDecompression();
        void WaitForExtraction(EventHandler<ExtractionProgressEventArgs> progress);
    }
}
