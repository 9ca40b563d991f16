/*
 * Writes the full text stoplist part of a sync script. It creates new stoplists with their
 * stopwords, drops removed ones behind an existence test the options may add, and alters stopwords
 * and ownership of stoplists on both sides. All lists come from the shared planned changes on
 * WorkFields. Each processed stoplist records a low-severity message, advances progress and clears
 * CanRollBackOnFailure. The create method checks cancellation before starting, while the drop and
 * alter methods check after each stoplist.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.SQL;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements.FullText;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class FullTextStoplistSqlGenerator
    {
        private readonly WorkFields m_WorkFields;
        private readonly Canceler m_Canceler;
        private readonly ProgressTracker m_ProgressTracker;

        public FullTextStoplistSqlGenerator(WorkFields workFields, Canceler canceler, ProgressTracker progressTracker)
        {
            m_WorkFields = workFields;
            m_Canceler = canceler;
            m_ProgressTracker = progressTracker;
        }
        
        public void BuildFullTextStoplistCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            m_Canceler.ThrowIfCancelled();

            // Returns with no header when the ignore option matches or when nothing is queued to
            // create.
            if (options.AreAnyEnabled(Options.IgnoreFullTextIndexing) || m_WorkFields.PlannedChanges.Stoplists.StoplistsToCreate.Count == 0)
                return;

            sqlBuilder.AddPrintStatement(options, "Creating full text stoplists");

            foreach (FullTextStoplist stoplist in m_WorkFields.PlannedChanges.Stoplists.StoplistsToCreate)
            {
                m_WorkFields.WorkResult.Messages.Add(new Message("FullTextStoplistsCreate",null, stoplist, WarningSeverity.Low, @"Create full text stoplist {0}", stoplist.FullyQualifiedName));

                // The stoplist writes its own create batch, then its alter SQL. The alter SQL
                // receives the system stoplist matching its database's server version.
                stoplist.GetSql(sqlBuilder, options);
                stoplist.GetAlterSQL(sqlBuilder, options, Registration.SystemStoplistProvider.GetSystemStoplist(stoplist.Database.ServerVersionNumber));
                
                // One error-handling block follows both the create and alter SQL of each stoplist.
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }
        }

        public void BuildFullTextStoplistDrops(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;
                        
            foreach (FullTextStoplist stoplist in m_WorkFields.PlannedChanges.Stoplists.StoplistsToDrop)
            {
                sqlBuilder.AddPrintStatement(options, string.Format("Dropping full text stoplist {0}", stoplist.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("FullTextStoplistsDrop", null, stoplist, WarningSeverity.Low, @"Drop full text stoplist {0}", stoplist.FullyQualifiedName));
                // The qualified name is enclosed in square brackets, ExistenceChecker may wrap the
                // drop in a test, and the result is queued as a data definition batch.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(stoplist, string.Format("DROP FULLTEXT STOPLIST {0};", Utils.EncloseInSquareBrackets(stoplist.FullyQualifiedName)), options), BatchType.DataDefinition, stoplist.ObjectType));
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;

                m_Canceler.ThrowIfCancelled();
            }
        }

        public void BuildFullTextStoplistAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (options.AreAllEnabled(Options.IgnoreFullTextIndexing))
                return;

            foreach (FullTextStoplist source in m_WorkFields.PlannedChanges.Stoplists.StoplistsToAlter)
            {
                // The lookup assumes every stoplist to alter has a target entry in
                // StoplistTargets.
                FullTextStoplist target = m_WorkFields.PlannedChanges.Stoplists.StoplistTargets[source];
                sqlBuilder.AddPrintStatement(options, string.Format("Altering full text stoplist {0}", source.FullyQualifiedName));
                m_WorkFields.WorkResult.Messages.Add(new Message("FullTextStoplistsAlter",  null, source, WarningSeverity.Low, @"Alter full text stoplist {0}", source.FullyQualifiedName));

                // Stopword differences are computed against the target's set and written in two
                // passes: additions with the flag true, then removals with false.
                source.AddAlterStoplistStopwords(sqlBuilder, source.Stopwords.GetAdditions(target.Stopwords), options, true);
                source.AddAlterStoplistStopwords(sqlBuilder, source.Stopwords.GetRemovals(target.Stopwords), options, false);

                if ((!Utils.IdenticalStrings(target.Owner, source.Owner, options)))
                {
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(source));
                    sqlBuilder.AddErrorHandling(options);
                }

                // The flag is cleared for each altered stoplist, even when no stopword or owner
                // change produced a batch.
                m_WorkFields.CanRollBackOnFailure = false;
                m_ProgressTracker.Increment();
                m_Canceler.ThrowIfCancelled();
            }
        }
    }
}
