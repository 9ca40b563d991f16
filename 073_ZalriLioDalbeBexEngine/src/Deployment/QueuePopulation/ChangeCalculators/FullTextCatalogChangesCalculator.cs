using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators.SubObjects;

namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation.ChangeCalculators
{
    /// <summary>
    /// Class handling the work calculation for the database's fulltext catalogs
    /// </summary>
    internal class FullTextCatalogChangesCalculator : IChangesCalculator
    {
        /// <summary>
        /// Work calculation for full-text catalogs. A drop or rebuild also takes down the full-text
        /// indexes, and the indexed columns, that use the catalog.
        /// </summary>
        private readonly FulltextChanges m_FulltextChanges;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly FulltextChangesCalculator m_FulltextChangesCalculator;
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Options m_Options;
        private readonly bool m_GeneratingScriptActions;

        public FullTextCatalogChangesCalculator(FulltextChanges fulltextChanges, PermissionChangesCalculator permissionChangesCalculator, FulltextChangesCalculator fulltextChangesCalculator, DependenciesCollector dependenciesCollector, Options options, bool generatingScriptActions)
        {
            m_FulltextChanges = fulltextChanges;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_FulltextChangesCalculator = fulltextChangesCalculator;
            m_DependenciesCollector = dependenciesCollector;
            m_Options = options;
            m_GeneratingScriptActions = generatingScriptActions;
        }

        public void CalculateWork(IDatabaseObject sourceObject, IDatabaseObject targetObject, bool ignored = false)
        {
            var sourceCatalog = sourceObject as FullTextCatalog;
            var targetCatalog = targetObject as FullTextCatalog;

            // Deal with missing source object
            if (sourceCatalog == null)
            {
                QueueObjectForDrop(targetCatalog);
                return;
            }

            // Deal with missing target object
            if (targetCatalog == null)
            {
                QueueObjectForCreate(sourceCatalog);
                return;
            }

            // Record which target catalog we resolved to.
            m_FulltextChanges.CatalogTargets[sourceCatalog] = targetCatalog;

            // Check if the file group of the target catalog differs from the source catalog
            var catalogNeedsRebuild = !m_Options.AreAllEnabled(Options.IgnoreFileGroups) && sourceCatalog.FileGroup != targetCatalog.FileGroup;
            if (catalogNeedsRebuild)
            {
                // If it's allowed then just alter the catalog
                if (m_GeneratingScriptActions)
                {
                    QueueObjectForAlter(sourceCatalog, targetCatalog);
                }
                else
                {
                    // Otherwise take the long road
                    QueueObjectForRebuild(sourceCatalog, targetCatalog);
                }
                return;
            }

            // Permissions are excluded from the comparison because they are processed separately
            // in both branches.
            var catalogHasDifferences = !sourceCatalog.Equals(targetCatalog, m_Options.Plus(Options.IgnorePermissions));
            if (catalogHasDifferences)
            {
                QueueObjectForAlter(sourceCatalog, targetCatalog);
            }
            else
            {
                m_PermissionChangesCalculator.ProcessPermissions(sourceCatalog, targetCatalog, m_Options);
            }
        }

        private void QueueObjectForDrop(FullTextCatalog targetCatalog)
        {
            // Uses Add rather than AddIfNotExists, so a duplicate call would list the catalog
            // twice.
            m_FulltextChanges.CatalogsToDrop.Add(targetCatalog);
            CalculateWorkFulltextDropDependencies(targetCatalog);
        }

        private void QueueObjectForCreate(FullTextCatalog sourceCatalog)
        {
            m_FulltextChanges.CatalogsToCreate.Add(sourceCatalog);
            m_PermissionChangesCalculator.AlterPermissionsAfterCreate(sourceCatalog);
        }

        private void QueueObjectForAlter(FullTextCatalog sourceCatalog, FullTextCatalog targetCatalog)
        {
            m_FulltextChanges.CatalogsToAlter.Add(sourceCatalog);
            m_PermissionChangesCalculator.ProcessPermissions(sourceCatalog, targetCatalog, m_Options);
        }

        private void QueueObjectForRebuild(FullTextCatalog sourceCatalog, FullTextCatalog targetCatalog)
        {
            QueueObjectForDrop(targetCatalog);

            m_FulltextChanges.CatalogsToCreate.Add(sourceCatalog);

            // When a catalog is dropped the indexes in its dependencies are also dropped.
            // The indexes therefore need to be recreated if the same catalog is being re-added.
            foreach (var table in sourceCatalog.ViewsAndTables)
            {
                m_FulltextChangesCalculator.QueueForNewTableOrView(table);
            }

            m_PermissionChangesCalculator.ProcessPermissions(sourceCatalog, targetCatalog, m_Options);
        }

        private void CalculateWorkFulltextDropDependencies(FullTextCatalog targetCatalog)
        {
            if (!m_Options.AreAnyEnabled(Options.IncludeDependencies))
                return;

            // Scans every table and view in the target database and matches them by catalog name,
            // since the catalog holds no list of its own dependents.
            foreach (Table table in targetCatalog.Database.Tables)
            {
                if (!table.HasFullTextIndex) continue;
                if (table.CatalogUsedForFullTextIndex.FullyQualifiedName != targetCatalog.FullyQualifiedName) continue;

                m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(table);
                m_DependenciesCollector.AddDependencyForUi(table, targetCatalog);

                // Note: we should drop columns in a full-text index because that will drop the index too.
                // But if the user is ignoring dependencies, it's an inconsistent state to have the column
                // not drop the index but have the index not drop the column.

                foreach (var field in table.Fields)
                {
                    // Only columns inside the full-text index are dropped; the other columns of
                    // the table stay.
                    if (!field.IsIncludedInFullTextIndex) continue;
                    m_FulltextChanges.FullTextColumnsToDrop.AddIfNotExists(field);
                }
            }

            foreach (View view in targetCatalog.Database.Views)
            {
                if (!view.HasFullTextIndex) continue;
                if (view.CatalogUsedForFullTextIndex.FullyQualifiedName != targetCatalog.FullyQualifiedName) continue;

                m_FulltextChanges.FullTextViewsAndTablesToDrop.AddIfNotExists(view);
                m_DependenciesCollector.AddDependencyForUi(view, targetCatalog);

                // Note: we should drop columns in a full-text index because that will drop the index too.
                // But if the user is ignoring dependencies, it's an inconsistent state to have the column
                // not drop the index but have the index not drop the column.
                foreach (var field in view.Fields)
                {
                    if (!field.IsIncludedInFullTextIndex) continue;
                    m_FulltextChanges.FullTextColumnsToDrop.AddIfNotExists(field);
                }
            }
        }
    }
}
