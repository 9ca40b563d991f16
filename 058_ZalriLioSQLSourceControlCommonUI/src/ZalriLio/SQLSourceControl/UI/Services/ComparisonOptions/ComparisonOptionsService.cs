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
    /// ticks). The ticked options are kept in the linked scripts folder, one name a line; no
    /// comparison reads them back (no caller asks for them).
    /// </summary>
    internal sealed class ComparisonOptionsService : IComparisonOptionsService
    {
        const string c_FileName = "ComparisonOptions.txt";

        public IEnumerable<ComparisonOption> GetOptionsForDatabase(IBoundDatabase database)
        {
            var file = OptionsFile(database);
            // Until the user saves, the engine's defaults are ticked: the comparisons start from them.
            var enabled = File.Exists(file) ? File.ReadAllLines(file) : DalbeBex.Engine.Options.Default.GetOptions().Select(option => option.ToString()).ToArray();
            // One row an option (as Options.GetOptions lists them): an old name of an option is no row of its own.
            return Enum.GetValues(typeof(DalbeBex.Engine.Option)).Cast<DalbeBex.Engine.Option>().Distinct()
                .Select(option => new ComparisonOption(option.ToString(), enabled.Contains(option.ToString()))).ToList();
        }

        public void StoreOptionsForDatabase(IDatabaseModel database, ICompareOptions options)
        {
            File.WriteAllLines(OptionsFile((IBoundDatabase)database), ((CompareOptions)options).EnabledOptions);
        }

        static string OptionsFile(IBoundDatabase database) =>
            Path.Combine(database.LinkedDatabase.ScriptFolderWorkspaceRootPath, c_FileName);
    }
}
