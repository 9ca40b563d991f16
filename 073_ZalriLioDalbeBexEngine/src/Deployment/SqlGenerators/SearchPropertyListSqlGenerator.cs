/*
 * Adds deployment batches that create, drop and alter full-text search property lists, taken from
 * the collections of one SearchPropertyListsChanges object. Each method returns at once if its
 * collection is empty. Otherwise it prints a header, then for each list logs a noncritical
 * message, appends SQL with error handling and advances the progress tracker. Cancellation is
 * checked once, after the loop. Creates, drops and property-changing alters set
 * CanRollBackOnFailure to false on the shared WorkFields; this class never sets it back to true.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.FullTextSearch.SearchPropertyLists;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;

namespace ZalriLio.DalbeBex.Engine.Deployment.SqlGenerators
{
    internal class SearchPropertyListSqlGenerator
    {
        private readonly SearchPropertyListsChanges m_SearchPropertyListsChanges;
        private readonly Messages m_Messages;
        private readonly ProgressTracker m_ProgressTracker;
        private readonly Canceler m_Canceler;
        private readonly WorkFields m_WorkFields;

        public SearchPropertyListSqlGenerator(WorkFields workFields, SearchPropertyListsChanges searchPropertyListsChanges, Messages messages, ProgressTracker progressTracker, Canceler canceler)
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
            foreach (var searchPropertyList in m_SearchPropertyListsChanges.SearchPropertyListsToCreate)
            {
                m_Messages.Add(new Message("SearchPropertyListCreate", searchPropertyList, WarningSeverity.Noncritical, "Create search property list {0}", searchPropertyList.FullyQualifiedName));
                // The list is created empty, its properties are added in a separate step, and
                // ownership is set afterwards with ALTER AUTHORIZATION.
                searchPropertyList.GetCreateEmptySQL(sqlBuilder, options);
                searchPropertyList.GetAlterAddPropertiesSQL(sqlBuilder, searchPropertyList.PropertyList);
                sqlBuilder.AddBatch(new AlterAuthorizationStatement(searchPropertyList));
                sqlBuilder.AddErrorHandling(options);
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
                m_WorkFields.CanRollBackOnFailure = false;
            }
            // Checked only after every list has been scripted, so a cancel request during the loop
            // takes effect at the end of the loop.
            m_Canceler.ThrowIfCancelled();
        }

        public void BuildSearchPropertyListsDrop(ISqlSectionBuilder sqlBuilder, Options options)
        {
            if (m_SearchPropertyListsChanges.SearchPropertyListsToDrop.Count == 0)
            {
                return;
            }
            sqlBuilder.AddPrintStatement(options, "Dropping search property lists");
            foreach (var searchPropertyList in m_SearchPropertyListsChanges.SearchPropertyListsToDrop)
            {
                m_Messages.Add(new Message("SearchPropertyListDrop", searchPropertyList, WarningSeverity.Noncritical, "Drop search property list {0}", searchPropertyList.FullyQualifiedName));
                // The DROP text uses Name without brackets. AddDropTestIfNeeded may wrap it in an
                // existence test, depending on options.
                sqlBuilder.AddBatch(new ArbitrarySqlStatement(ExistenceChecker.AddDropTestIfNeeded(searchPropertyList, "DROP SEARCH PROPERTY LIST " + searchPropertyList.Name + ";", options), BatchType.DataDefinition, searchPropertyList.ObjectType));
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
            sqlBuilder.AddPrintStatement(options, "Altering search property lists");
            foreach (var searchPropertyList in m_SearchPropertyListsChanges.SearchPropertyListsToAlter)
            {
                m_Messages.Add(new Message("SearchPropertyListAlter", searchPropertyList, WarningSeverity.Noncritical, "Alter search property list {0}", searchPropertyList.FullyQualifiedName));
                // Finds the matching target list; every list in SearchPropertyListsToAlter needs
                // an entry here.
                var searchPropertyListTarget = m_SearchPropertyListsChanges.SearchPropertyListTargets[searchPropertyList];
                // Owners are ignored in this comparison, so a change of owner alone leads to no
                // property diff; the owner is handled below.
                if (!searchPropertyList.Equals(searchPropertyListTarget, options.Plus(Options.IgnoreOwners)))
                {
                    List<SearchProperty>
                        addProperties,
                        removeProperties;
                    // Removals are scripted before additions, using the two lists that
                    // ComparePropertyLists fills in.
                    searchPropertyList.ComparePropertyLists(searchPropertyListTarget, out addProperties, out removeProperties);
                    searchPropertyList.GetAlterRemovePropertiesSQL(sqlBuilder, removeProperties);
                    searchPropertyList.GetAlterAddPropertiesSQL(sqlBuilder, addProperties);
                    // Cleared only when properties change. A change of owner alone leaves the flag
                    // as it was.
                    m_WorkFields.CanRollBackOnFailure = false;
                }
                if (!Utils.IdenticalStrings(searchPropertyList.Owner, searchPropertyListTarget.Owner, options))
                {
                    sqlBuilder.AddBatch(new AlterAuthorizationStatement(searchPropertyList));
                    sqlBuilder.AddErrorHandling(options);
                }
                sqlBuilder.AddErrorHandling(options);
                m_ProgressTracker.Increment();
            }
            m_Canceler.ThrowIfCancelled();
        }
    }
}
