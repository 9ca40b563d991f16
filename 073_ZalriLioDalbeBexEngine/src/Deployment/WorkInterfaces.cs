/*
 * Declares the deployment work contracts. IWork takes comparison Differences, Options and a
 * runOnTwo flag, optionally narrowed to one Difference and given folder information. It exposes
 * the results: synchronization actions, an execution block, messages, warnings, a dependency map
 * and backup options. IWorkStage offers only a transaction isolation level and scripting of an
 * ITSqlObject. Both interfaces extend ICancellable.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment
{
    using ZalriLio.Legacy.ProgressTasks;
    using ZalriLio.Shared.ComparisonInterfaces.Deployment;
    using ZalriLio.DalbeBex.Engine;
    using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
    using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;
    using ZalriLio.DalbeBex.Engine.ReadFromFolder;
    using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;
    using System.Collections.Generic;
    using ZalriLio.Shared.SQL.ExecutionBlock;
    using System.ComponentModel;

    public interface IWork : ICancellable
    {
        /// <summary>
        /// EditorBrowsable(Never) hides the member from editor completion lists, but callers can
        /// still compile against it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void GenerateSql(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo);
        [EditorBrowsable(EditorBrowsableState.Never)]
        void ProcessDifferences(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, IDateTimeProvider dateTimeProvider = null);
        [EditorBrowsable(EditorBrowsableState.Never)]
        void GenerateFolderSynchronizationActions(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo, IFileNameGenerator generator = null);
        /// <summary>
        /// The four BuildFromDifferences overloads differ only in whether a single Difference
        /// restricts the build and whether folder information and a file name generator are passed;
        /// the generator defaults to null.
        /// </summary>
        void BuildFromDifferences(Differences differences, Options options, bool runOnTwo);
        void BuildFromDifferences(Differences differences, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo);
        [EditorBrowsable(EditorBrowsableState.Never)]
        void SetImplicitlySelectedDifferences(Differences differences);
        void BuildFromDifferences(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo);
        void BuildFromDifferences(Differences differences, Difference onlyDifferenceToInclude, Options options, bool runOnTwo, ScriptDatabaseInformation dbInfo, IFileNameGenerator generator = null);
        Regions ScriptObject(IDatabaseObject objectToScript, Options options);
        ScriptSynchronizationActions ScriptSynchronizationActions { get; set; }
        IExecutionBlock ExecutionBlock { get; }
        string TransactionIsolationLevel { get; set; }
        bool CanRollBackOnFailure { get; }
        IEnumerable<IDeploymentMessage> Messages { get; }
        IEnumerable<IDeploymentMessage> Warnings { get; }
        /// <summary>
        /// Maps each Difference to the set of Differences tied to it; read it alongside
        /// DependenciesHaveBeenCalculated.
        /// </summary>
        IDictionary<Difference, HashSet<Difference>> Dependencies { get; }
        bool DependenciesHaveBeenCalculated { get; }
        long StaticDataInsertPosition { get; }
        BackupOptions BackupOptions { get; set; }
    }

    public interface IWorkStage : ICancellable
    {
        string TransactionIsolationLevel { get; set; }
        Regions ScriptObject(ZalriLio.Shared.ComparisonInterfaces.TSql.ITSqlObject objectToScript, Options options);
    }
}
