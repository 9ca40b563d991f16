using System;
using ZalriLio.CompressEngine.Helper;
using ZalriLio.CompressEngine.Reporting;

namespace ZalriLio.CompressEngine
{
    public interface IBaseCompressFile : IDisposable
    {
        /// <summary>
        /// Returns true if the file is already closed
        /// </summary>
        bool IsClosed { get; }

        /// <summary>
        /// Close the file down polishing it off ready for final disposal. Must be called before calling Dispose()
        /// </summary>
        void Close();

        /// <summary>
        /// Will report details of records in the file to the console
        /// </summary>
        void GenerateReport(ICompressReporter compressionReporter);


    }
}
