/*
 * Extraction contract. BeginExtraction starts extraction, WaitForExtraction takes a progress
 * handler, and Cancel stops extraction; FilesSkipped lists skipped files.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.Installer.Model.Interfaces
{
    public interface IContentDecompressor
    {
        IList<string> FilesSkipped { get; }
        void BeginExtraction();
        void Cancel();
        void WaitForExtraction(EventHandler<ExtractionProgressEventArgs> progress);
    }
}
