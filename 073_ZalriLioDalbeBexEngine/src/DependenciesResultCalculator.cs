/*
 * Works out which schema-comparison differences belong together in the deployment work set, and
 * records each link through one shared DependenciesCollector. Most methods make two passes over
 * the same Differences. The first pass takes every selected or dependency-selected difference and
 * files it in a local dictionary, keyed by the name of an object it references: a type, XML schema
 * collection, partition scheme, assembly, queue, owner or principal. The second pass walks the
 * differences of the referenced kind and gives the collector the set that matches each name.
 * CalculateWorkSetDependencyForDBSysObjects works from integer IDs in each database's dependency
 * graph instead, and the runOnTwo flag decides which side is read as dependant and which as
 * source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Shared.ComparisonInterfaces;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjectCollections;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ExtensionMethods;


namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Keeps no lookups between calls. Each public method builds its dictionaries again from the
    /// current Selected and SelectedAsDependency flags of the Differences it is given, so the
    /// collector is the only place where results build up.
    /// </summary>
    public class DependenciesResultCalculator
    {
        /// <summary>
        /// Receives every link this class finds. The static DependenciesCollector.AddDependency
        /// calls below only fill local dictionaries; links are recorded only through this instance.
        /// </summary>
        private readonly DependenciesCollector m_DependenciesCollector;

        /// <summary>
        /// Stores the collector exactly as given, with no null check. A null collector therefore
        /// shows up only when a method first tries to record a link.
        /// </summary>
        public DependenciesResultCalculator(DependenciesCollector dependenciesCollector)
        {
            m_DependenciesCollector = dependenciesCollector;
        }

        /// <summary>Calculate workset dependencies for the selected differences from the dependency
        ///          graphs of both databases.</summary>
        public void CalculateWorkSetDependencyForDBSysObjects(Differences differences, Options options)
        {
            // Index of differences by the ID of their side-1 object, used to resolve IDs that come
            // from database 1's graph. It holds any object kind. The ContainsID check keeps the
            // first difference seen for an ID, and ID 0 is never filed.
            DifferencesByID tables = new DifferencesByID();
            // Same index, built from side-2 object IDs. Example: a difference whose ObjectIn1 has
            // ID 17 and whose ObjectIn2 has ID 42 is filed as 17 here in tables and as 42 in
            // sprocs, so an ID from either graph maps back to that one difference.
            DifferencesByID sprocs = new DifferencesByID();
            foreach (Difference difference in differences)
            {
                // The IDs are per database, which is why each side gets its own index. An ID from
                // database 1's graph must never be looked up among side-2 IDs.
                int idFromObject1 = DatabaseObjectExtensions.GetIdFromObject(difference.ObjectIn1);
                int idFromObject2 = DatabaseObjectExtensions.GetIdFromObject(difference.ObjectIn2);
                if (idFromObject1 != 0 && !tables.ContainsID(idFromObject1))
                {
                    tables.Add(idFromObject1, difference);
                }
                if (idFromObject2 != 0 && !sprocs.ContainsID(idFromObject2))
                {
                    sprocs.Add(idFromObject2, difference);
                }
            }

            // Both graphs are reset once, before the walk below. The GetUnresetChildren calls for
            // every selected difference then start from the same reset state. A graph that is null
            // is not reset.
            Dependencies deps1 = differences.Database1.Dependencies;
            if (deps1 != null)
            {
                deps1.ResetNodes();
            }

            Dependencies deps2 = differences.Database2.Dependencies;
            if (deps2 != null)
            {
                deps2.ResetNodes();
            }

            // calculate dependencies for depencencies...
            foreach (Difference difference in differences)
            {
                // Only differences that are directly selected and not Identical start a walk.
                // Differences already pulled in as dependencies, and identical ones, can still be
                // found as targets through the two ID indexes, but they are not expanded from
                // here.
                if (difference.Selected && !difference.SelectedAsDependency && difference.Type != DifferenceType.Identical)
                {
                    int id1 = DatabaseObjectExtensions.GetIdFromObject(difference.ObjectIn1);
                    int id2 = DatabaseObjectExtensions.GetIdFromObject(difference.ObjectIn2);
                    ICollection<int> idsToAdd;
                    // Side 1: the children from database 1's graph are resolved against the side-1
                    // index and linked to this difference by AddDependencies, which does not
                    // filter on object kind or difference type.
                    if (id1 > 0)
                    {
                        idsToAdd = deps1.GetUnresetChildren(id1);
                        AddDependencies(idsToAdd, difference, tables);
                        // Tables and views also look at their parents in the graph. On side 1
                        // those parents are filtered by AddDependentViewsAndSynonyms, so only
                        // identical views and synonyms that are unchanged or changed are linked.
                        if (difference.DatabaseObjectType == ObjectType.Table ||
                            difference.DatabaseObjectType == ObjectType.View)
                        {
                            idsToAdd = deps1.GetParents(id1);
                            AddDependentViewsAndSynonyms(idsToAdd, difference, tables);
                            if (difference.DatabaseObjectType == ObjectType.Table &&
                                difference.Type == DifferenceType.Different &&
                                !Utils.IdenticalStrings(difference.ObjectIn1.Name, difference.ObjectIn2.Name, options))
                            {
                                // A renamed table also needs its shallow parents, since the rename
                                // fails while anything still depends on the table.
                                AddDependentsForTableRename(deps1.GetShallowParents(id1), difference, tables);
                            }
                        }
                    }

                    // Side 2 follows side 1 with database 2's graph and the side-2 index. The
                    // difference is the parent filter: AddDependentViewsAndStoredProcedures
                    // accepts views and stored procedures of any difference type, where side 1
                    // accepts only identical views and some synonyms.
                    if (id2 > 0)
                    {
                        idsToAdd = deps2.GetUnresetChildren(id2);
                        AddDependencies(idsToAdd, difference, sprocs);
                        if (difference.DatabaseObjectType == ObjectType.Table ||
                            difference.DatabaseObjectType == ObjectType.View)
                        {
                            idsToAdd = deps2.GetParents(id2);
                            AddDependentViewsAndStoredProcedures(idsToAdd, difference, sprocs);
                            if (difference.DatabaseObjectType == ObjectType.Table &&
                                difference.Type == DifferenceType.Different &&
                                !Utils.IdenticalStrings(difference.ObjectIn1.Name, difference.ObjectIn2.Name, options))
                            {
                                // A renamed table also needs its shallow parents, since the rename
                                // fails while anything still depends on the table.
                                AddDependentsForTableRename(deps2.GetShallowParents(id2), difference, sprocs);
                            }
                        }
                    }
                }
            }
        }

        /// <summary> Calculate all workset dependencies against the user-defined types
        /// for Tables and StoredProcedures. Also resolve the differences for User-Defined
        /// types from the user-defined-type-specific cases.
        /// 
        /// Returns whether any difference was changed from WorksetOut to WorksetIn. </summary>
        public bool CalculateWorkSetTypeDependencyForTablesAndFunctions(Differences differences, bool runOnTwo)
        {
            // Raised only when a user-defined type difference is linked in the second pass. Links
            // made for schema collections, full-text catalogs, stoplists or search property lists
            // leave it false.
            bool someChange = false;

            // Each lookup maps the name of a referenced object to the set of work-set differences
            // that reference it. Keys are FullyQualifiedName values, except stoplists, which use
            // Name. The second pass matches them against difference.Name, so both must be written
            // in the same form.
            Dictionary<string, HashSet<Difference>> typeLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> schemaLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> catalogLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> searchPropertyListLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> stoplistLookup = new Dictionary<string, HashSet<Difference>>();
            // One difference per assembly name. Dictionary.Add throws ArgumentException if two
            // selected or dependency-selected assembly differences share a Name.
            IDictionary<string, Difference> assemblyDifferenceLookup = new Dictionary<string, Difference>();
            // Create a set of the difference->type(s) where they are in the workset somehow
            foreach (Difference difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    IDatabaseObject dependant;
                    IDatabaseObject source;
                    // With runOnTwo, side 1 is the dependant and side 2 the source; without it the
                    // roles swap. UDTs are filed from both sides. Schema-collection and full-text
                    // references are read from the dependant side only.
                    if (runOnTwo)
                    {
                        dependant = difference.ObjectIn1;
                        source = difference.ObjectIn2;
                    }
                    else
                    {
                        dependant = difference.ObjectIn2;
                        source = difference.ObjectIn1;
                    }

                    UserDefinedTypes dependantTypes = null;
                    UserDefinedTypes sourceTypes = null;

                    switch (difference.DatabaseObjectType)
                    {
                        case ObjectType.Table:
                            {
                                // Tables give the most references. The dependant side gives its
                                // UDTs, the XML schema collections of its columns, its full-text
                                // catalog, its search property list and its stoplist. The source
                                // side gives only UDTs.
                                if (dependant != null)
                                {
                                    Table table = (Table)dependant;
                                    dependantTypes = table.DependentUDTs;
                                    foreach (IField field in table.Fields)
                                    {
                                        if (field.XmlSchemaCollection != null)
                                        {
                                            DependenciesCollector.AddDependency(schemaLookup, field.XmlSchemaCollection.FullyQualifiedName, difference);
                                        }
                                    }
                                    if (table.CatalogUsedForFullTextIndex != null)
                                    {
                                        DependenciesCollector.AddDependency(catalogLookup, table.CatalogUsedForFullTextIndex.FullyQualifiedName, difference);
                                    }
                                    if (table.FullTextSearchPropertyList != null)
                                    {
                                        DependenciesCollector.AddDependency(searchPropertyListLookup, table.FullTextSearchPropertyList.FullyQualifiedName, difference);
                                    }
                                    // Only a stoplist of type UserDefined is recorded. It is keyed
                                    // by Name rather than FullyQualifiedName, so it must match the
                                    // Name form of FullTextStoplist differences.
                                    if (table.FullTextStoplistType == FullTextStoplistType.UserDefined)
                                    {
                                        DependenciesCollector.AddDependency(stoplistLookup, table.FullTextStoplist.Name, difference);
                                    }
                                }

                                if (source != null)
                                {
                                    sourceTypes = ((Table)source).DependentUDTs;
                                }

                                break;
                            }
                        // Views give only full-text references and no UDTs, so both type variables
                        // stay null and the UDT loops after the switch add nothing for a view.
                        case ObjectType.View:
                            {
                                if (dependant != null)
                                {
                                    View view = (View)dependant;
                                    if (view.CatalogUsedForFullTextIndex != null)
                                    {
                                        DependenciesCollector.AddDependency(catalogLookup, view.CatalogUsedForFullTextIndex.FullyQualifiedName, difference);
                                    }
                                    if (view.FullTextSearchPropertyList != null)
                                    {
                                        DependenciesCollector.AddDependency(searchPropertyListLookup, view.FullTextSearchPropertyList.FullyQualifiedName, difference);
                                    }
                                    if (view.FullTextStoplistType == FullTextStoplistType.UserDefined)
                                    {
                                        DependenciesCollector.AddDependency(stoplistLookup, view.FullTextStoplist.Name, difference);
                                    }
                                }

                                break;
                            }
                        // Functions give UDTs from both sides, plus the XML schema collections of
                        // the dependant's return columns and parameters. Either list may be null
                        // and is then skipped.
                        case ObjectType.Function:
                            {
                                if (dependant != null)
                                {
                                    Function function = (Function)dependant;
                                    dependantTypes = function.DependentUDTs;
                                    if (function.ReturnFields != null)
                                    {
                                        foreach (IField returnField in function.ReturnFields)
                                        {
                                            if (returnField.XmlSchemaCollection != null)
                                            {
                                                DependenciesCollector.AddDependency(schemaLookup, returnField.XmlSchemaCollection.FullyQualifiedName, difference);
                                            }
                                        }
                                    }
                                    if (function.Parameters != null)
                                    {
                                        foreach (Parameter parameter in function.Parameters)
                                        {
                                            if (parameter.XmlSchemaCollection != null)
                                            {
                                                DependenciesCollector.AddDependency(schemaLookup, parameter.XmlSchemaCollection.FullyQualifiedName, difference);
                                            }
                                        }
                                    }
                                }

                                if (source != null)
                                {
                                    sourceTypes = ((Function)source).DependentUDTs;
                                }

                                break;
                            }
                        // Stored procedures give UDTs from both sides and the XML schema
                        // collections of the dependant's parameters. They have no return-column
                        // check.
                        case ObjectType.StoredProcedure:
                            {
                                if (dependant != null)
                                {
                                    StoredProcedure sproc = (StoredProcedure)dependant;
                                    dependantTypes = sproc.DependentUDTs;
                                    if (sproc.Parameters != null)
                                    {
                                        foreach (Parameter parameter in sproc.Parameters)
                                        {
                                            if (parameter.XmlSchemaCollection != null)
                                            {
                                                DependenciesCollector.AddDependency(schemaLookup, parameter.XmlSchemaCollection.FullyQualifiedName, difference);
                                            }
                                        }
                                    }
                                }

                                if (source != null)
                                {
                                    sourceTypes = ((StoredProcedure)source).DependentUDTs;
                                }

                                break;
                            }
                        // Assemblies are not scanned for references. They are filed only so that
                        // the identical CLR type case in the second pass can find them, whether or
                        // not the assembly itself differs.
                        case ObjectType.Assembly:
                            assemblyDifferenceLookup.Add(difference.Name, difference);
                            break;
                    }

                    // The types of both sides are filed under the same difference. A type used on
                    // both sides therefore maps to this difference once in each HashSet.
                    if (dependantTypes != null)
                    {
                        foreach (UserDefinedType udt in dependantTypes)
                        {
                            DependenciesCollector.AddDependency(typeLookup, udt.FullyQualifiedName, difference);
                        }
                    }

                    // The source side's types are filed too. A type that is no longer used on the
                    // dependant side still ties the difference to that type.
                    if (sourceTypes != null)
                    {
                        foreach (UserDefinedType udt in sourceTypes)
                        {
                            DependenciesCollector.AddDependency(typeLookup, udt.FullyQualifiedName, difference);
                        }
                    }
                }
            }

            // Loop over all differences looking for user-defined types
            foreach (Difference difference in differences)
            {
                HashSet<Difference> typeDependenciesForDifference;
                switch (difference.DatabaseObjectType)
                {
                    case ObjectType.UserDefinedType:
                        // A changed type is linked to the work-set differences that use it. A type
                        // already marked SelectedAsDependency is skipped, which leaves someChange
                        // false for it.
                        if (difference.Type != DifferenceType.Identical)
                        {
                            if (typeLookup.TryGetValue(difference.Name, out typeDependenciesForDifference))
                            {
                                // only rebuild a udt if one of the objects dependant on it is in the workset
                                if (!difference.SelectedAsDependency)
                                {
                                    someChange = true;
                                    m_DependenciesCollector.AddDependency(difference, typeDependenciesForDifference);
                                }
                            }
                        }
                        else
                        {
                            // Special case: an identical CLR UDT has to be rebuilt
                            // when its assembly has to be rebuilt
                            IDatabaseObject udtDatabaseObject = runOnTwo ? difference.ObjectIn1 : difference.ObjectIn2;
                            // The identical type is read from side 1 with runOnTwo and from side 2
                            // otherwise, which is the same side the first pass treats as
                            // dependant.
                            UserDefinedType udt = (UserDefinedType)udtDatabaseObject;
                            // Only CLR types that have an assembly go further. An identical T-SQL
                            // type is never linked here.
                            if (udt.CLRObject && udt.Assembly != null)
                            {
                                Difference typeDifferenceForAssembly;
                                // The assembly is looked up by its FullyQualifiedName in a
                                // dictionary keyed by assembly difference names. An assembly
                                // outside the work set gives no match, and the type is left
                                // unlinked.
                                if (assemblyDifferenceLookup.TryGetValue(udt.Assembly.FullyQualifiedName, out typeDifferenceForAssembly))
                                {
                                    // The rebuild flag is read for the side being deployed to:
                                    // MustRebuildTo2 with runOnTwo, MustRebuildTo1 without it.
                                    if ((runOnTwo && typeDifferenceForAssembly.MustRebuildTo2) ||
                                        (!runOnTwo && typeDifferenceForAssembly.MustRebuildTo1))
                                    {
                                        // only rebuild a udt if the accompanying assembly requires rebuilding
                                        if (!difference.SelectedAsDependency)
                                        {
                                            someChange = true;
                                            // Links the type to its assembly difference, with the
                                            // extra true argument. If any work-set objects use the
                                            // type, it is also linked to them, so an identical CLR
                                            // type is handled like a changed one from here on.
                                            m_DependenciesCollector.AddDependency(difference, typeDifferenceForAssembly, true);
                                            if (typeLookup.TryGetValue(difference.Name, out typeDependenciesForDifference))
                                            {
                                                m_DependenciesCollector.AddDependency(difference, typeDependenciesForDifference);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    // The remaining kinds link schema collections, full-text catalogs, stoplists
                    // and search property lists to the differences that reference them. They have
                    // no Identical check and no SelectedAsDependency guard, and they do not change
                    // someChange.
                    case ObjectType.XmlSchemaCollection:
                        if (schemaLookup.TryGetValue(difference.Name, out typeDependenciesForDifference))
                        {
                            m_DependenciesCollector.AddDependency(difference, typeDependenciesForDifference);
                        }
                        break;
                    case ObjectType.FullTextCatalog:
                        if (catalogLookup.TryGetValue(difference.Name, out typeDependenciesForDifference))
                        {
                            m_DependenciesCollector.AddDependency(difference, typeDependenciesForDifference);
                        }
                        break;
                    case ObjectType.FullTextStoplist:
                        if (stoplistLookup.TryGetValue(difference.Name, out typeDependenciesForDifference))
                        {
                            m_DependenciesCollector.AddDependency(difference, typeDependenciesForDifference);
                        }
                        break;
                    case ObjectType.FullTextSearchPropertyList:
                        if (searchPropertyListLookup.TryGetValue(difference.Name, out typeDependenciesForDifference))
                        {
                            m_DependenciesCollector.AddDependency(difference, typeDependenciesForDifference);
                        }
                        break;
                }
            }
            // True only if at least one UDT link was added in this call.
            return someChange;
        }

        /// <summary>
        /// Builds dependencies for user-defined types against Tables, Stored Procedures
        /// and Functions.
        /// </summary>
        public void CalculateWorkSetDependencyToUDTs(Differences differences, bool runOnTwo)
        {

            // Lookups from the fully qualified name of a table, function or stored procedure to
            // the selected UDT differences whose types it uses.
            Dictionary<string, HashSet<Difference>> tableLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> functionLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> storedProcedureLookup = new Dictionary<string, HashSet<Difference>>();

            foreach (Difference difference in differences)
            {
                // Only UDT differences in the work set are read. Every other difference is looked
                // at only in the second pass.
                if (difference.DatabaseObjectType == ObjectType.UserDefinedType && (difference.Selected || difference.SelectedAsDependency))
                {
                    IDatabaseObject dependant;
                    IDatabaseObject source;
                    if (runOnTwo)
                    {
                        dependant = difference.ObjectIn1;
                        source = difference.ObjectIn2;
                    }
                    else
                    {
                        dependant = difference.ObjectIn2;
                        source = difference.ObjectIn1;
                    }

                    UserDefinedType dependantType = null, sourceType = null;

                    // The casts rely on DatabaseObjectType matching the stored objects. A side
                    // that is null leaves its variable null.
                    if (dependant != null)
                        dependantType = (UserDefinedType)dependant;

                    if (source != null)
                        sourceType = (UserDefinedType)source;

                    if (dependantType != null)
                    {
                        foreach (Table table in dependantType.DependentTables)
                        {
                            // Dependents of the dependant-side type are filed only when the
                            // source-side type also exists. Example: with runOnTwo and a type
                            // present only in database 1, dependantType is set and sourceType is
                            // null, so nothing is filed for that type.
                            if (sourceType != null) //The source doesn't exist if this is a new Type
                                DependenciesCollector.AddDependency(tableLookup, table.FullyQualifiedName, difference);
                        }
                        foreach (Function function in dependantType.DependentFunctions)
                        {
                            if (sourceType != null)
                                DependenciesCollector.AddDependency(functionLookup, function.FullyQualifiedName, difference);

                        }
                        foreach (StoredProcedure sproc in dependantType.DependentProcedures)
                        {
                            if (sourceType != null)
                                DependenciesCollector.AddDependency(storedProcedureLookup, sproc.FullyQualifiedName, difference);
                        }
                    }

                    // Every dependent of the source-side type is filed, whatever the dependant
                    // side holds.
                    if (sourceType != null)
                    {
                        foreach (Table table in sourceType.DependentTables)
                        {
                            DependenciesCollector.AddDependency(tableLookup, table.FullyQualifiedName, difference);
                        }
                        foreach (Function function in sourceType.DependentFunctions)
                        {
                            DependenciesCollector.AddDependency(functionLookup, function.FullyQualifiedName, difference);
                        }
                        foreach (StoredProcedure sproc in sourceType.DependentProcedures)
                        {
                            DependenciesCollector.AddDependency(storedProcedureLookup, sproc.FullyQualifiedName, difference);
                        }
                    }
                }
            }

            // Table, Function and StoredProcedure differences are matched by Name against the
            // filed names, whether or not they are selected. The UDT differences themselves are
            // not linked here.
            foreach (Difference difference in differences)
            {
                HashSet<Difference> dependencies;
                switch (difference.DatabaseObjectType)
                {
                    case ObjectType.Table:
                        if (tableLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                        break;
                    case ObjectType.Function:
                        if (functionLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                        break;
                    case ObjectType.StoredProcedure:
                        if (storedProcedureLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                        break;
                }
            }
        }


        public void CalculateWorkSetDependencyForUDTs(Differences differences, bool runOnTwo, Options options)
        {
            // this method is concerned with building up dependencies _based on_ user-defined types, which are
            // generally clr user-defined types. Consider new clr types. We need to (well, to be safe we should) rebuild any
            // table which has a column depending on the type. So, we actively rebuild _from_ them. This method handles building the
            // backwards dependencies - if there's any type change, we need to rebuild (but not drop-and-create,
            // so no depndees need to be added)  _to_ it

            var lookup = new Dictionary<string, Difference>();

            // An assembly is filed only if it is in the work set and either must be rebuilt toward
            // the runOnTwo side or UseClrUdtToStringForClrMigration is on. With that option, every
            // work-set assembly is filed.
            foreach (Difference difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.Assembly && (difference.Selected || difference.SelectedAsDependency))
                {
                    if ((runOnTwo && difference.MustRebuildTo2) || (!runOnTwo && difference.MustRebuildTo1) ||
                        options.AreAnyEnabled(Options.UseClrUdtToStringForClrMigration))
                    {
                        // ok, we've got to rebuild this assembly - and that means that the type is droped then remade. So we need to rebuild
                        // anything depending on it too.
                        AddAssemblyLookup(difference, lookup, runOnTwo);
                    }
                }
            }

            // see what the rebuilds look like, and convert them to a forwards lookup for types - so each assembly has a set of types which depend
            // on it
            foreach (Difference difference in differences)
            {
                // Only Identical or Different UDT differences are considered. Other difference
                // types are skipped, even when their assembly is filed.
                if (difference.Type == DifferenceType.Identical || difference.Type == DifferenceType.Different)
                {
                    if (difference.DatabaseObjectType == ObjectType.UserDefinedType)
                    {
                        UserDefinedType typeIn1 = difference.ObjectIn1 as UserDefinedType;
                        UserDefinedType typeIn2 = difference.ObjectIn2 as UserDefinedType;
                        Difference lookupDifference;
                        // Side 1's assembly is tried first. Because || short-circuits, side 2 is
                        // tried only when side 1 has no type, no assembly or no filed entry, and
                        // lookupDifference then holds whichever match was found.
                        if ((typeIn1 != null && typeIn1.Assembly != null && lookup.TryGetValue(typeIn1.Assembly.FullyQualifiedName, out lookupDifference)) ||
                            (typeIn2 != null && typeIn2.Assembly != null && lookup.TryGetValue(typeIn2.Assembly.FullyQualifiedName, out lookupDifference)))
                        {
                            m_DependenciesCollector.AddDependency(difference, lookupDifference, true);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Files the difference under the fully qualified name of the assembly on each side. Both
        /// keys point to the same difference, so the runOnTwo swap changes only the order of the
        /// writes, not the result. The indexer overwrites, so the last difference filed wins for a
        /// repeated name. Sides that are null or not a ClrAssembly are skipped.
        /// </summary>
        private static void AddAssemblyLookup(Difference difference, Dictionary<string, Difference> lookup, bool runOnTwo)
        {
            IDatabaseObject dependant;
            IDatabaseObject source;
            if (runOnTwo)
            {
                dependant = difference.ObjectIn1;
                source = difference.ObjectIn2;
            }
            else
            {
                dependant = difference.ObjectIn2;
                source = difference.ObjectIn1;
            }

            ClrAssembly dependantAssembly = dependant as ClrAssembly;
            ClrAssembly sourceAssembly = source as ClrAssembly;

            if (dependantAssembly != null)
            {
                lookup[dependantAssembly.FullyQualifiedName] = difference;
            }
            if (sourceAssembly != null)
            {
                lookup[sourceAssembly.FullyQualifiedName] = difference;
            }
        }

        public void CalculateWorkSetDependencyForMessageTypes(Differences differences)
        {
            // Maps the fully qualified name of an XML schema collection to the work-set message
            // types on either side that reference it.
            Dictionary<string, HashSet<Difference>> xmlCollectionLookup = new Dictionary<string, HashSet<Difference>>();
            // first figure out which xml collections require building because of message types
            foreach (Difference difference in differences)
            {
                // The casts rely on any object of a MessageType difference being a MessageType. A
                // side that is null, or has no XmlCollection, adds nothing.
                if (difference.DatabaseObjectType == ObjectType.MessageType)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        XmlSchemaCollection collection1 = null;
                        XmlSchemaCollection collection2 = null;
                        if (difference.ObjectIn1 != null)
                            collection1 = ((MessageType)difference.ObjectIn1).XmlCollection;
                        if (difference.ObjectIn2 != null)
                            collection2 = ((MessageType)difference.ObjectIn2).XmlCollection;
                        if (collection1 != null)
                            DependenciesCollector.AddDependency(xmlCollectionLookup, collection1.FullyQualifiedName, difference);
                        if (collection2 != null)
                            DependenciesCollector.AddDependency(xmlCollectionLookup, collection2.FullyQualifiedName, difference);
                    }
                }
            }

            // then set the xmlcollections dependent to match
            foreach (Difference difference in differences)
            {
                HashSet<Difference> dependencies;

                // Collections are matched by Name whether or not they are selected, so an
                // unselected collection can be linked to a selected message type.
                if (difference.DatabaseObjectType == ObjectType.XmlSchemaCollection)
                {
                    if (xmlCollectionLookup.TryGetValue(difference.Name, out dependencies))
                    {
                        m_DependenciesCollector.AddDependency(difference, dependencies);
                    }
                }
            }
        }

        public void CalculateWorkSetDependencyForPartitionSchemes(Differences differences)
        {
            // Normal dependencies using partitioning are organised as follows:
            // PartitionScheme depends on PartitionFunction
            // Table depends on PartitionScheme
            // This informs how we are calculating each type of dependency

            // These collections are used to associate PartitionSchemes to Tables, and PartitionFunctions to PartitionSchemes,
            // for the selected differences only
            Dictionary<string, HashSet<Difference>> functionLookup = new Dictionary<string, HashSet<Difference>>();
            // Keys here are not all partition schemes. FILESTREAM filegroups and index storage
            // names are filed too. A key that matches no PartitionScheme difference Name is never
            // read in the second pass.
            Dictionary<string, HashSet<Difference>> schemeLookup = new Dictionary<string, HashSet<Difference>>();

            // Find all the selected Tables, Views, PartitionSchemes and PartitionFunctions
            foreach (Difference difference in differences)
            {
                // Every branch below reads both sides of the difference, so an object that exists
                // on only one side still adds its references.
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.PartitionScheme)
                    {
                        var partitionScheme1 = difference.ObjectIn1 as PartitionScheme;
                        var partitionScheme2 = difference.ObjectIn2 as PartitionScheme;
                        foreach (var partitionScheme in new[] { partitionScheme1, partitionScheme2 })
                        {
                            if (partitionScheme != null && partitionScheme.Function != null)
                            {
                                // We only do PartitionScheme->PartitionFunction mapping for the lookup table, because
                                // we need to sync both sides (partition scheme on side 1 could depend on a partition
                                // function on side 2), and we want to be able to quickly look up the other side's
                                // partition function from a partition scheme
                                DependenciesCollector.AddDependency(functionLookup, partitionScheme.Function.FullyQualifiedName, difference);
                            }
                        }
                    }
                    else if (difference.DatabaseObjectType == ObjectType.PartitionFunction)
                    {
                        var partitionFunction1 = difference.ObjectIn1 as PartitionFunction;
                        var partitionFunction2 = difference.ObjectIn2 as PartitionFunction;
                        // Each side of a function files the function difference under the names of
                        // the schemes that use it on that side.
                        foreach (var partitionFunction in new[] { partitionFunction1, partitionFunction2 })
                        {
                            if (partitionFunction != null)
                            {
                                // Here we do a PartitionFunction -> PartitionScheme mapping for the lookup table
                                // for the same reason as above
                                foreach (var dependentPartitionScheme in partitionFunction.DependentPartitionSchemes)
                                {
                                    DependenciesCollector.AddDependency(schemeLookup, dependentPartitionScheme.FullyQualifiedName, difference);
                                }
                            }
                        }
                    }
                    else if (difference.DatabaseObjectType == ObjectType.Table)
                    {
                        var table1 = difference.ObjectIn1 as Table;
                        var table2 = difference.ObjectIn2 as Table;
                        foreach (var table in new[] { table1, table2 })
                        {
                            if (table != null && table.PartitionScheme != null)
                            {
                                // And here a Table -> PartitionScheme mapping for the lookup table too
                                // and also the PartitionScheme -> PartitionFunction mapping again
                                DependenciesCollector.AddDependency(schemeLookup, table.PartitionScheme.FullyQualifiedName, difference);
                                if (table.PartitionScheme.Function != null)
                                {
                                    // The value filed is the difference for the table's scheme,
                                    // found through GetDifferenceFromObject, not the table itself.
                                    // A selected table therefore ties its scheme's difference to
                                    // the partition function.
                                    DependenciesCollector.AddDependency(functionLookup, table.PartitionScheme.Function.FullyQualifiedName, differences.GetDifferenceFromObject(table.PartitionScheme));
                                }

                                // The FILESTREAM filegroup of the table is added under its bracketed name
                                if (!String.IsNullOrEmpty(table.FilestreamFileGroup))
                                {
                                    // The FILESTREAM filegroup is filed only when the table also
                                    // has a partition scheme, because this check sits inside the
                                    // PartitionScheme test.
                                    DependenciesCollector.AddDependency(schemeLookup, Utils.EncloseInSquareBrackets(table.FilestreamFileGroup), difference);
                                }
                            }
                        }
                    }
                    // Partitioned indexes of tables and views
                    if (difference.DatabaseObjectType == ObjectType.View || difference.DatabaseObjectType == ObjectType.Table)
                    {
                        // This is a separate if, not part of the chain above. A table runs through
                        // both its own branch and this one, while a view runs only through this
                        // one.
                        var indexSchema1 = difference.ObjectIn1 as ViewTableSuperClass;
                        var indexSchema2 = difference.ObjectIn2 as ViewTableSuperClass;

                        foreach (var indexSchema in new[] { indexSchema1, indexSchema2 })
                        {
                            if (indexSchema != null)
                            {
                                // Only relational indexes flagged IsPartitioned are read. Their
                                // storage name is qualified with a null first argument before it
                                // is used as a key.
                                foreach (var index in indexSchema.Indexes.Relational.Where(index => index.IsPartitioned))
                                {
                                    // Just add a dependency on the filegroup/partition scheme, and schedule a compare of the partition schemes which associate to the partition function of this index
                                    var fileGroupOrPartitionScheme = Utils.BuildFullyQualifiedName(null, index.FileGroupOrPartitionScheme);
                                    DependenciesCollector.AddDependency(schemeLookup, fileGroupOrPartitionScheme, difference);
                                    // The scheme is looked up in database 1 whichever side the
                                    // index came from. If database 1 has no scheme by that name,
                                    // or the scheme has no function, only the scheme key is filed.
                                    var partitionScheme = differences.Database1.PartitionSchemes[fileGroupOrPartitionScheme];
                                    if (partitionScheme != null && partitionScheme.Function != null)
                                    {
                                        DependenciesCollector.AddDependency(functionLookup, partitionScheme.Function.FullyQualifiedName, differences.GetDifferenceFromObject(partitionScheme));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Then lookup the things that depend on the partition functions and schemes and make them depend on our initial differences
            foreach (Difference difference in differences)
            {
                // Functions and schemes are matched by Name whether or not they are selected.
                HashSet<Difference> dependencies;
                if (difference.DatabaseObjectType == ObjectType.PartitionFunction)
                {
                    if (functionLookup.TryGetValue(difference.Name, out dependencies))
                    {
                        m_DependenciesCollector.AddDependency(difference, dependencies);
                    }
                }
                else if (difference.DatabaseObjectType == ObjectType.PartitionScheme)
                {
                    if (schemeLookup.TryGetValue(difference.Name, out dependencies))
                    {
                        m_DependenciesCollector.AddDependency(difference, dependencies);
                    }
                }
            }
        }

        public void CalculateWorkSetDependencyForPartitionFunctions(Differences differences, bool runOnTwo)
        {
            // One lookup keyed by partition scheme name. It holds the partition function
            // differences that those schemes use, and changed scheme differences under their own
            // names. At the end, tables are matched against it.
            Dictionary<string, HashSet<Difference>> schemeLookup = new Dictionary<string, HashSet<Difference>>();

            // Build up lookup of dependencies, PartitionFunction -> PartitionScheme
            foreach (Difference difference in differences)
            {
                // Only work-set partition functions are read here. Partition schemes are handled
                // by the second block of the same loop.
                if (difference.DatabaseObjectType == ObjectType.PartitionFunction)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        PartitionFunction pf1 = null;
                        PartitionFunction pf2 = null;
                        if (difference.ObjectIn1 != null)
                            pf1 = (PartitionFunction)difference.ObjectIn1;
                        if (difference.ObjectIn2 != null)
                            pf2 = (PartitionFunction)difference.ObjectIn2;
                        // If there's an object in either database, do a lookup to see if any partition scheme uses it,
                        // and add the partition scheme to the dependency of this partition function difference
                        if (pf1 != null && pf2 == null)
                        {
                            foreach (PartitionScheme partitionScheme in pf1.DependentPartitionSchemes)
                            {
                                DependenciesCollector.AddDependency(schemeLookup, partitionScheme.FullyQualifiedName, difference);
                            }
                        }
                        else if (pf2 != null && pf1 == null)
                        {
                            foreach (PartitionScheme partitionScheme in pf2.DependentPartitionSchemes)
                            {
                                DependenciesCollector.AddDependency(schemeLookup, partitionScheme.FullyQualifiedName, difference);
                            }
                        }
                        // If there's an object in both and they are not identical, use the partition schemes of both sides
                        else if (pf1 != null && difference.Type != DifferenceType.Identical)
                        {
                            // This branch is reached with pf1 non-null only when pf2 is also
                            // non-null, because the one-sided cases were taken above. A function
                            // present on both sides that is Identical files no scheme. A Different
                            // one files the dependent schemes of both sides.
                            foreach (PartitionScheme partitionScheme in pf1.DependentPartitionSchemes)
                            {
                                DependenciesCollector.AddDependency(schemeLookup, partitionScheme.FullyQualifiedName, difference);
                            }
                            foreach (PartitionScheme partitionScheme in pf2.DependentPartitionSchemes)
                            {
                                DependenciesCollector.AddDependency(schemeLookup, partitionScheme.FullyQualifiedName, difference);
                            }
                        }
                    }
                }

                // Here we handle partition scheme dependencies from the perspective of PartitionScheme, so that
                // tables using a changed partition scheme are brought into the work set below
                if (difference.DatabaseObjectType == ObjectType.PartitionScheme)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        // Only changed schemes in the work set file themselves, under each side's
                        // own name. An identical scheme brings no tables in through this lookup.
                        if (difference.Type != DifferenceType.Identical)
                        {
                            PartitionScheme ps1 = null;
                            PartitionScheme ps2 = null;
                            if (difference.ObjectIn1 != null)
                                ps1 = (PartitionScheme)difference.ObjectIn1;
                            if (difference.ObjectIn2 != null)
                                ps2 = (PartitionScheme)difference.ObjectIn2;

                            // When the scheme exists on both sides under one name, both calls use
                            // the same key.
                            if (ps1 != null)
                            {
                                DependenciesCollector.AddDependency(schemeLookup, ps1.FullyQualifiedName, difference);
                            }
                            if (ps2 != null)
                            {
                                DependenciesCollector.AddDependency(schemeLookup, ps2.FullyQualifiedName, difference);
                            }
                        }
                    }
                }
            }

            // Finally use the lookup we built up before to make each table depend on the differences for its partition scheme
            foreach (Difference difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.Table)
                {
                    // Tables that are about to be dropped are excluded. With runOnTwo, NotInOne
                    // tables are skipped; otherwise NotInTwo tables are skipped.
                    if (!runOnTwo || difference.Type != DifferenceType.NotInOne)
                    {
                        if (runOnTwo || difference.Type != DifferenceType.NotInTwo)
                        {
                            // Each side's scheme name is looked up separately. A table whose
                            // scheme differs between the sides can collect the sets filed for both
                            // names.
                            var table1 = difference.ObjectIn1 as Table;
                            var table2 = difference.ObjectIn2 as Table;

                            HashSet<Difference> dependencies;
                            if (table1 != null && table1.PartitionScheme != null && schemeLookup.TryGetValue(table1.PartitionScheme.FullyQualifiedName, out dependencies))
                            {
                                m_DependenciesCollector.AddDependency(difference, dependencies);
                            }

                            if (table2 != null && table2.PartitionScheme != null && schemeLookup.TryGetValue(table2.PartitionScheme.FullyQualifiedName, out dependencies))
                            {
                                m_DependenciesCollector.AddDependency(difference, dependencies);
                            }
                        }
                    }
                }
            }
        }


        public bool CalculateWorkSetDependencyForToAssemblies(Differences differences, bool runOnTwo, bool doTriggers)
        {
            // Build a lookup of the unselected assemblies to aid us in assocating their dependants
            Dictionary<string, Difference> assemblyDifferenceLookup = new Dictionary<string, Difference>();
            // And a lookup of the dependent objects which depend on assemblies
            Dictionary<string, HashSet<Difference>> dependantLookup = new Dictionary<string, HashSet<Difference>>();

            // Work out which differences are assemblies, and add to a dictionary
            foreach (Difference difference in differences)
            {
                // Only assemblies outside the work set are filed, under the name of each side's
                // assembly. These are the only assemblies that the later passes can link to
                // work-set differences.
                if (difference.DatabaseObjectType == ObjectType.Assembly && !difference.Selected && !difference.SelectedAsDependency)
                {
                    AddAssemblyLookup(difference, assemblyDifferenceLookup, runOnTwo);
                }
            }

            // Use the dependant lookup to find out which objects have that assembly as a dependency
            foreach (Difference difference in differences)
            {
                // Selected or dependency-selected objects are checked for a CLR assembly. The
                // trigger block below applies the same selection test on its own.
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    // Look at all the differences, if the object for that side is clr then it could be dependent on an assembly
                    if ((difference.ObjectIn1 is IDependsOnClrAssembly) || (difference.ObjectIn2 is IDependsOnClrAssembly))
                    {
                        // The side chosen by runOnTwo (side 1 with it, side 2 without) must hold
                        // an object. Once it does, the CLR assemblies of both sides are filed
                        // under this difference.
                        if ((runOnTwo && difference.ObjectIn1 != null) || (!runOnTwo && difference.ObjectIn2 != null))
                        {
                            IDependsOnClrAssembly dependantIn1 = difference.ObjectIn1 as IDependsOnClrAssembly;
                            IDependsOnClrAssembly dependantIn2 = difference.ObjectIn2 as IDependsOnClrAssembly;

                            // Add dependency to the assembly in our dependants lookup
                            if (dependantIn1 != null && dependantIn1.CLRObject && dependantIn1.Assembly != null)
                            {
                                DependenciesCollector.AddDependency(dependantLookup, dependantIn1.Assembly.FullyQualifiedName, difference);
                            }
                            if (dependantIn2 != null && dependantIn2.CLRObject && dependantIn2.Assembly != null)
                            {
                                DependenciesCollector.AddDependency(dependantLookup, dependantIn2.Assembly.FullyQualifiedName, difference);
                            }
                        }
                    }
                }

                // Also add tables and views whose triggers depend on an assembly
                if (doTriggers)
                {
                    // With doTriggers, each work-set table or view files the assembly of every CLR
                    // trigger on either side under itself, so the table or view is what gets
                    // linked, not the trigger.
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        if ((difference.ObjectIn1 is ViewTableSuperClass) || (difference.ObjectIn2 is ViewTableSuperClass))
                        {
                            ViewTableSuperClass dependantIn1 = difference.ObjectIn1 as ViewTableSuperClass;
                            ViewTableSuperClass dependantIn2 = difference.ObjectIn2 as ViewTableSuperClass;

                            if (dependantIn1 != null)
                            {
                                foreach (Trigger t in dependantIn1.Triggers)
                                {
                                    if (t.CLRObject && t.Assembly != null)
                                    {
                                        DependenciesCollector.AddDependency(dependantLookup, t.Assembly.FullyQualifiedName, difference);
                                    }
                                }
                            }
                            if (dependantIn2 != null)
                            {
                                foreach (Trigger t in dependantIn2.Triggers)
                                {
                                    if (t.CLRObject && t.Assembly != null)
                                    {
                                        DependenciesCollector.AddDependency(dependantLookup, t.Assembly.FullyQualifiedName, difference);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Make note of whether anything changed
            bool someChange = false;
            // Find all the Assemblies in the selected differences, and use them to find their dependants
            foreach (Difference difference in differences)
            {
                // First block: NotInOne is excluded with runOnTwo and NotInTwo without it, and
                // AddAssemblyDependency then reads side 1 or side 2 to match. That assembly's
                // parents in its database's assembly graph are linked, if they are outside the
                // work set.
                if (difference.DatabaseObjectType == ObjectType.Assembly)
                {
                    if (difference.Type != (runOnTwo ? DifferenceType.NotInOne : DifferenceType.NotInTwo))
                    {
                        // If we're selected or a dependency of something else
                        if (difference.Selected || difference.SelectedAsDependency)
                        {
                            // Find out what the dependencies are on the other side (as they way we're finding the dependency
                            // hierarchies is the opposite to the metadata differences, but then makes more sense within the context
                            // of a specific difference)
                            someChange |= AddAssemblyDependency(difference, assemblyDifferenceLookup, runOnTwo, deps => deps.GetParents);
                        }
                    }
                }

                // Find all the Assemblies in the selected differences, and use them to find their children
                if (difference.DatabaseObjectType == ObjectType.Assembly)
                {
                    // Second block: the opposite exclusion and the other side, walking children
                    // instead of parents. An assembly whose difference type passes both exclusions
                    // is expanded in both directions.
                    if (difference.Type != (runOnTwo ? DifferenceType.NotInTwo : DifferenceType.NotInOne))
                    {
                        // If we're selected or a dependency of something else
                        if (difference.Selected || difference.SelectedAsDependency)
                        {
                            // Find out what the dependencies are on the other side (as they way we're finding the dependency
                            // hierarchies is the opposite to the metadata differences, but then makes more sense within the context
                            // of a specific difference)
                            someChange |= AddAssemblyDependency(difference, assemblyDifferenceLookup, !runOnTwo, deps => deps.GetChildren);
                        }
                    }
                }

                HashSet<Difference> dependencies;
                // Runs only if some work-set object uses a CLR assembly. The Selected flags are
                // read as the loop reaches each difference, not from the snapshot taken in the
                // first pass.
                if (dependantLookup.Count > 0)
                {
                    if (difference.DatabaseObjectType == ObjectType.Assembly)
                    {
                        // An assembly outside the work set whose Name matches a filed assembly
                        // name is linked to every work-set object that uses it, and someChange is
                        // set.
                        if ((!difference.Selected) && (!difference.SelectedAsDependency))
                        {
                            if (dependantLookup.TryGetValue(difference.Name, out dependencies))
                            {
                                m_DependenciesCollector.AddDependency(difference, dependencies);
                                someChange = true;
                            }
                        }
                    }
                }
            }

            // True if any assembly link was added, whether by a graph walk or by the lookup of
            // assembly users.
            return someChange;
        }

        /// <summary>
        /// Reads the assembly on the chosen side and asks its database's assembly graph for related
        /// IDs through the selector. Each ID is mapped back to an assembly in that same database.
        /// Only related assemblies filed in the outside-work-set lookup are linked, with their
        /// difference first and d second. Example: related IDs 5 and 9, where only 9's name is
        /// filed, give one link and a return value of true.
        /// </summary>
        private bool AddAssemblyDependency(Difference d, Dictionary<string, Difference> assemblyDifferenceLookup, bool runOnTwo, Func<Dependencies, Func<int, IEnumerable<int>>> getDependencies)
        {
            bool changed = false;
            // The cast expects an assembly on the chosen side. Both callers check
            // ObjectType.Assembly and exclude one difference type before calling.
            ClrAssembly assembly = (ClrAssembly)(runOnTwo ? d.ObjectIn1 : d.ObjectIn2);
            Dependencies deps = assembly.Database.ClrAssemblyDependencies;
            // The selector returns a method bound to the graph, such as deps.GetParents, which is
            // then called with the assembly's ID.
            IEnumerable<int> assemblyDependencyIDs = getDependencies.Invoke(deps).Invoke(assembly.ID);
            // Now we need to find the differences for each of these dependencies and add them as dependencies of the current difference
            foreach (int assemblyDependencyID in assemblyDependencyIDs)
            {
                ClrAssembly dependencyAssembly = assembly.Database.Assemblies[assemblyDependencyID];
                Difference dependencyDifference;
                // A related assembly that is itself in the work set has no entry in the lookup and
                // is not linked here.
                if (assemblyDifferenceLookup.TryGetValue(dependencyAssembly.FullyQualifiedName, out dependencyDifference))
                {
                    m_DependenciesCollector.AddDependency(dependencyDifference, d, true);
                    changed = true;
                }
            }
            return changed;
        }

        public void CalculateWorkSetDependencyForContracts(Differences differences)
        {
            // Maps the names of message types used by work-set contracts, on either side, to those
            // contracts.
            Dictionary<string, HashSet<Difference>> messageTypeLookup = new Dictionary<string, HashSet<Difference>>();

            foreach (Difference difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.ServiceContract)
                    {
                        MessageUsages usages1 = null;
                        MessageUsages usages2 = null;
                        if (difference.ObjectIn1 != null)
                            usages1 = ((Contract)difference.ObjectIn1).Usages;
                        if (difference.ObjectIn2 != null)
                            usages2 = ((Contract)difference.ObjectIn2).Usages;

                        if (usages1 != null)
                        {
                            foreach (MessageUsage usage in usages1)
                            {
                                DependenciesCollector.AddDependency(messageTypeLookup, usage.MessageType.FullyQualifiedName, difference);
                            }

                        }
                        if (usages2 != null)
                        {
                            foreach (MessageUsage usage in usages2)
                            {
                                DependenciesCollector.AddDependency(messageTypeLookup, usage.MessageType.FullyQualifiedName, difference);
                            }

                        }
                    }
                }
            }

            // The second pass is skipped when no contract filed anything, which saves a full walk
            // over the differences.
            if (messageTypeLookup.Count > 0)
            {
                foreach (Difference difference in differences)
                {
                    HashSet<Difference> dependencies;
                    if (difference.DatabaseObjectType == ObjectType.MessageType)
                    {
                        if (messageTypeLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                    }
                }
            }
        }

        public void CalculateWorkSetDependencyForQueues(Differences differences)
        {
            // Keys are each queue's ActivationProcedure string as stored, not a
            // FullyQualifiedName. They are compared with StoredProcedure difference Names, so a
            // match depends on both using the same text form.
            Dictionary<string, HashSet<Difference>> sprocTypeLookup = new Dictionary<string, HashSet<Difference>>();

            foreach (Difference difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.Queue)
                    {
                        // A queue without an activation procedure leaves its variable null and
                        // files nothing.
                        string sproc1 = null;
                        string sproc2 = null;
                        if (difference.ObjectIn1 != null)
                        {
                            Queue q1 = (Queue)difference.ObjectIn1;
                            if (q1.ActivationProcedure != null)
                                sproc1 = q1.ActivationProcedure;
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            Queue q2 = (Queue)difference.ObjectIn2;
                            if (q2.ActivationProcedure != null)
                                sproc2 = q2.ActivationProcedure;
                        }

                        if (sproc1 != null)
                            DependenciesCollector.AddDependency(sprocTypeLookup, sproc1, difference);
                        if (sproc2 != null)
                            DependenciesCollector.AddDependency(sprocTypeLookup, sproc2, difference);

                    }
                }
            }

            if (sprocTypeLookup.Count > 0)
            {
                foreach (Difference difference in differences)
                {
                    HashSet<Difference> dependencies;
                    if (difference.DatabaseObjectType == ObjectType.StoredProcedure)
                    {
                        if (sprocTypeLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                    }
                }
            }
        }

        public void CalculateWorkSetDependencyForServices(Differences differences)
        {
            // Maps contract names and queue names, both fully qualified, to the work-set services
            // that use them.
            Dictionary<string, HashSet<Difference>> contractLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> queueLookup = new Dictionary<string, HashSet<Difference>>();

            foreach (Difference difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.Service)
                    {
                        Contracts contracts1 = null;
                        Contracts contracts2 = null;
                        Queue queue1 = null;
                        Queue queue2 = null;
                        if (difference.ObjectIn1 != null)
                        {
                            contracts1 = ((Service)difference.ObjectIn1).Contracts;
                            queue1 = ((Service)difference.ObjectIn1).Queue;
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            contracts2 = ((Service)difference.ObjectIn2).Contracts;
                            queue2 = ((Service)difference.ObjectIn2).Queue;
                        }

                        if (contracts1 != null)
                        {
                            foreach (Contract contract in contracts1)
                            {
                                DependenciesCollector.AddDependency(contractLookup, contract.FullyQualifiedName, difference);
                            }
                            // A side's queue is filed only inside the Contracts check, so a side
                            // whose Contracts is null files no queue key.
                            if (queue1 != null)
                                DependenciesCollector.AddDependency(queueLookup, queue1.FullyQualifiedName, difference);
                        }
                        if (contracts2 != null)
                        {
                            foreach (Contract contract in contracts2)
                            {
                                DependenciesCollector.AddDependency(contractLookup, contract.FullyQualifiedName, difference);
                            }
                            if (queue2 != null)
                                DependenciesCollector.AddDependency(queueLookup, queue2.FullyQualifiedName, difference);
                        }
                    }
                }
            }

            // Both lookups are checked together. The walk is skipped only when neither has an
            // entry.
            if (contractLookup.Count + queueLookup.Count > 0)
            {
                foreach (Difference difference in differences)
                {
                    HashSet<Difference> dependencies;
                    if (difference.DatabaseObjectType == ObjectType.ServiceContract)
                    {
                        if (contractLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                    }
                    else if (difference.DatabaseObjectType == ObjectType.Queue)
                    {
                        if (queueLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                    }
                }
            }
        }

        public void CalculateWorkSetDependencyForEventNotifications(Differences differences)
        {
            // Keys are the ServiceName string as stored and the parent's FullyQualifiedName. The
            // parent name goes only into queueLookup, so it can match only Queue differences.
            Dictionary<string, HashSet<Difference>> serviceLookup = new Dictionary<string, HashSet<Difference>>();
            Dictionary<string, HashSet<Difference>> queueLookup = new Dictionary<string, HashSet<Difference>>();


            foreach (Difference difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.EventNotification)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        string service1 = null;
                        string service2 = null;
                        string queue1 = null;
                        string queue2 = null;
                        if (difference.ObjectIn1 != null)
                        {
                            EventNotification en1 = (EventNotification)difference.ObjectIn1;
                            service1 = en1.ServiceName;
                            // A notification with no parent files no queue key on that side. Its
                            // service name is still filed.
                            if (en1.Parent != null) {
                                queue1 = en1.Parent.FullyQualifiedName;
                            }
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            EventNotification en2 = (EventNotification)difference.ObjectIn2;
                            service2 = en2.ServiceName;
                            if (en2.Parent != null) {
                                queue2 = en2.Parent.FullyQualifiedName;
                            }
                        }

                        if (service1 != null)
                            DependenciesCollector.AddDependency(serviceLookup, service1, difference);
                        if (service2 != null)
                            DependenciesCollector.AddDependency(serviceLookup, service2, difference);
                        if (queue1 != null) {
                            DependenciesCollector.AddDependency(queueLookup, queue1, difference);
                        }
                        if (queue2 != null) {
                            DependenciesCollector.AddDependency(queueLookup, queue2, difference);
                        }
                    }
                }
            }

            // Service and Queue differences are matched by Name whether or not they are selected.
            if (serviceLookup.Count + queueLookup.Count > 0)
            {
                foreach (Difference difference in differences)
                {
                    HashSet<Difference> dependencies;
                    if (difference.DatabaseObjectType == ObjectType.Service)
                    {
                        if (serviceLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                    }
                    else if (difference.DatabaseObjectType == ObjectType.Queue)
                    {
                        if (queueLookup.TryGetValue(difference.Name, out dependencies))
                        {
                            m_DependenciesCollector.AddDependency(difference, dependencies);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes each view or stored procedure among 'idsToAdd' depend on 'dependedOn'.
        /// </summary>
        /// <param name="idsToAdd">The ids of the objects that depend on 'dependedOn'</param>
        /// <param name="dependedOn">The difference the objects depend on</param>
        /// <param name="lookup">Differences by object id</param>
        private void AddDependentViewsAndStoredProcedures(IEnumerable<int> idsToAdd, Difference dependedOn,
                                                     DifferencesByID lookup)
        {
            // IDs with no filed difference are skipped. Views and stored procedures that are found
            // are linked whatever their difference type.
            foreach (int id in idsToAdd)
            {
                Difference difference;
                if (lookup.TryGetDifference(id, out difference))
                {
                    if (difference.DatabaseObjectType == ObjectType.View ||
                        difference.DatabaseObjectType == ObjectType.StoredProcedure)
                    {
                        m_DependenciesCollector.AddDependency(difference, dependedOn, true);
                    }
                }
            }
        }


        /// <summary>
        /// Filter for side-1 parents of a table or view.
        /// </summary>
        private void AddDependentViewsAndSynonyms(IEnumerable<int> idsToAdd, Difference dependedOn,
                                                     DifferencesByID lookup)
        {
            foreach (int id in idsToAdd)
            {
                Difference difference;
                if (lookup.TryGetDifference(id, out difference))
                {
                    // Accepts two cases: a view whose difference is Identical, or a synonym that
                    // is Different or Identical. && binds tighter than ||, so the condition groups
                    // as it is laid out. A changed view is not linked by this filter.
                    if (
                         difference.DatabaseObjectType == ObjectType.View &&
                            difference.Type == DifferenceType.Identical
                        ||
                          difference.DatabaseObjectType == ObjectType.Synonym &&
                            (difference.Type == DifferenceType.Different ||
                             difference.Type == DifferenceType.Identical)
                         )
                    {
                        m_DependenciesCollector.AddDependency(difference, dependedOn, true);
                    }
                }
            }
        }

        /// <summary>
        /// Filter for shallow parents of a renamed table. Unlike the two filters above, any object
        /// kind qualifies.
        /// </summary>
        private void AddDependentsForTableRename(IEnumerable<int> idsToAdd, Difference dependedOn, DifferencesByID lookup)
        {
            foreach (int id in idsToAdd)
            {
                Difference difference;
                if (lookup.TryGetDifference(id, out difference))
                {
                    // Only Different or Identical differences are linked. Other difference types
                    // are skipped.
                    if (difference.Type == DifferenceType.Different || difference.Type == DifferenceType.Identical)
                    {
                        m_DependenciesCollector.AddDependency(difference, dependedOn, true);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a list of dependencies for things that depend on users in the DB tree. This includes views, sprocs, functions and tables (which can all run queries), plus schemas, newly added schemas etc.
        /// </summary>
        /// <param name="differences">The list of differences being compared</param>
        /// <param name="options">The comparison options</param>
        /// <param name="runOnTwo">Whether the second database is the target</param>
        /// <param name="sourceDatabase">The source database, used to look up schema owners</param>
        /// <param name="targetDatabase">The target database</param>
        /// <param name="sqlGenerationQueueBuilder">The SQL generation queue builder</param>
        public void CalculateWorkSetDependencyForUsers(Differences differences, Options options, bool runOnTwo, Database sourceDatabase, Database targetDatabase,
                                                       SqlGenerationQueueBuilder sqlGenerationQueueBuilder)
        {
            var targetDatabaseSupportChecker = targetDatabase.GetSupportedFeatures();
            var sourceDatabaseSupportChecker = sourceDatabase.GetSupportedFeatures();
            // Both lookups use a comparer chosen by the CaseSensitiveObjectDefinition option, so
            // later matching and ContainsKey checks follow that option's case rule.
            var userLookup = new Dictionary<string, HashSet<Difference>>(Utils.GetStringComparer(options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition)));
            var schemaLookup = new Dictionary<string, HashSet<Difference>>(Utils.GetStringComparer(options.AreAnyEnabled(Options.CaseSensitiveObjectDefinition)));

            foreach (Difference difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    IDatabaseObject dependant;
                    IDatabaseObject source;
                    if (runOnTwo)
                    {
                        dependant = difference.ObjectIn1;
                        source = difference.ObjectIn2;
                    }
                    else
                    {
                        dependant = difference.ObjectIn2;
                        source = difference.ObjectIn1;
                    }

                    Permissions dependantPermissions = null;
                    Permissions sourcePermissions = null;
                    string dependantAuthUser = null;
                    string sourceAuthUser = null;
                    string dependantSchemaName = null;
                    string sourceSchemaName = null;
                    bool isNewSchema = false;

                    // we're going from an object with an authorization
                    if ((dependant is DatabaseObjectWithAuthorization) || (source is DatabaseObjectWithAuthorization))
                    {
                        // work out what Owners we need to set
                        if (dependant != null)
                        {
                            // For an object of type DatabaseObjectWithAuthorization on either
                            // side, Owner on each side is filed as a user name.
                            dependantAuthUser = dependant.Owner;
                        }
                        if (source != null)
                        {
                            sourceAuthUser = source.Owner;
                        }

                        if (dependantAuthUser != null)
                        {
                            DependenciesCollector.AddDependency(userLookup, dependantAuthUser, difference);
                        }

                        if (sourceAuthUser != null)
                        {
                            DependenciesCollector.AddDependency(userLookup, sourceAuthUser, difference);
                        }

                        // A service binding also files the dependant side's UserName. The source
                        // side's binding user is not read.
                        if (difference.DatabaseObjectType == ObjectType.ServiceBinding)
                        {
                            var serviceBinding = dependant as ServiceBinding;
                            if (serviceBinding != null && serviceBinding.UserName != null)
                            {
                                DependenciesCollector.AddDependency(userLookup, serviceBinding.UserName, difference);
                            }
                        }

                    }
                    else
                    {
                        // work out what schemaNames we need to set
                        if (dependant != null)
                        {
                            // Otherwise Owner is treated as a schema name and goes into
                            // schemaLookup instead.
                            dependantSchemaName = dependant.Owner;
                        }
                        if (source != null)
                        {
                            sourceSchemaName = source.Owner;
                        }
                        // The flag is worked out before either name is filed, and then covers both
                        // names. Example: dependant schema sales, source schema dbo, and an empty
                        // lookup give true because of sales. The owners of both sales and dbo are
                        // then looked up. The dbo test only decides whether the flag is raised,
                        // and it uses ordinal !=.
                        isNewSchema = (dependantSchemaName != null && dependantSchemaName != "dbo" && !schemaLookup.ContainsKey(dependantSchemaName)) ||
                                      (sourceSchemaName != null && sourceSchemaName != "dbo" && !schemaLookup.ContainsKey(sourceSchemaName));

                        if (dependantSchemaName != null)
                        {
                            DependenciesCollector.AddDependency(schemaLookup, dependantSchemaName, difference);
                            if (isNewSchema)
                            {
                                // Schema owners are always looked up in sourceDatabase, whichever
                                // side the name came from. They are filed under the schema's own
                                // difference, not the current one.
                                var schema = sourceDatabase.Schemas[dependantSchemaName];
                                if (schema != null && schema.Owner != null)
                                    DependenciesCollector.AddDependency(userLookup, schema.Owner, differences.GetDifferenceFromObject(schema));
                            }
                        }
                        if (sourceSchemaName != null)
                        {
                            DependenciesCollector.AddDependency(schemaLookup, sourceSchemaName, difference);
                            if (isNewSchema)
                            {
                                var schema = sourceDatabase.Schemas[sourceSchemaName];
                                if (schema != null && schema.Owner != null)
                                    DependenciesCollector.AddDependency(userLookup, schema.Owner, differences.GetDifferenceFromObject(schema));
                            }
                        }

                    }


                    // get the ExecuteAs from this view, sproc etc.
                    switch (difference.DatabaseObjectType)
                    {
                        // Tables and views file the ExecuteAs user of each trigger on the
                        // dependant side. Source-side triggers are not read.
                        case ObjectType.Table:
                        case ObjectType.View:
                            var viewTableSuperClass = dependant as ViewTableSuperClass;
                            if (viewTableSuperClass != null)
                            {
                                foreach (Trigger t in viewTableSuperClass.Triggers)
                                {
                                    if (t.ExecuteAs != null)
                                    {
                                        DependenciesCollector.AddDependency(userLookup, t.ExecuteAs.Name, difference);
                                    }
                                }
                            }
                            break;

                        // These kinds file their own ExecuteAs user, again from the dependant side
                        // only.
                        case ObjectType.StoredProcedure:
                        case ObjectType.Function:
                        case ObjectType.DdlTrigger:
                        case ObjectType.Queue:
                            var executeAs = (dependant as IExecuteAs);
                            if (executeAs != null && executeAs.ExecuteAs != null)
                            {
                                DependenciesCollector.AddDependency(userLookup, executeAs.ExecuteAs.Name, difference);
                            }

                            break;
                    }

                    // Permissions are skipped when IgnorePermissions or IgnoreUsers is on.
                    // Otherwise each permission's Principal on both sides is filed.
                    if (!options.AreAnyEnabled(Options.IgnorePermissions, Options.IgnoreUsers))
                    {
                        dependantPermissions = dependant is IHasPermissions ? ((IHasPermissions)dependant).Permissions : null;
                        sourcePermissions = source is IHasPermissions ? ((IHasPermissions)source).Permissions : null;
                        if (dependantPermissions != null)
                        {
                            foreach (Permission perm in dependantPermissions)
                            {
                                DependenciesCollector.AddDependency(userLookup, perm.Principal, difference);
                            }
                        }
                        if (sourcePermissions != null)
                        {
                            foreach (Permission perm in sourcePermissions)
                            {
                                DependenciesCollector.AddDependency(userLookup, perm.Principal, difference);
                            }
                        }
                    }
                }
            }

            // Only certificates, asymmetric keys and schemas are matched here. In this method,
            // userLookup is read only for certificates and asymmetric keys.
            foreach (Difference difference in differences)
            {
                HashSet<Difference> differenceHashSet;
                switch (difference.DatabaseObjectType)
                {
                    case ObjectType.Certificate:
                    case ObjectType.AsymmetricKey:
                        if (userLookup.TryGetValue(difference.Name, out differenceHashSet))
                        {
                            // A certificate or key is linked only when its difference is NotInTwo
                            // with runOnTwo, or NotInOne without it. Any other difference type is
                            // left out even when the name matches.
                            if ((runOnTwo && difference.Type == DifferenceType.NotInTwo) ||
                                (!runOnTwo && difference.Type == DifferenceType.NotInOne))
                            {
                                m_DependenciesCollector.AddDependency(difference, differenceHashSet);
                            }
                        }
                        break;
                    case ObjectType.Schema:
                        if (schemaLookup.TryGetValue(difference.Name, out differenceHashSet))
                        {
                            if ((runOnTwo && difference.Type == DifferenceType.NotInTwo) ||
                                (!runOnTwo && difference.Type == DifferenceType.NotInOne))
                            {
                                m_DependenciesCollector.AddDependency(difference, differenceHashSet);
                            }
                            // The name is removed after its first match, so a later schema
                            // difference with the same name, under the lookup's comparer, finds
                            // nothing. The removal happens even when the type check above fails.
                            schemaLookup.Remove(difference.Name);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Links every ID that has a filed difference, with no filter on kind or difference type.
        /// It is used for graph children in CalculateWorkSetDependencyForDBSysObjects.
        /// </summary>
        private void AddDependencies(IEnumerable<int> idsToAdd, Difference dependedOnBy, DifferencesByID lookup)
        {
            foreach (int id in idsToAdd)
            {
                Difference difference;
                if (lookup.TryGetDifference(id, out difference))
                {
                    m_DependenciesCollector.AddDependency(difference, dependedOnBy, true);
                }
            }
        }
    }

}
