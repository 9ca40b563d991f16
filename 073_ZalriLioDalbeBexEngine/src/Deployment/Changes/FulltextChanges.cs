/*
 * Collects full-text work for three kinds of objects: flat field lists of columns to drop and
 * create; views and tables to create, drop, alter and add; and catalogs to create, drop and alter,
 * with a catalog-to-catalog dictionary. Every ViewsAndTables and FullTextCatalogs collection gets
 * the caseSensitive flag, but the two FlatFieldList instances and the dictionary do not. A
 * computed property merges the create and add sets on demand.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class FulltextChanges
    {
        public FlatFieldList FullTextColumnsToDrop { get; private set; }
        public FlatFieldList FullTextColumnsToCreate { get; private set; }

        public ViewsAndTables FullTextViewsAndTablesToCreate { get; private set; }
        public ViewsAndTables FullTextViewsAndTablesToDrop { get; private set; }
        public ViewsAndTables FullTextViewsAndTablesToAlter { get; private set; }
        public ViewsAndTables FullTextViewsAndTablesToAdd { get; private set; }

        /// <summary>
        /// Union runs lazily each time the result is enumerated. It yields the create entries
        /// first, then the add entries, and skips repeats, so an object that is in both sets
        /// appears only once.
        /// </summary>
        public IEnumerable<ViewTableSuperClass> FullTextViewsAndTablesToCreateOrAdd
        {
            get { return this.FullTextViewsAndTablesToCreate.Union(this.FullTextViewsAndTablesToAdd); }
        }

        public FullTextCatalogs CatalogsToCreate { get; private set; }
        public FullTextCatalogs CatalogsToDrop { get; private set; }
        public FullTextCatalogs CatalogsToAlter { get; private set; }

        public Dictionary<FullTextCatalog, FullTextCatalog> CatalogTargets { get; private set; }



        public FulltextChanges(bool caseSensitive)
        {
            FullTextColumnsToDrop = new FlatFieldList();
            FullTextColumnsToCreate = new FlatFieldList();

            FullTextViewsAndTablesToCreate = new ViewsAndTables(caseSensitive);
            FullTextViewsAndTablesToDrop = new ViewsAndTables(caseSensitive);
            FullTextViewsAndTablesToAlter = new ViewsAndTables(caseSensitive);
            FullTextViewsAndTablesToAdd = new ViewsAndTables(caseSensitive);

            CatalogsToCreate = new FullTextCatalogs(caseSensitive);
            CatalogsToDrop = new FullTextCatalogs(caseSensitive);
            CatalogsToAlter = new FullTextCatalogs(caseSensitive);
            CatalogTargets = new Dictionary<FullTextCatalog, FullTextCatalog>();
        }
    }
}
