/*
 * Decides whether a deployment should carry one of three low-severity warnings and builds the
 * matching Message. Each public check returns true and hands the message out through its out
 * parameter when its condition holds, or returns false with the out value set to null. The private
 * builders are called only from these checks. The class keeps no state, so the checks can be
 * called in any order.
 */
namespace ZalriLio.DalbeBex.Engine.Model.Messaging
{
    using System.Collections.Generic;
    using System.Linq;
    using Deployment;
    using Deployment.Changes;
    using ZalriLio.Shared.ComparisonInterfaces.Deployment;
    using XmlIndexes;


    internal class WarningsGenerator
    {
        /// <summary>
        /// Passes null as the owning object, so this warning is tied to the deployment as a whole
        /// rather than to a database object.
        /// </summary>
        private Message CreateNoTransactionsAndNoBackupsWarning()
        {
            return new Message(
                "NoTransactionsAndNoBackup",
                "Backup recommended (no transactions)",
                null, // owningObject
                WarningSeverity.Low,
                "This deployment will run without transactions. This could leave your database in an " +
                "inconsistent state if it fails.  We recommend backing up the database as part "
                + "of the deployment, or enabling transactions.");
        }

        public bool GivesNoTransactionsAndNoBackupsWarning(
            Options options,
            DatabaseSource targetType,
            BackupOptions backupOptions,
            out MessageBase warning)
        {
            warning = null;

            // The NoTransactions option must be on and the target must not be a script folder. For
            // example, NoTransactions against a live database with backup off warns, while the
            // same options against a script folder never do.
            bool givesWarning = options.AreAllEnabled(Options.NoTransactions)
                && !(targetType == DatabaseSource.ScriptFolder);
 
            // An enabled backup suppresses the warning, in line with the message's advice to back
            // up or enable transactions.
            if (givesWarning && !backupOptions.BackupEnabled)
            {
                warning = CreateNoTransactionsAndNoBackupsWarning();
                return true;
            }
            return false;
        }

        public bool GivesSelectiveXmlIndexWarning(
            bool supportsSelectiveXmlIndexes, 
            IEnumerable<XmlIndex> xmlIndices,
            out MessageBase warning)
        {
            warning = null;
            // Warns only when the target lacks selective XML index support and at least one
            // selective index exists; an empty sequence gives false.
            bool givesWarning = !supportsSelectiveXmlIndexes
                && xmlIndices.Any(x => x.XmlIndexType == XmlIndexType.Selective);
            if (givesWarning)
            {
                // Only the first selective index is named, even if several exist. First cannot
                // throw here because Any has just found a match.
                XmlIndex sxi = xmlIndices.First(
                    x => x.XmlIndexType == XmlIndexType.Selective
                    );
                warning = CreateSxiNotSupportedWarning(sxi); 
                return true;
            }

            return false;
        }

        /// <summary>
        /// The index itself becomes the owning object, and the text uses its Name and its Parent's
        /// Name, so sxi.Parent must be non-null here.
        /// </summary>
        private MessageBase CreateSxiNotSupportedWarning(XmlIndex sxi)
        {
            return new Message(
                "SelectiveXmlIndexesNotSupported",
                "Selective XML indexes not supported",
                sxi,
                WarningSeverity.Low,
                string.Format(
                    "The selective XML index {0} on {1} is not supported in the target database version.",
                    sxi.Name,
                    sxi.Parent.Name
                )
            );
        }

        public bool GivesObjectsMayDependOnFullTextIndexWarning(FulltextChanges fulltextChanges, out Message warning)
        {
            // Any column queued for full-text creation triggers the warning, and the first
            // column's table or view becomes the owning object.
            if (fulltextChanges.FullTextColumnsToCreate.Any())
            {
                var tableOrView = fulltextChanges.FullTextColumnsToCreate.First().TableOrView;
                warning = new Message(
                    "ObjectsMayDependOnFullTextIndex",
                    "Full-text indexes can't be deployed in transactions",
                    tableOrView,
                    WarningSeverity.Low,
                    "Full-text indexes can't be deployed in transactions, so SQL Compare will deploy changes to full-text indexes after transactions are complete. If other objects rely on changes to full-text indexes (using CONTAINS, FULLTEXT, CONTAINSTABLE or FREETEXTTABLE), the script may fail.\r\n\r\nWe recommend you select the 'Do not use transactions in deployment scripts' project option when deploying full-text indexes.");
                return true;
            }
            warning = null;
            return false;
        }
    }
}
