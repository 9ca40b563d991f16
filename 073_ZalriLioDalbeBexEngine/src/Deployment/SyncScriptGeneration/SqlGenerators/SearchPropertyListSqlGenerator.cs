/*
 * Adds to a deployment script the SQL that creates, drops and alters full-text search property
 * lists, taking the pending lists from a SearchPropertyListsChanges object. Each Build method
 * returns at once when its list is empty. Otherwise it prints a header, then for each list records
 * a message, adds statements with error handling, and advances the progress tracker. Cancellation
 * is checked only once, after the loop. Each create or drop, and each alter that changes
 * properties, marks the shared WorkFields as unable to roll back on failure, but an owner-only
 * alter does not.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.Shared.ComparisonInterfaces.TSql;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlGenerators
{
    internal class SearchPropertyListSqlGenerator
    {
        private readonly SearchPropertyListsChanges m_SearchPropertyListsChanges;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;
        private readonly WorkFields m_WorkFields;

        public SearchPropertyListSqlGenerator(
            WorkFields workFields,
            SearchPropertyListsChanges searchPropertyListsChanges,
            Messages messages,
            ProgressTracker progressTracker,
            Canceler canceler)
        {
            m_WorkFields = workFields;
            m_SearchPropertyListsChanges = searchPropertyListsChanges;
            m_Messages = messages;
            m_ProgressTracker = progressTracker;
            m_Canceler = canceler;
        }

        public void BuildSearchPropertyListsCreate(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_SearchPropertyListsChanges.SearchPropertyListsToCreate.Count == 0)
            {
                return;
            }

            sqlBuilder.AddPrintStatement(options, "Creating search property lists");

            foreach (var newSearchPropertyList in m_SearchPropertyListsChanges.SearchPropertyListsToCreate)
            {
                m_Messages.Add(new Message("SearchPropertyListCreate", null, newSearchPropertyList, default(WarningSeverity), "Create search property list {0}", newSearchPropertyList.FullyQualifiedName));

                // The list is created empty, then its properties are added as separate alter
                // statements, then ownership is set with ALTER AUTHORIZATION.
                newSearchPropertyList.GetCreateEmptySQL(sqlBuilder, options);

                newSearchPropertyList.GetAlterAddPropertiesSQL(sqlBuilder, newSearchPropertyList.PropertyList);

                sqlBuilder.AddBatch(new AlterAuthorizationStatement(newSearchPropertyList));
                sqlBuilder.AddErrorHandling(options);

                sqlBuilder.AddErrorHandling(options);

                m_ProgressTracker.Increment();
                // Once any list is created, the deployment is marked as unable to roll back on
                // failure.
                m_WorkFields.CanRollBackOnFailure = false;
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildSearchPropertyListsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_SearchPropertyListsChanges.SearchPropertyListsToDrop.Count == 0)
            {
                return;
            }

            sqlBuilder.AddPrintStatement(options,"Dropping search property lists");

            foreach (var sourceSearchPropertyList in m_SearchPropertyListsChanges.SearchPropertyListsToDrop)
            {
                m_Messages.Add(new Message("SearchPropertyListDrop", null, sourceSearchPropertyList, default(WarningSeverity),
                                           "Drop search property list {0}", sourceSearchPropertyList.FullyQualifiedName));

                // The drop uses the list's bracketed Name alone. ExistenceChecker may wrap the
                // statement in an existence test, depending on the options.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(
                    sourceSearchPropertyList, "DROP SEARCH PROPERTY LIST " + Utils.EncloseInSquareBrackets(sourceSearchPropertyList.Name) + ";", options), BatchType.DataDefinition,
                    ((ITSqlObject)sourceSearchPropertyList).ObjectType));
                sqlBuilder.AddErrorHandling(options);

                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }

            m_Canceler.ThrowIfCancelled();
        }

        public void BuildSearchPropertyListsAlter(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_SearchPropertyListsChanges.SearchPropertyListsToAlter.Count == 0)
            {
                return;
            }

            sqlBuilder.AddPrintStatement(options,"Altering search property lists");

            foreach (var sourceSearchPropertyList in m_SearchPropertyListsChanges.SearchPropertyListsToAlter)
            {
                m_Messages.Add(new Message("SearchPropertyListAlter", null, sourceSearchPropertyList, default(WarningSeverity),
                                           "Alter search property list {0}", sourceSearchPropertyList.FullyQualifiedName));

                // Target version of the same list, looked up with the source list as key.
                var destSearchPropertyList = m_SearchPropertyListsChanges.SearchPropertyListTargets[sourceSearchPropertyList];

                // Owners are ignored in this comparison because an owner difference is handled
                // separately below; only a difference in the rest of the definition leads to
                // property changes.
                if (!sourceSearchPropertyList.Equals(destSearchPropertyList, options.Plus(Options.IgnoreOwners)))
                {
                    System.Collections.Generic.List<SearchProperty> added, dropped;
                    sourceSearchPropertyList.ComparePropertyLists(destSearchPropertyList, out added, out dropped);

                    // Dropped properties are removed before new ones are added.
                    sourceSearchPropertyList.GetAlterRemovePropertiesSQL(sqlBuilder, dropped);
                    sourceSearchPropertyList.GetAlterAddPropertiesSQL(sqlBuilder, added);

                    m_WorkFields.CanRollBackOnFailure = false;
                }

                // Owner names are compared under the options' string rules. A differing owner
                // alone adds ALTER AUTHORIZATION without clearing CanRollBackOnFailure.
                if (!Utils.IdenticalStrings(sourceSearchPropertyList.Owner, destSearchPropertyList.Owner, options))
                {
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(sourceSearchPropertyList));
                    sqlBuilder.AddErrorHandling(options);
                }

                sqlBuilder.AddErrorHandling(options);

                // Progress advances once per list, whether or not any statement was emitted for
                // it.
                m_ProgressTracker.Increment();
            }

            m_Canceler.ThrowIfCancelled();
        }
    }
}
