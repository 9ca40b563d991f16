/*
 * Writes the full text catalog part of a sync script: creates, drops and alters taken from the
 * shared planned changes. Each one goes into the caller's section builder as a batch with error
 * handling, plus a low-severity message in WorkResult. Every method returns at once when the
 * options ignore full text indexing. Each created or dropped catalog clears CanRollBackOnFailure
 * on the shared WorkFields. Each method checks for cancellation after its loop.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class FullTextCatalogSqlGenerator
    {
        /// <summary>
        /// The shared plan, result messages and rollback flag that all the generators in this
        /// namespace read and update.
        /// </summary>
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;

        public FullTextCatalogSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }

        public void BuildFullTextCatalogCreates(Options options, ISqlSectionBuilder sqlBuilder, IFeatureChecker targetFeatures)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;

            // The header print is emitted only when at least one catalog is queued, so an empty
            // list adds nothing to the script.
            if (m_WorkFields.PlannedChanges.Fulltext.CatalogsToCreate.Count != 0)
            {
                sqlBuilder.AddPrintStatement(options, "Creating full text catalogs");

                foreach (FullTextCatalog catalog in m_WorkFields.PlannedChanges.Fulltext.CatalogsToCreate)
                {
                    m_WorkFields.WorkResult.Messages.Add(new Message("FullTextCatalogsCreate", null, catalog, WarningSeverity.Low,
                                                                     @"Create full text catalog {0}", catalog.FullyQualifiedName));

                    // Filegroup support comes from the target features, because the script runs
                    // against the target server.
                    var statement = new CreateFullTextCatalogStatement(catalog,false, targetFeatures.SupportsCatalogsOnFilegroups , options);
                    sqlBuilder.AddBatch(statement);
                    sqlBuilder.AddErrorHandling(options);

                    sqlBuilder.AddErrorHandling(options);
                    m_ProgressTracker.Increment();
                    // The script stays marked as not rollback-safe once any catalog batch is
                    // queued. This method only clears the flag, never sets it back.
                    m_WorkFields.CanRollBackOnFailure = false;
                }
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildFullTextCatalogDrops(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;

            // Unlike creates, which share one header, drops print a line for each catalog.
            foreach (FullTextCatalog catalog in m_WorkFields.PlannedChanges.Fulltext.CatalogsToDrop)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Dropping full text catalog {0}", catalog.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("FullTextCatalogsDrops", null, catalog, WarningSeverity.Low, @"Drop full text catalog {0}", catalog.FullyQualifiedName));
                sqlBuilder.AddBatch(new DropFullTextCatalogStatement(catalog, options));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildFullTextCatalogAlters(Options options, ISqlSectionBuilder sqlBuilder)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;

            foreach (FullTextCatalog source in m_WorkFields.PlannedChanges.Fulltext.CatalogsToAlter)
            {
                // The lookup assumes every catalog to alter has an entry in CatalogTargets that
                // maps it to its target counterpart.
                FullTextCatalog target = m_WorkFields.PlannedChanges.Fulltext.CatalogTargets[source];                

                // The condition is the union of the three checks below, so the print and message
                // appear only when at least one batch follows. && binds tighter than ||, so the
                // default part reads as source.IsDefault && they differ.
                if (source.IsAccentSensitive != target.IsAccentSensitive 
                    || ( source.IsDefault && source.IsDefault != target.IsDefault || !Utils.IdenticalStrings(target.Owner, source.Owner, options)))
                {
                    sqlBuilder.AddPrintStatement(options, string.Format("Altering full text catalog {0}", source.FullyQualifiedName));
                    m_WorkFields.WorkResult.Messages.Add(new Message("FullTextCatalogsAlter", null, source, WarningSeverity.Low, @"Alter full text catalog {0}", source.FullyQualifiedName));                    
                }

                if (source.IsAccentSensitive != target.IsAccentSensitive)
                {
                    sqlBuilder.AddBatch(new AlterFullTextCatalogSetIsAccentSensitiveStatement(source, options));
                    sqlBuilder.AddErrorHandling(options);
                }

                // This only makes a catalog the default. If the source is not the default but the
                // target is, nothing is emitted.
                if (source.IsDefault && source.IsDefault != target.IsDefault)
                {
                    sqlBuilder.AddBatch(new AlterFullTextCatalogSetIsDefaultStatement(source, options));
                    sqlBuilder.AddErrorHandling(options);
                }
                // Owners are compared with Utils.IdenticalStrings under the current options, and
                // the batch transfers ownership to the source's owner.
                if ((!Utils.IdenticalStrings(target.Owner, source.Owner, options)))
                {
                    sqlBuilder.AddBatch(new SqlScriptStatements.AlterAuthorizationStatement(source));
                    sqlBuilder.AddErrorHandling(options);
                }
            }

            // Progress advances once for the whole alter pass, whatever the number of catalogs
            // altered.
            m_ProgressTracker.Increment();
            m_Canceler.ThrowIfCancelled();
        }
    }
}
