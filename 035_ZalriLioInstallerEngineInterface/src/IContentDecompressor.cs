/*
 * Defines content extraction that can be started, cancelled and waited on with progress callbacks,
 * reporting exceptions through a settable handler and listing skipped files.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace ZalriLio.InstallerEngine.Interfaces
{
    public interface IContentDecompressor
    {
        ThreadExceptionEventHandler ExceptionThrown { get; set; }
        IList<string> FilesSkipped { get; }
        void BeginExtraction();
        void Cancel();
        void WaitForExtraction(EventHandler<ExtractionProgressEventArgs> progress);
    }
}
