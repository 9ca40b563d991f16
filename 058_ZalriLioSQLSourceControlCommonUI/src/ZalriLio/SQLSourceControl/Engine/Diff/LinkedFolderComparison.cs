using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromFolder;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SQLSourceControl.Engine.Database;
using ZalriLio.SQLSourceControl.Engine.Diff.ConflictResolutionStores;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using CompareDatabase = ZalriLio.DalbeBex.Engine.Database;
using CompareEngineOptions = ZalriLio.DalbeBex.Engine.Options;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The three databases of a database linked to a working folder, read once for one change set
    /// (written from the callers): the live database as the model builder reads it, the working
    /// base (the state last committed or got) and the working folder, both scripts folders on disk.
    /// The live database's changes are those since the working base, and so are the folder's.
    /// The link's filter hides objects from the lists; the user's side of each conflict is kept
    /// in the database's store.
    /// </summary>
    internal sealed class LinkedFolderComparison
    {
        private readonly IDifferenceFilterSet m_FilterSet;
        private readonly ConflictResolutionStore m_ConflictResolutions;

        public LinkedFolderComparison(IDatabaseConnection databaseConnection, ILinkedDatabase linkedDatabase, IDatabaseModelBuilder databaseModelBuilder,
                                      IDifferenceFilterSet filterSet, ConflictResolutionStore conflictResolutions)
        {
            m_FilterSet = filterSet;
            m_ConflictResolutions = conflictResolutions;
            DatabaseConnection = databaseConnection;
            Live = databaseModelBuilder.BuildLiveDatabase(databaseConnection);
            WorkingBasePath = linkedDatabase.WorkingBaseId.RootPath;
            WorkingFolderPath = linkedDatabase.ScriptFolderWorkspaceRootPath;
            // The folders are read as the live database compares: case sensitive or not.
            Options = Live.CaseSensitive ? CompareEngineOptions.Default.Plus(CompareEngineOptions.CaseSensitiveObjectDefinition) : CompareEngineOptions.Default;
            WorkingBase = Register(WorkingBasePath, Options);
            WorkingFolder = Register(WorkingFolderPath, Options);
        }

        public IDatabaseConnection DatabaseConnection { get; }

        public CompareDatabase Live { get; }

        public CompareDatabase WorkingBase { get; }

        public CompareDatabase WorkingFolder { get; }

        public string WorkingBasePath { get; }

        public string WorkingFolderPath { get; }

        public CompareEngineOptions Options { get; }

        public Differences Compare(CompareDatabase one, CompareDatabase two) => one.CompareWith(two, Options);

        /// <summary>
        /// Adds the list's changes: each object not equal on both sides that the filter lets
        /// through, a conflict where the other side (if given) changed it too since the working
        /// base. databaseIsOne says which side of the differences is the database's, for the script
        /// viewer. Returns how many the filter hid.
        /// </summary>
        public int AddChanges(DifferenceList changes, Differences differences, Differences otherSideChanges, bool databaseIsOne)
        {
            var otherSide = new HashSet<string>(otherSideChanges == null ? new string[0] : Changed(otherSideChanges).Select(Key));
            var shown = Changed(differences).Where(d => !FilteredOut(d)).ToList();
            changes.AddRange(shown.Select(d => otherSide.Contains(Key(d))
                ? new ConflictedDatabaseObjectDifference(d, databaseIsOne, Options, m_ConflictResolutions, Key(d))
                : new DatabaseObjectDifference(d, ChangeTypeOf(d.Type), databaseIsOne, Options)));
            if (otherSideChanges != null)
                m_ConflictResolutions.KeepOnly(Changed(differences).Select(Key).Where(otherSide.Contains));
            return Changed(differences).Count() - shown.Count;
        }

        /// <summary>
        /// The objects a step applies: those ticked, a conflict only where the user chose the side
        /// the step takes.
        /// </summary>
        public static HashSet<string> Applied(IEnumerable<IDifference> changes, ConflictResolution side) =>
            new HashSet<string>(changes.OfType<DatabaseObjectDifference>()
                .Where(d => d.Selected && (!(d is IConflictedDifference conflict) || conflict.ConflictResolution == side))
                .Select(d => Key(d.EngineDifference)));

        /// <summary>
        /// Ticks in the differences exactly the objects given, so one choice deploys to another
        /// target.
        /// </summary>
        public static Differences WithSelectionOf(Differences differences, HashSet<string> ticked)
        {
            foreach (var difference in differences)
                difference.Selected = difference.Type != DifferenceType.Equal && ticked.Contains(Key(difference));
            return differences;
        }

        /// <summary>
        /// Writes the ticked objects of database 1 into the scripts folder that is database 2,
        /// through the engine's folder synchronization (checked first, so a file that can't be
        /// written stops them all).
        /// </summary>
        public void WriteToFolder(Differences differences, string folder)
        {
            var work = new Work();
            work.BuildFromDifferences(differences, Options, true, Info(folder));
            work.ScriptSynchronizationActions.Check();
            work.ScriptSynchronizationActions.Execute();
        }

        /// <summary>
        /// Runs on the live database the script that brings it to the ticked objects of the other
        /// side; runOnTwo when the live database is database 2. SQL Server's refusal comes back
        /// with the script. The engine's warnings (data loss, for one) go first to the accepter,
        /// if one is given; its refusal runs nothing and returns false.
        /// </summary>
        public bool DeployToLive(Differences differences, bool runOnTwo, SourceControlOperation operation, IWarningsAccepter warningsAccepter)
        {
            var work = new Work();
            work.BuildFromDifferences(differences, Options, runOnTwo);
            if (warningsAccepter != null && !warningsAccepter.AcceptWarnings(work.Warnings.Select(w => (IWarning)new DeploymentWarning(w)).ToList()))
                return false;
            using (var block = work.ExecutionBlock)
            using (var connection = DbConnectionFactory.CreateSqlServerConnection(DatabaseConnection.ConnectionString))
            {
                try
                {
                    new DalbeBex.Engine.BlockExecutor().ExecuteBlock(block, connection);
                }
                catch (SqlException e)
                {
                    throw new CannotExecuteSynchronizationScriptException(operation, DatabaseConnection.DatabaseName, block.GetString(), e);
                }
            }
            return true;
        }

        static IEnumerable<Difference> Changed(Differences differences) => differences.Where(d => d.Type != DifferenceType.Equal);

        /// <summary>
        /// The filter set can test an object's type only. The engine has one type for several of its
        /// types (the function kinds are Function, the user-defined type kinds UserDataType, CLR
        /// procedures StoredProcedure) and can't tell them apart: its objects are hidden once every
        /// one of those is left out.
        /// </summary>
        bool FilteredOut(Difference difference)
        {
            var types = m_FilterSet.FilterTypes.OfType<CompareEngineImpl.SocEngine.Filtering.FilterType>()
                .Where(t => ObjectTypeUtils.IsSchemaCompareObject(t.ObjectType) && t.ObjectType.ConvertObjectType() == difference.DatabaseObjectType).ToList();
            return types.Count > 0 && types.All(t => !m_FilterSet.IsIncluded(t));
        }

        static string Key(Difference difference) => difference.DatabaseObjectType + ":" + difference.Name;

        static ChangeType ChangeTypeOf(DifferenceType type) =>
            type == DifferenceType.OnlyIn1 ? ChangeType.New : type == DifferenceType.OnlyIn2 ? ChangeType.Drop : ChangeType.Edit;

        internal static CompareDatabase Register(string folder, CompareEngineOptions? options = null)
        {
            var database = new CompareDatabase();
            database.Register(folder, Info(folder), options);
            return database;
        }

        internal static ScriptDatabaseInformation Info(string folder) =>
            FolderUtils.TryLoadScriptDatabaseInfomation(folder, out var information, out _) ? information : new ScriptDatabaseInformation();
    }
}
