/*
 * Decides what to do with one pair of full-text catalogs matched between source and target: drop
 * the target, create the source, alter it, or drop and recreate it. The result goes into the
 * shared FulltextChanges lists. Permission work is handed to PermissionChangesCalculator. On a
 * rebuild, each table or view in the source catalog goes to ViewTableFulltextChangesCalculator.
 * When dependencies are included, dropping a catalog also collects every target table and view
 * whose full-text index uses it, plus their indexed columns. Each of these is registered with
 * DependenciesCollector against the catalog's difference.
 */
using System;
using ZalriLio.BackupReaderInterfaces;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine {
    internal class FullTextCatalogChangesCalculator {
        private readonly DependenciesCollector m_DependenciesCollector;
        private readonly Differences m_Differences;
        private readonly PermissionChangesCalculator m_PermissionChangesCalculator;
        private readonly ViewTableFulltextChangesCalculator m_ViewTableFulltextChangesCalculator;
        /// <summary>
        /// Result lists shared with the caller; this class only adds entries to them and never
        /// removes any.
        /// </summary>
        private readonly FulltextChanges m_FulltextChanges;

        public FullTextCatalogChangesCalculator(PermissionChangesCalculator permissionChangesCalculator, ViewTableFulltextChangesCalculator viewTableFulltextChangesCalculator,
            Differences differences, DependenciesCollector dependenciesCollector, FulltextChanges fulltextChanges) {
            m_FulltextChanges = fulltextChanges;
            m_DependenciesCollector = dependenciesCollector;
            m_Differences = differences;
            m_PermissionChangesCalculator = permissionChangesCalculator;
            m_ViewTableFulltextChangesCalculator = viewTableFulltextChangesCalculator;
        }

        /// <summary>
        /// catalog is the source side and targetCatalog the target side. A null source means the
        /// target catalog is dropped, and a null target means the source catalog is created.
        /// </summary>
        public void CalculateWork(FullTextCatalog catalog, FullTextCatalog targetCatalog, Database targetDatabase, Options options) {
            if (catalog == null) {
                //Target has value
                m_FulltextChanges.CatalogsToDrop.Add(targetCatalog);
                CalculateWorkFulltextDropDependencies(targetCatalog, targetDatabase, options);
            } else if (targetCatalog == null) {
                //Source has value
                m_FulltextChanges.CatalogsToCreate.Add(catalog);
                m_PermissionChangesCalculator.AlterPermissionsAfterCreate(catalog, options);
            } else {
                // Both have value
                m_FulltextChanges.CatalogTargets[catalog] = targetCatalog;
                // A file group difference matters only while IgnoreFileGroups is not fully
                // enabled. Otherwise the pair falls through to the plain equality check below.
                if (!options.AreAllEnabled(Options.IgnoreFileGroups) && catalog.FileGroup != targetCatalog.FileGroup) {
                    // A script folder target records the file group change as an alter. The early
                    // return also skips the permission comparison at the end of the method.
                    if (targetDatabase.DatabaseSource == DatabaseSource.ScriptFolder) {
                        m_FulltextChanges.CatalogsToAlter.Add(catalog);
                        return;
                    } else {
                        // On a live target a file group change means drop and recreate. Drop
                        // dependencies are collected first, then every table or view of the source
                        // catalog has its full-text index work calculated as a create.
                        m_FulltextChanges.CatalogsToDrop.Add(targetCatalog);
                        CalculateWorkFulltextDropDependencies(targetCatalog, targetDatabase, options);
                        m_FulltextChanges.CatalogsToCreate.Add(catalog);
                        foreach (ViewTableSuperClass item in catalog.ViewsAndTables) {
                            m_ViewTableFulltextChangesCalculator.CalculateWorkFullTextVtscCreate(item, options);
                        }
                    }
                } else {
                    // Permissions are left out of this equality because AlterPermissions below
                    // compares them on its own.
                    if (!catalog.Equals(targetCatalog, options.Plus(Options.IgnorePermissions))) {
                        m_FulltextChanges.CatalogsToAlter.Add(catalog);
                    }
                }
                m_PermissionChangesCalculator.AlterPermissions(catalog, targetCatalog, options);
            }
        }

        /// <summary>
        /// Returns at once unless IncludeDependencies is enabled. Tables and views are matched by
        /// the fully qualified name of the catalog their full-text index uses. For example, a table
        /// indexed in catalog [ftCat] is collected when [ftCat] is dropped, and one indexed in
        /// [other] is not.
        /// </summary>
        private void CalculateWorkFulltextDropDependencies(FullTextCatalog targetCatalog, Database targetDatabase, Options options) {
            if (!options.AreAnyEnabled(Options.IncludeDependencies)) {
                return;
            }

            Difference targetDiff = m_Differences.GetDifferenceFromObject(targetCatalog);
            FlatFieldList fullTextColumnsToDrop = m_FulltextChanges.FullTextColumnsToDrop;

            ViewsAndTables fullTextViewsAndTablesToDrop = m_FulltextChanges.FullTextViewsAndTablesToDrop;
            foreach (Table table in targetDatabase.Tables) {
                if (table.HasFullTextIndex) {
                    string catalogName = table.CatalogUsedForFullTextIndex.FullyQualifiedName;
                    if (catalogName == targetCatalog.FullyQualifiedName) {
                        // AddIfNotExists keeps each table listed once even if this method runs
                        // again for the same catalog.
                        fullTextViewsAndTablesToDrop.AddIfNotExists(table);
                        // The table's difference is registered against the dropped catalog's
                        // difference, tying the index drop to the catalog drop.
                        m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(table), targetDiff, false);

                        // Only the columns that are part of the full-text index are listed for
                        // dropping; the table's other columns are not touched.
                        foreach (IField field in table.Fields) {
                            if (field.IsIncludedInFullTextIndex) {
                                fullTextColumnsToDrop.AddIfNotExists(field);
                            }
                        }
                    }
                }
            }
            // Views go through the same matching as tables and feed the same two drop lists.
            foreach (View view in targetDatabase.Views) {
                if (view.HasFullTextIndex) {
                    string catalogName = view.CatalogUsedForFullTextIndex.FullyQualifiedName;
                    if (catalogName == targetCatalog.FullyQualifiedName) {
                        fullTextViewsAndTablesToDrop.AddIfNotExists(view);
                        m_DependenciesCollector.AddDependency(m_Differences.GetDifferenceFromObject(view), targetDiff, false);

                        foreach (IField field in view.Fields) {
                            if (field.IsIncludedInFullTextIndex) {
                                fullTextColumnsToDrop.AddIfNotExists(field);
                            }
                        }
                    }
                }
            }
        }
    }
}
