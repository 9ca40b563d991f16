using System;
using System.IO;
using System.Threading.Tasks;
using ZalriLio.Compare.CommonUI.Shared.Services.Progress;
using ZalriLio.Compare.CommonUI.Shared.Services.ScriptsFolders;
using IDataSource = ZalriLio.Shared.SQL.IDataSource;

namespace ZalriLio.SqlServer.SharedGUI.Services.ScriptsFolders
{
    /// <summary>
    /// Reads the data source through the engine, as a comparison does, and scripts it into the
    /// folder with the engine's folder layout; a failure comes back as the task's exception.
    /// </summary>
    public class ScriptsFolderCreationService : IScriptsFolderCreationService
    {
        public Task CreateScriptsFolder(IDataSource dataSource, string destinationPath, ZalriLio.DalbeBex.Engine.Options options, IProgress<PercentDone> progress)
        {
            return Task.Run(() =>
            {
                using (var database = ComparisonService.Register(dataSource, options))
                {
                    progress.Report(50, "Writing scripts");
                    // The engine reads the target as an (empty) scripts folder first, so it must exist.
                    Directory.CreateDirectory(destinationPath);
                    database.SaveToFolder(destinationPath, options);
                }
                progress.ReportComplete();
            });
        }
    }
}
