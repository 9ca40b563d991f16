using System.IO;
using ZalriLio.DalbeBex.Engine;
using CompareEngineOptions = ZalriLio.DalbeBex.Engine.Options;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils.IO;

namespace ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare
{
    /// <summary>
    /// The compare engine's Work (073) as the add-in's migration scripts use it (written from the
    /// callers). The live database is database 1, so the script runs on database 2, source control.
    /// </summary>
    public class CompareWork : ICompareWork
    {
        public Work Work { get; } = new Work();

        public void BuildFromDifferencesForScriptGeneration(ICompareDifferences differences, ICompareOptions options) =>
            Work.BuildFromDifferences(((CompareDifferences)differences).EngineDifferences, CompareEngineOptions.FromString(string.Join(",", ((CompareOptions)options).EnabledOptions)), true);

        public void SetImplicitlySelectedDifferences(ICompareDifferences differences) =>
            Work.SetImplicitlySelectedDifferences(((CompareDifferences)differences).EngineDifferences);

        public string WriteSqlToFile(string fileName, ITemporaryFileManager temporaryFileManager)
        {
            var path = string.IsNullOrEmpty(fileName) ? temporaryFileManager.GetNewTempFile(".sql") : fileName;
            File.WriteAllText(path, Work.ExecutionBlock.GetString());
            return path;
        }

        /// <summary>The engine's Work holds nothing to release; temporary files go with their manager.</summary>
        public void Dispose()
        {
        }
    }
}
