using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.Compare;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;

namespace ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions
{
    /// <summary>
    /// A linked database's comparison options (written from the callers: the setup tab's options
    /// dialog lists the compare engine's options with the ticked ones and stores what the user
    /// ticks). The ticked options are kept in the linked scripts folder, one name a line.
    /// </summary>
    internal sealed class ComparisonOptionsService : IComparisonOptionsService
    {
        const string c_FileName = "ComparisonOptions.txt";

        public IEnumerable<ComparisonOption> GetOptionsForDatabase(IBoundDatabase database)
        {
            var file = OptionsFile(database);
            var enabled = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            return Enum.GetNames(typeof(DalbeBex.Engine.Option)).Select(name => new ComparisonOption(name, enabled.Contains(name))).ToList();
        }

        public void StoreOptionsForDatabase(IDatabaseModel database, ICompareOptions options)
        {
            File.WriteAllLines(OptionsFile((IBoundDatabase)database), ((CompareOptions)options).EnabledOptions);
        }

        static string OptionsFile(IBoundDatabase database) =>
            Path.Combine(database.LinkedDatabase.ScriptFolderWorkspaceRootPath, c_FileName);
    }
}
