using System;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase
{
    /// <summary>
    /// A comparison of two databases being worked on (registered, compared, scripted).
    /// </summary>
    public interface ICompareWork : IDisposable
    {
        void BuildFromDifferencesForScriptGeneration(ICompareDifferences differences, ICompareOptions options);

        void SetImplicitlySelectedDifferences(ICompareDifferences differences);

        /// <summary>Writes the built script and returns the file's path; an empty name leaves the name to the work.</summary>
        string WriteSqlToFile(string fileName, ITemporaryFileManager temporaryFileManager);
    }
}
