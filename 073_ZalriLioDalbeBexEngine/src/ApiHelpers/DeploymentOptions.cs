/*
 * Bundles the settings a deployment needs: comparison Options, BackupOptions, product info text,
 * an optional date-time provider and an optional transaction isolation level.
 */
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators;

namespace ZalriLio.DalbeBex.Engine.ApiHelpers
{
    public sealed class DeploymentOptions
    {
        /// <summary>
        /// dateTimeProvider and transactionIsolationLevel default to null and every argument is
        /// stored as given, with no checks.
        /// </summary>
        public DeploymentOptions(Options options, BackupOptions backupOptions, string productInfo, IDateTimeProvider dateTimeProvider = null, string transactionIsolationLevel = null)
        {
            ProductInfo = productInfo;
            TransactionIsolationLevel = transactionIsolationLevel;
            DateTimeProvider = dateTimeProvider;
            Options = options;
            BackupOptions = backupOptions;
        }

        /// <summary>
        /// ProductInfo and TransactionIsolationLevel can be changed after construction; the other
        /// three are fixed once built.
        /// </summary>
        public string ProductInfo { get; set; }
        public string TransactionIsolationLevel { get; set; }
        public Options Options { get; private set; }
        public BackupOptions BackupOptions { get; private set; }
        public IDateTimeProvider DateTimeProvider { get; private set; }
    }
}
