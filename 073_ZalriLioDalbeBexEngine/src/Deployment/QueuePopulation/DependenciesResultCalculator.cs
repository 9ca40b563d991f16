/*
 * Widens the set of selected schema differences by following dependencies between database
 * objects, so that whatever a chosen object relies on, or whatever relies on it, is carried along.
 * Each public method walks the same Differences collection and, for a given object kind, finds
 * related objects either through a database's dependency graphs or through properties such as
 * fields, parameters, partition schemes, assemblies, owners and permissions. Every related object
 * found is passed to DependenciesCollector.TreatAsSelected and recorded with AddDependencyForUi on
 * the one shared collector, so the results of one method affect which differences the next one
 * sees as selected. The runOnTwo flag picks which side is read as the source and which as the
 * target, and several methods report whether they pulled in anything new.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.QueuePopulation
{
    using System.Collections.Generic;
    using System.Linq;
    using DatabaseObjectCollections;
    using DatabaseObjects.Security.Users;
    using DatabaseObjects.Service;
    using Model.Dependencies;
    using ZalriLio.Shared.ComparisonInterfaces;
    using DifferenceType = ZalriLio.Shared.ComparisonInterfaces.DifferenceType;

    /// <summary>
    /// Holds no state of its own apart from the collector; every method reads Selected and
    /// SelectedAsDependency flags left by earlier calls, so the order in which callers run these
    /// methods decides which differences count as already selected.
    /// </summary>
    public class DependenciesResultCalculator
    {
        /// <summary>
        /// The one collector that every method reports to through AddDependencyForUi; the selection
        /// itself goes through the static TreatAsSelected, so results from all methods meet in
        /// shared difference flags.
        /// </summary>
        private readonly DependenciesCollector m_DependenciesCollector;

        public DependenciesResultCalculator(DependenciesCollector dependenciesCollector)
        {
            m_DependenciesCollector = dependenciesCollector;
        }

        /// <summary>
        /// Only differences picked directly (Selected but not SelectedAsDependency) that are not
        /// Unchanged start a walk here, so objects that were themselves pulled in as dependencies
        /// do not spread further through this method.
        /// </summary>
        public void CalculateWorkSetDependencyForDBSysObjects(Differences differences, Options options)
        {
            // Two separate lookups are needed because an object's id is only meaningful within its
            // own database; the same number in database 1 and database 2 can belong to different
            // objects.
            var differencesByIdIn1 = new DifferencesByID();
            var differencesByIdIn2 = new DifferencesByID();
            PopulateDifferencesById(differences, differencesByIdIn1, differencesByIdIn2);

            foreach (var difference in differences)
            {
                if (difference.Selected && !difference.SelectedAsDependency && difference.Type != DifferenceType.Unchanged)
                {
                    // child dependencies on object 1
                    var id1 = difference.ObjectIn1.GetIdFromObject();
                    // An id of zero or less means the object is missing on this side or has no
                    // usable id, so the graph of database 1 is not consulted for it.
                    if (id1 > 0)
                    {
                        var dependenciesGraph1 = differences.Database1.DependenciesGraph;

                        // Each unreset child from database 1's graph that also has a difference in
                        // this comparison is treated as selected and recorded as depending on the
                        // current difference; children with no difference are skipped.
                        foreach (var childId1 in dependenciesGraph1.GetUnresetChildren(id1))
                        {
                            Difference childDifference1;
                            var foundChildDifference1 = differencesByIdIn1.TryGetDifference(childId1, out childDifference1);

                            if (foundChildDifference1)
                            {
                                DependenciesCollector.TreatAsSelected(childDifference1);
                                m_DependenciesCollector.AddDependencyForUi(childDifference1, difference);
                            }
                        }

                        // Tables and views also pull in certain parents; db2 is false here so the
                        // rules for database 1 are applied.
                        if (difference.DatabaseObjectType == ObjectType.Table || difference.DatabaseObjectType == ObjectType.View)
                        {
                            AddTableAndViewDependents(options, difference, dependenciesGraph1, id1, differencesByIdIn1, false);
                        }
                    }

                    // child dependencies on object 2
                    var id2 = difference.ObjectIn2.GetIdFromObject();
                    // Same walk as for database 1 but against database 2's graph and id lookup; a
                    // difference can take part in both walks when its object exists on both sides.
                    if (id2 > 0)
                    {
                        var dependencyGraph2 = differences.Database2.DependenciesGraph;

                        foreach (var childId2 in dependencyGraph2.GetUnresetChildren(id2))
                        {
                            Difference childDifference2;
                            var foundChildDifference2 = differencesByIdIn2.TryGetDifference(childId2, out childDifference2);

                            if (foundChildDifference2)
                            {
                                DependenciesCollector.TreatAsSelected(childDifference2);
                                m_DependenciesCollector.AddDependencyForUi(childDifference2, difference);
                            }
                        }

                        // Passing db2 as true switches AddTableAndViewDependents to the rule set
                        // for database 2.
                        if (difference.DatabaseObjectType == ObjectType.Table || difference.DatabaseObjectType == ObjectType.View)
                        {
                            AddTableAndViewDependents(options, difference, dependencyGraph2, id2, differencesByIdIn2, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds id-to-difference lookups for both databases; ids of zero are left out, and when
        /// two differences give the same id the first one met in the collection is kept because
        /// later ones are rejected by ContainsID.
        /// </summary>
        private static void PopulateDifferencesById(Differences differences, DifferencesByID differencesByIdIn1,
                                                    DifferencesByID differencesByIdIn2)
        {
            foreach (var difference in differences)
            {
                var id1 = difference.ObjectIn1.GetIdFromObject();
                var id2 = difference.ObjectIn2.GetIdFromObject();
                if (id1 != 0 && !differencesByIdIn1.ContainsID(id1))
                {
                    differencesByIdIn1.Add(id1, difference);
                }

                if (id2 != 0 && !differencesByIdIn2.ContainsID(id2))
                {
                    differencesByIdIn2.Add(id2, difference);
                }
            }
        }

        /// <summary>
        /// Selects parents of a table or view in the given graph, with different rules per side,
        /// then adds the shallow parents of a renamed table. The id and lookup passed in must come
        /// from the same database as the graph.
        /// </summary>
        private void AddTableAndViewDependents(Options options, Difference difference,
                                               DependenciesGraph dependenciesGraph, int objectId,
                                               DifferencesByID differencesById, bool db2)
        {
            // Parent dependencies on object
            var parentIds = dependenciesGraph.GetParents(objectId);
            // On database 2 any parent that is a view or stored procedure is taken, whatever its
            // difference type.
            if (db2)
            {
                foreach (var parentId in parentIds)
                {
                    Difference parentDifference;
                    var foundParentDifference = differencesById.TryGetDifference(parentId, out parentDifference);

                    if (foundParentDifference)
                    {
                        if (parentDifference.DatabaseObjectType == ObjectType.View
                            || parentDifference.DatabaseObjectType == ObjectType.StoredProcedure)
                        {
                            DependenciesCollector.TreatAsSelected(parentDifference);
                            m_DependenciesCollector.AddDependencyForUi(parentDifference, difference);
                        }
                    }
                }
            }
            else
            {
                // On database 1 only views that are Unchanged, or foreign keys that are Different
                // or Unchanged, are taken; a foreign key that exists on one side only is not
                // pulled in here.
                foreach (var parentId in parentIds)
                {
                    Difference parentDifference;
                    var foundParentDifference = differencesById.TryGetDifference(parentId, out parentDifference);

                    if (foundParentDifference)
                    {
                        if (
                            (parentDifference.Type == DifferenceType.Unchanged && parentDifference.DatabaseObjectType == ObjectType.View) ||
                            ((parentDifference.Type == DifferenceType.Different || parentDifference.Type == DifferenceType.Unchanged) &&
                                parentDifference.DatabaseObjectType == ObjectType.ForeignKey))
                        {
                            DependenciesCollector.TreatAsSelected(parentDifference);
                            m_DependenciesCollector.AddDependencyForUi(parentDifference, difference);
                        }
                    }
                }
            }

            // A Different table whose names on the two sides do not match under the comparison
            // options is treated as renamed; for example names Orders and Orders_Old fail
            // IdenticalStrings, so its shallow parents are checked too.
            if (difference.DatabaseObjectType == ObjectType.Table //Renaming tables don't register as different, so if we've renamed a table,
                && difference.Type == DifferenceType.Different && // we need to check for additional dependents as you would rely on having 
                !Utils.IdenticalStrings(difference.ObjectIn1.Name, difference.ObjectIn2.Name, options))
                //selected the constraint etc AS VERY FEW RENAMES WOULD RUN OTHERWISE!
            {
                // Parent dependencies on object that have been renamed to handle the table being renamed on right 
                foreach (var parentId in dependenciesGraph.GetShallowParents(objectId))
                {
                    Difference parentDifference;
                    var foundParentDifference = differencesById.TryGetDifference(parentId, out parentDifference);

                    if (foundParentDifference)
                    {
                        if (parentDifference.Type == DifferenceType.Different ||
                            parentDifference.Type == DifferenceType.Unchanged)
                        {
                            DependenciesCollector.TreatAsSelected(parentDifference);
                            m_DependenciesCollector.AddDependencyForUi(parentDifference, difference);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks at every selected or dependency-selected difference and pulls in XML schema
        /// collections, full-text catalogs, property lists, stoplists and security policies its
        /// object uses. When runOnTwo is true the object in database 1 is read, otherwise the
        /// object in database 2; a difference whose object is missing on that side is skipped.
        /// </summary>
        public void CalculateWorkSetFulltextXmlSecurityPolicyDependency(Differences differences, bool runOnTwo)
        {
            foreach (var difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    // The cast in each case below relies on DatabaseObjectType matching the
                    // runtime class of this object.
                    var databaseObject = runOnTwo ? difference.ObjectIn1 : difference.ObjectIn2;
                    if (databaseObject != null)
                    {
                        switch (difference.DatabaseObjectType)
                        {
                            case ObjectType.Table:
                                var table = (Table)databaseObject;
                                // Every table field typed by an XML schema collection makes that
                                // collection a dependency of the table.
                                foreach (var field in table.Fields)
                                {
                                    if (field.XmlSchemaCollection != null)
                                    {
                                        DependenciesCollector.TreatAsSelected(
                                            differences.GetDifferenceFromObject(field.XmlSchemaCollection));
                                        m_DependenciesCollector.AddDependencyForUi(field.XmlSchemaCollection,
                                                                                   databaseObject);
                                    }
                                }
                                if (table.CatalogUsedForFullTextIndex != null)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(table.CatalogUsedForFullTextIndex));
                                    m_DependenciesCollector.AddDependencyForUi(table.CatalogUsedForFullTextIndex,
                                                                               databaseObject);
                                }
                                if (table.FullTextSearchPropertyList != null)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(table.FullTextSearchPropertyList));
                                    m_DependenciesCollector.AddDependencyForUi(table.FullTextSearchPropertyList,
                                                                               databaseObject);
                                }
                                // A stoplist is only followed when the stoplist type is
                                // UserDefined; no null check is made on FullTextStoplist in that
                                // case.
                                if (table.FullTextStoplistType == FullTextStoplistType.UserDefined)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(table.FullTextStoplist));
                                    m_DependenciesCollector.AddDependencyForUi(table.FullTextStoplist, databaseObject);
                                }
                                // Security policies are taken without a null check on each item,
                                // unlike the optional single properties above.
                                foreach (var securityPolicy in table.DependentSecurityPolicies)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(securityPolicy));
                                    m_DependenciesCollector.AddDependencyForUi(securityPolicy,
                                                                               databaseObject);
                                }
                                break;
                            // Views carry only the full-text properties, with the same rules as
                            // tables; views have no field XML collections or security policies
                            // here.
                            case ObjectType.View:
                                var view = (View)databaseObject;
                                if (view.CatalogUsedForFullTextIndex != null)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(view.CatalogUsedForFullTextIndex));
                                    m_DependenciesCollector.AddDependencyForUi(view.CatalogUsedForFullTextIndex,
                                                                               databaseObject);
                                }
                                if (view.FullTextSearchPropertyList != null)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(view.FullTextSearchPropertyList));
                                    m_DependenciesCollector.AddDependencyForUi(view.FullTextSearchPropertyList,
                                                                               databaseObject);
                                }
                                if (view.FullTextStoplistType == FullTextStoplistType.UserDefined)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(view.FullTextStoplist));
                                    m_DependenciesCollector.AddDependencyForUi(view.FullTextStoplist, databaseObject);
                                }
                                break;
                            // Functions may have null ReturnFields or Parameters collections, so
                            // each is checked before its XML schema collections are followed.
                            case ObjectType.Function:
                                var func = (Function)databaseObject;
                                if (func.ReturnFields != null)
                                {
                                    foreach (var field in func.ReturnFields)
                                    {
                                        if (field.XmlSchemaCollection != null)
                                        {
                                            DependenciesCollector.TreatAsSelected(
                                                differences.GetDifferenceFromObject(field.XmlSchemaCollection));
                                            m_DependenciesCollector.AddDependencyForUi(field.XmlSchemaCollection,
                                                                                       databaseObject);
                                        }
                                    }
                                }
                                if (func.Parameters != null)
                                {
                                    foreach (var parameter in func.Parameters)
                                    {
                                        if (parameter.XmlSchemaCollection != null)
                                        {
                                            DependenciesCollector.TreatAsSelected(
                                                differences.GetDifferenceFromObject(parameter.XmlSchemaCollection));
                                            m_DependenciesCollector.AddDependencyForUi(parameter.XmlSchemaCollection,
                                                                                       databaseObject);
                                        }
                                    }
                                }
                                break;
                            // Stored procedures only have parameters to check; their XML schema
                            // collections are pulled in the same way as for functions.
                            case ObjectType.StoredProcedure:
                                var proc = (StoredProcedure)databaseObject;
                                if (proc.Parameters != null)
                                {
                                    foreach (var parameter in proc.Parameters)
                                    {
                                        if (parameter.XmlSchemaCollection != null)
                                        {
                                            DependenciesCollector.TreatAsSelected(
                                                differences.GetDifferenceFromObject(parameter.XmlSchemaCollection));
                                            m_DependenciesCollector.AddDependencyForUi(parameter.XmlSchemaCollection,
                                                                                       databaseObject);
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds an updated or new user defined type (UDT) and fixes any objects that use it.
        /// Fixes objects that use it as a field, parameter or return type.
        /// If the UDT changes a new version of the assembly is uploaded before the UDTs are altered
        /// </summary>
        /// <param name="differences">The differences to search.</param>
        /// <param name="runOnTwo">If <c>true</c> determines the objects to select by going from the object in database 1 to the object in database 2 (i.e. work set is calculated on database 2).
        /// Otherwise the objects that are selected depend on the object in database 2 (and working set is calculated on database1)</param>
        /// <returns>Whether any user defined types were selected that require a rebuild.</returns>
        public bool CalculateWorkSetUdtDependencyForFieldsParamsReturnTypes(Differences differences, bool runOnTwo)
        {
            // Set only when a UDT difference is newly treated as selected, so a caller can tell
            // whether this pass changed anything.
            var changedSomething = false;
            foreach (var diff in differences)
            {
                if (diff.Selected || diff.SelectedAsDependency)
                {
                    // Both sides are read: source is the object in database 1 when runOnTwo is
                    // true, and reverseSource is the opposite side; either may be null when the
                    // object exists on one side only.
                    var source = runOnTwo ? diff.ObjectIn1 : diff.ObjectIn2;
                    var reverseSource = runOnTwo ? diff.ObjectIn2 : diff.ObjectIn1;
                    UserDefinedTypes udts = null;
                    UserDefinedTypes reverseUdts = null;
                    switch (diff.DatabaseObjectType)
                    {
                        case ObjectType.Table:
                            if (reverseSource != null)
                            {
                                reverseUdts = ((Table)reverseSource).DependentUDTs;
                            }
                            if (source != null)
                            {
                                var table = (Table)source;
                                udts = table.DependentUDTs;
                            }
                            break;
                        case ObjectType.Function:
                            if (source != null)
                            {
                                var function = (Function)source;
                                udts = function.DependentUDTs;
                            }
                            if (reverseSource != null)
                            {
                                reverseUdts = ((Function)reverseSource).DependentUDTs;
                            }
                            break;
                        case ObjectType.StoredProcedure:
                            if (source != null)
                            {
                                var sproc = (StoredProcedure)source;
                                udts = sproc.DependentUDTs;
                            }
                            if (reverseSource != null)
                            {
                                reverseUdts = ((StoredProcedure)reverseSource).DependentUDTs;
                            }
                            break;
                        // Any kind other than table, function or stored procedure carries no UDT
                        // list here, so continue moves straight to the next difference.
                        default:
                            continue; // because of the foreach
                    }
                    if (udts != null)
                    {
                        foreach (var udt in udts)
                        {
                            // A UDT is pulled in only when it has changed and is not already a
                            // dependency; for example an Unchanged UDT used by a selected table is
                            // left alone, and a Different one is selected once and then skipped on
                            // later uses.
                            var udtDifference = differences.GetDifferenceFromObject(udt);
                            if (udtDifference.Type != DifferenceType.Unchanged && !udtDifference.SelectedAsDependency)
                            {
                                changedSomething = true;
                                DependenciesCollector.TreatAsSelected(udtDifference);
                                m_DependenciesCollector.AddDependencyForUi(udt, source);
                            }
                        }
                    }
                    if (reverseUdts != null)
                    {
                        // Same rule as above for UDTs used by the reverse side, recorded against
                        // reverseSource rather than source.
                        foreach (var udt in reverseUdts)
                        {
                            var udtDifference = differences.GetDifferenceFromObject(udt);
                            if (udtDifference.Type != DifferenceType.Unchanged && !udtDifference.SelectedAsDependency)
                            {
                                changedSomething = true;
                                DependenciesCollector.TreatAsSelected(udtDifference);
                                m_DependenciesCollector.AddDependencyForUi(udt, reverseSource);
                            }
                        }
                    }
                }
            }

            // we also need to check for CLR types, because they may not be the UDT that is selected,
            // but a change to their assembly will cause a redrop which will upset their dependents
            foreach (var diff in differences)
            {
                // This second pass only considers UDTs that are Unchanged, since changed ones are
                // handled by the first pass or by selection elsewhere.
                if (diff.DatabaseObjectType == ObjectType.UserDefinedType && diff.Type == DifferenceType.Unchanged)
                {
                    var source = (runOnTwo ? diff.ObjectIn1 : diff.ObjectIn2) as UserDefinedType;
                    if (source.CLRObject)
                    {
                        // check to see if its assembly is being rebuilt
                        var rebuildTrigger = differences.GetDifferenceFromObject(source.Assembly);
                        // The assembly's difference must be selected and marked as needing a
                        // rebuild in the current direction: MustRebuildTo2 when runOnTwo is true,
                        // MustRebuildTo1 otherwise.
                        if ((rebuildTrigger.Selected || rebuildTrigger.SelectedAsDependency)
                            && ((runOnTwo && rebuildTrigger.MustRebuildTo2) || (!runOnTwo && rebuildTrigger.MustRebuildTo1)))
                        {
                            // Skipping UDTs already selected as dependencies keeps
                            // changedSomething false when a repeated pass finds nothing new.
                            if (!diff.SelectedAsDependency)
                            {
                                changedSomething = true;
                                DependenciesCollector.TreatAsSelected(diff);
                                m_DependenciesCollector.AddDependencyForUi(diff, rebuildTrigger);
                            }
                        }
                    }
                }
            }

            return changedSomething;
        }

        /// <summary>
        /// Starting from each selected UDT, pulls in every table, function and procedure that uses
        /// it, so they are rebuilt along with it. Dependents are looked for only when the target
        /// side exists.
        /// </summary>
        public void CalculateWorkSetDependencyToUDTs(Differences differences, bool runOnTwo)
        {
            foreach (var difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.UserDefinedType)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        // source is the older, so it will drop any udts and dependendents, while target will
                        // recreate them.
                        var source = (runOnTwo ? difference.ObjectIn1 : difference.ObjectIn2) as UserDefinedType;
                        var target = (runOnTwo ? difference.ObjectIn2 : difference.ObjectIn1) as UserDefinedType;
                        if (target != null)
                        {
                            // Each dependent on the target side is treated as selected and
                            // recorded as depending on the target UDT.
                            foreach (var table in target.DependentTables)
                            {
                                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(table));
                                m_DependenciesCollector.AddDependencyForUi(table, target);
                            }
                            foreach (var func in target.DependentFunctions)
                            {
                                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(func));
                                m_DependenciesCollector.AddDependencyForUi(func, target);
                            }
                            foreach (var proc in target.DependentProcedures)
                            {
                                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(proc));
                                m_DependenciesCollector.AddDependencyForUi(proc, target);
                            }
                            // we also need to do dependents for drops, because we might have
                            // already pre-dropped them
                            if (source != null)
                            {
                                // Dependents found on the source side are also recorded against
                                // the target UDT, so one UDT difference can collect users from
                                // both databases.
                                foreach (var table in source.DependentTables)
                                {
                                    DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(table));
                                    m_DependenciesCollector.AddDependencyForUi(table, target);
                                }
                                foreach (var func in source.DependentFunctions)
                                {
                                    DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(func));
                                    m_DependenciesCollector.AddDependencyForUi(func, target);
                                }
                                foreach (var proc in source.DependentProcedures)
                                {
                                    DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(proc));
                                    m_DependenciesCollector.AddDependencyForUi(proc, target);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works in two passes: first it collects selected CLR assemblies that must be rebuilt in
        /// the current direction, or every selected assembly when UseClrUdtToStringForClrMigration
        /// is enabled, keyed by fully qualified name; then it pulls in every UDT that exists on
        /// both sides and whose assembly on either side is in that lookup.
        /// </summary>
        public void CalculateWorkSetDependencyForUDTs(Differences differences, bool runOnTwo, Options options)
        {
            var assemblies = new Dictionary<string, Difference>();
            foreach (var difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.ClrAssembly)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        // Either rebuild flag or the migration option is enough; with the option
                        // on, a selected assembly is collected even when no rebuild is flagged.
                        if ((runOnTwo && difference.MustRebuildTo2) || (!runOnTwo && difference.MustRebuildTo1) || options.AreAnyEnabled(Options.UseClrUdtToStringForClrMigration))
                        {
                            AddAssemblyLookup(difference, assemblies, runOnTwo);
                        }
                    }
                }
            }
            foreach (var difference in differences)
            {
                // Types other than Unchanged and Different are skipped, as the comment below says
                // UDTs on both sides are wanted.
                if (difference.Type == DifferenceType.Unchanged || difference.Type == DifferenceType.Different)
                {
                    // only interested in udts on both sides, as we need to both drop and (re)create them
                    if (difference.DatabaseObjectType == ObjectType.UserDefinedType)
                    {
                        var udt = difference.ObjectIn1 as UserDefinedType;
                        var source = difference.ObjectIn2 as UserDefinedType;
                        Difference assemblyRebuildTrigger;
                        // Database 1's UDT is checked first; only when its assembly is absent from
                        // the lookup is database 2's UDT tried, so the trigger recorded is
                        // whichever side matched first.
                        if ((udt != null && udt.Assembly != null && assemblies.TryGetValue(udt.Assembly.FullyQualifiedName, out assemblyRebuildTrigger)) || (source != null && source.Assembly != null && assemblies.TryGetValue(source.Assembly.FullyQualifiedName, out assemblyRebuildTrigger)))
                        {
                            // source may be null (a list function will have a udt as a fake column name) so check both
                            DependenciesCollector.TreatAsSelected(difference);
                            m_DependenciesCollector.AddDependencyForUi(difference, assemblyRebuildTrigger);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Registers both sides of an assembly difference under their fully qualified names; when
        /// both names are equal the entry is written twice with the same difference, and a later
        /// difference with the same name replaces an earlier one.
        /// </summary>
        private static void AddAssemblyLookup(Difference difference, Dictionary<string, Difference> lookup, bool runOnTwo)
        {
            var assembly1 = (runOnTwo ? difference.ObjectIn1 : difference.ObjectIn2) as ClrAssembly;
            if (assembly1 != null)
            {
                lookup[assembly1.FullyQualifiedName] = difference;
            }
            var assembly2 = (runOnTwo ? difference.ObjectIn2 : difference.ObjectIn1) as ClrAssembly;
            if (assembly2 != null)
            {
                lookup[assembly2.FullyQualifiedName] = difference;
            }
        }

        /// <summary>
        /// For each selected message type, both the database 1 and database 2 objects are checked
        /// for an XML schema collection to pull in.
        /// </summary>
        public void CalculateWorkSetDependencyForMessageTypes(Differences differences)
        {
            foreach (var difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.MessageType)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        if (difference.ObjectIn1 != null)
                        {
                            SelectXmlCollection(differences, (MessageType)difference.ObjectIn1);
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            SelectXmlCollection(differences, (MessageType)difference.ObjectIn2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A message type without an XML collection adds nothing; otherwise the collection is
        /// recorded as depended on by this message type object.
        /// </summary>
        private void SelectXmlCollection(Differences differences, MessageType messageType)
        {
            if (messageType.XmlCollection != null)
            {
                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(messageType.XmlCollection));
                m_DependenciesCollector.AddDependencyForUi(messageType.XmlCollection, messageType);
            }
        }

        /// <summary>
        /// Pulls in partitioning objects around each selected difference: schemes pull their
        /// function, functions pull their dependent schemes, tables pull their scheme, function and
        /// filestream scheme, and tables or views pull the schemes of their partitioned indexes.
        /// Both sides are processed without regard to difference type.
        /// </summary>
        public void CalculateWorkSetDependencyForPartitionSchemes(Differences differences)
        {
            foreach (var difference in differences)
            {
                // Note: "Selected" vs "SelectedAsDependency" doesn't matter for calculating the dependencies - all of these dependencies would be selected in the same way whether they were "selected" or just selected as dependencies
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.PartitionScheme)
                    {
                        var scheme1 = difference.ObjectIn1 as PartitionScheme;
                        var scheme2 = difference.ObjectIn2 as PartitionScheme;

                        // The array holds both sides, and either entry can be null when the scheme
                        // exists on one side only; the null-conditional check covers that.
                        foreach (var scheme in new[] { scheme1, scheme2 })
                        {
                            // Note that there is no need to check for a change in type - if the dependency on this scheme
                            // is unchanged, we still need to run this code to ensure we drop it

                            // The function may not be selected, not least because there is no requiredsorting difference
                            // for function objects, so this will always require both function objects even if one of them
                            // isn't selected.
                            if (scheme?.Function != null)
                            {
                                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(scheme.Function));
                                m_DependenciesCollector.AddDependencyForUi(scheme.Function, scheme);
                            }
                        }
                    }
                    else if (difference.DatabaseObjectType == ObjectType.PartitionFunction)
                    {
                        var function1 = difference.ObjectIn1 as PartitionFunction;
                        var function2 = difference.ObjectIn2 as PartitionFunction;

                        foreach (var function in new[] { function1, function2 })
                        {
                            if (function != null)
                            {
                                // Note that there is no need to check for a change in type - if the dependency on this function is unchanged, we still need to run this code to ensure we drop it

                                foreach (var scheme in function.DependentPartitionSchemes)
                                {
                                    DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(scheme));
                                    m_DependenciesCollector.AddDependencyForUi(scheme, function);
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
                            // Only partitioned tables are followed; a table with no partition
                            // scheme contributes nothing in this branch.
                            if (table != null && table.PartitionScheme != null)
                            {
                                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(table.PartitionScheme));
                                m_DependenciesCollector.AddDependencyForUi(table.PartitionScheme, table);

                                if (table.PartitionScheme.Function != null)
                                {
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(table.PartitionScheme.Function));
                                    m_DependenciesCollector.AddDependencyForUi(table.PartitionScheme.Function,
                                                                               table.PartitionScheme);
                                }

                                // The filestream filegroup name is wrapped in square brackets
                                // before the lookup because the scheme collection is indexed by
                                // that form; no scheme is added when the lookup returns null.
                                if (!string.IsNullOrEmpty(table.FilestreamFileGroup))
                                {
                                    var filestreamScheme = table.Database.PartitionSchemes[
                                        table.FilestreamFileGroup.EncloseInSquareBrackets()];

                                    if (filestreamScheme != null)
                                    {
                                        DependenciesCollector.TreatAsSelected(
                                            differences.GetDifferenceFromObject(filestreamScheme));
                                        m_DependenciesCollector.AddDependencyForUi(filestreamScheme, table);
                                    }
                                }
                            }
                        }
                    }

                    // Not an else-if: a table handled by the branch above is checked here as well
                    // for partitioned indexes.
                    if (difference.DatabaseObjectType == ObjectType.View ||
                        difference.DatabaseObjectType == ObjectType.Table)
                    {
                        var indexContainer1 = difference.ObjectIn1 as ViewTableSuperClass;
                        var indexContainer2 = difference.ObjectIn2 as ViewTableSuperClass;

                        foreach (var indexContainer in new[] { indexContainer1, indexContainer2 })
                        {
                            if (indexContainer != null)
                            {
                                // Only relational indexes marked IsPartitioned are followed; their
                                // FileGroupOrPartitionScheme name is turned into a fully qualified
                                // name with no owner before the scheme lookup.
                                var partitionedRelationalIndexes = indexContainer.Indexes.Relational()
                                    .Where(index => index.IsPartitioned);
                                foreach (var partitionedRelationalIndex in partitionedRelationalIndexes)
                                {
                                    var fullFgOrPsName =
                                        Utils.BuildFullyQualifiedName(null, partitionedRelationalIndex.FileGroupOrPartitionScheme);
                                    var partitionScheme = indexContainer.Database.PartitionSchemes[fullFgOrPsName];
                                    // The looked-up scheme is passed on without a null check, and
                                    // only its Function access below is null-guarded.
                                    DependenciesCollector.TreatAsSelected(
                                        differences.GetDifferenceFromObject(partitionScheme));
                                    m_DependenciesCollector.AddDependencyForUi(partitionScheme, indexContainer);

                                    if (partitionScheme?.Function != null)
                                    {
                                        DependenciesCollector.TreatAsSelected(
                                            differences.GetDifferenceFromObject(partitionScheme.Function));
                                        m_DependenciesCollector.AddDependencyForUi(partitionScheme.Function,
                                                                                   partitionScheme);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// First collects the schemes that depend on selected, changed partition functions, then
        /// selects tables on the side being deployed whose scheme is itself selected or in that
        /// list.
        /// </summary>
        public void CalculateWorkSetDependencyForPartitionFunctions(Differences differences, bool runOnTwo)
        {
            // Scheme dependencies
            var partitionsSchemesWithSelectedFunctions = new List<PartitionScheme>();
            foreach (var difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.PartitionFunction)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        if (difference.Type != DifferenceType.Unchanged)
                        {
                            // A difference that is not Right has an object in database 1 and one
                            // that is not Left has an object in database 2; a Different function
                            // goes through both branches, so schemes from both sides are
                            // collected.
                            if (difference.Type != DifferenceType.Right)
                            {
                                var functionIn1 = (PartitionFunction)difference.ObjectIn1;
                                partitionsSchemesWithSelectedFunctions.AddRange(functionIn1.DependentPartitionSchemes);
                            }

                            if (difference.Type != DifferenceType.Left)
                            {
                                var functionIn2 = (PartitionFunction)difference.ObjectIn2;
                                partitionsSchemesWithSelectedFunctions.AddRange(functionIn2.DependentPartitionSchemes);
                            }
                        }
                    }
                }
            }

            // Table dependencies
            foreach (var difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.Table)
                {
                    // With runOnTwo only non-Left tables are checked, otherwise only non-Right
                    // tables.
                    if ((runOnTwo && difference.Type != DifferenceType.Left) || (!runOnTwo && difference.Type != DifferenceType.Right))
                    {
                        var tableIn1 = difference.ObjectIn1 as Table;
                        var tableIn2 = difference.ObjectIn2 as Table;

                        if (tableIn1 != null)
                        {
                            SelectTableIfPartitionSchemeOrFunctionSelected(differences, tableIn1, difference,
                                                                           partitionsSchemesWithSelectedFunctions);
                        }

                        if (tableIn2 != null)
                        {
                            SelectTableIfPartitionSchemeOrFunctionSelected(differences, tableIn2, difference,
                                                                           partitionsSchemesWithSelectedFunctions);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The parameter named tableIn1 is used for tables from either side. A selected scheme
        /// takes priority: the table is recorded against the scheme; only otherwise is the scheme
        /// list checked and the table recorded against the scheme's function.
        /// </summary>
        private void SelectTableIfPartitionSchemeOrFunctionSelected(Differences differences, Table tableIn1,
                                                                    Difference d,
                                                                    List<PartitionScheme> partitionsSchemesWithSelectedFunctions)
        {
            if (tableIn1 != null && tableIn1.PartitionScheme != null)
            {
                var diff = differences.GetDifferenceFromObject(tableIn1.PartitionScheme);

                if (diff.Selected || diff.SelectedAsDependency)
                {
                    // It is the table's difference d that is treated as selected, not the
                    // scheme's, since the scheme's selection is what is being followed.
                    DependenciesCollector.TreatAsSelected(d);
                    m_DependenciesCollector.AddDependencyForUi(tableIn1, tableIn1.PartitionScheme);
                }
                else if (partitionsSchemesWithSelectedFunctions.Contains(tableIn1.PartitionScheme))
                {
                    DependenciesCollector.TreatAsSelected(d);
                    m_DependenciesCollector.AddDependencyForUi(tableIn1, tableIn1.PartitionScheme.Function);
                }
            }
        }

        /// <summary>
        /// Selects if any other "related" items should be dropped/recreated. This includes checking for dependent assemblies
        /// also being dropped etc
        /// </summary>
        /// <param name="differences">The differences.</param>
        /// <param name="runOnTwo">if set to <c>true</c> [run on two].</param>
        /// <param name="doTriggers">if set to <c>true</c> also selects based upon an <see cref="ViewTableSuperClass"/>'s
        /// triggers.
        /// </param>
        /// <returns>whether anything was selected.</returns>
        public bool CalculateWorkSetDependencyForToAssemblies(Differences differences, bool runOnTwo, bool doTriggers)
        {
            // Each difference goes through the three checks in a fixed order, and the results are
            // OR-ed, so true means at least one assembly was newly treated as selected in this
            // call.
            var ret = false;
            foreach (var diff in differences)
            {
                ret |= SelectAssembliesFromSelectedClrObjects(differences, runOnTwo, diff);
                ret |= SelectAssembliesFromSelectedDmlClrTriggers(differences, runOnTwo, doTriggers, diff);
                ret |= SelectAssembliesFromSelectedAssemblies(differences, runOnTwo, diff);
            }
            return ret;
        }

        /// <summary>
        /// Follows the CLR assembly graph: on the source side, parents of the assembly are pulled
        /// in; on the target side, its children. Each side is processed only when the difference
        /// type shows an object there for the current direction.
        /// </summary>
        private bool SelectAssembliesFromSelectedAssemblies(Differences differences, bool runOnTwo, Difference d)
        {
            var ret = false;
            if (d.DatabaseObjectType == ObjectType.ClrAssembly)
            {
                if (d.Selected || d.SelectedAsDependency)
                {
                    // With runOnTwo the source is database 1, so a Right-only difference has no
                    // source; without it the source is database 2 and a Left-only difference is
                    // excluded.
                    if ((d.Type != DifferenceType.Right && runOnTwo) || (d.Type != DifferenceType.Left && !runOnTwo))
                    {
                        var source = (runOnTwo ? d.ObjectIn1 : d.ObjectIn2) as ClrAssembly;
                        var parents = source.Database.ClrAssemblyDependenciesGraph.GetParents(source.ID);
                        foreach (var parentId in parents)
                        {
                            // The parent id is used to index the assembly collection of the same
                            // database, so the graph and the collection must share ids.
                            var child = source.Database.Assemblies[parentId];
                            ret |= AddAssemblyDependency(differences, runOnTwo, child, source);
                        }
                    }
                    // The mirror check for the target side: with runOnTwo the target is database
                    // 2, so Left-only differences are skipped.
                    if ((d.Type != DifferenceType.Left && runOnTwo) || (d.Type != DifferenceType.Right && !runOnTwo))
                    {
                        var target = (runOnTwo ? d.ObjectIn2 : d.ObjectIn1) as ClrAssembly;
                        var children = target.Database.ClrAssemblyDependenciesGraph.GetChildren(target.ID);
                        foreach (var childId in children)
                        {
                            var child = target.Database.Assemblies[childId];
                            ret |= AddAssemblyDependency(differences, runOnTwo, child, target);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// When doTriggers is true, each selected table or view has its CLR triggers on both sides
        /// checked, and each trigger's assembly is passed on to AddAssemblyDependency.
        /// </summary>
        private bool SelectAssembliesFromSelectedDmlClrTriggers(Differences differences, bool runOnTwo, bool doTriggers,
                                                                Difference d)
        {
            var ret = false;
            if (doTriggers)
            {
                if (d.Selected || d.SelectedAsDependency)
                {
                    if (d.ObjectIn1 is ViewTableSuperClass || d.ObjectIn2 is ViewTableSuperClass)
                    {
                        var source = d.ObjectIn1 as ViewTableSuperClass;
                        var target = d.ObjectIn2 as ViewTableSuperClass;
                        if (source != null)
                        {
                            foreach (var trigger in source.Triggers)
                            {
                                // Only CLR triggers with an assembly set count; T-SQL triggers
                                // have nothing to follow.
                                if (trigger.CLRObject && trigger.Assembly != null)
                                {
                                    ret |= AddAssemblyDependency(differences, runOnTwo, trigger.Assembly, d.ObjectIn1);
                                }
                            }
                        }
                        if (target != null)
                        {
                            foreach (var trigger in target.Triggers)
                            {
                                if (trigger.CLRObject && trigger.Assembly != null)
                                {
                                    ret |= AddAssemblyDependency(differences, runOnTwo, trigger.Assembly, d.ObjectIn2);
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Looks at selected objects built on a CLR assembly, such as CLR functions or types, and
        /// pulls in the assembly of each side.
        /// </summary>
        private bool SelectAssembliesFromSelectedClrObjects(Differences differences, bool runOnTwo, Difference d)
        {
            var ret = false;
            if (d.Selected || d.SelectedAsDependency)
            {
                if (d.ObjectIn1 is IDependsOnClrAssembly || d.ObjectIn2 is IDependsOnClrAssembly)
                {
                    // the remove types will be dropped after the rebuild, so don't trigger for them
                    if ((runOnTwo && d.ObjectIn1 != null) || (!runOnTwo && d.ObjectIn2 != null))
                    {
                        var source = d.ObjectIn1 as IDependsOnClrAssembly;
                        var target = d.ObjectIn2 as IDependsOnClrAssembly;
                        if (source != null && source.CLRObject && source.Assembly != null)
                        {
                            // Plain assignment is enough here because ret is still false at this
                            // point; the target side then ORs its result in.
                            ret = AddAssemblyDependency(differences, runOnTwo, source.Assembly, source);
                        }
                        if (target != null && target.CLRObject && target.Assembly != null)
                        {
                            ret |= AddAssemblyDependency(differences, runOnTwo, target.Assembly, target);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Treats an assembly as selected only when it exists in the direction being deployed and
        /// is neither selected nor already a dependency; returns true only in that case, which is
        /// what lets callers report whether anything new was added.
        /// </summary>
        private bool AddAssemblyDependency(Differences differences, bool runOnTwo, ClrAssembly assembly, IDatabaseObject dependedOnBy)
        {
            var ret = false;
            var difference = differences.GetDifferenceFromObject(assembly);
            // For example with runOnTwo true, a Right-only assembly or one already Selected
            // returns false and nothing is recorded.
            if (((difference.Type != DifferenceType.Right && runOnTwo) || (difference.Type != DifferenceType.Left && !runOnTwo))
                && !difference.SelectedAsDependency && !difference.Selected)
            {
                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(assembly));
                m_DependenciesCollector.AddDependencyForUi(assembly, dependedOnBy);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Pulls in the message types used by each selected contract, for the contract object on
        /// each side that exists.
        /// </summary>
        public void CalculateWorkSetDependencyForContracts(Differences differences)
        {
            foreach (var difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.Contract)
                    {
                        if (difference.ObjectIn1 != null)
                        {
                            var contract1 = (Contract)difference.ObjectIn1;
                            foreach (var usage in contract1.Usages)
                            {
                                // On database 1's contract, usages whose message type is named
                                // DEFAULT are passed over.
                                if (!(usage.MessageType.Name == "DEFAULT"))
                                {
                                    DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(usage.MessageType));
                                    m_DependenciesCollector.AddDependencyForUi(usage.MessageType, contract1);
                                }
                            }
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            var contract2 = (Contract)difference.ObjectIn2;
                            foreach (var usage in contract2.Usages)
                            {
                                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(usage.MessageType));
                                m_DependenciesCollector.AddDependencyForUi(usage.MessageType, contract2);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// For each selected queue on either side, its activation procedure is pulled in when one
        /// is named and found.
        /// </summary>
        public void CalculateWorkSetDependencyForQueues(Differences differences)
        {
            foreach (var difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.Queue)
                    {
                        if (difference.ObjectIn1 != null)
                        {
                            SelectActivationProc(differences, (Queue)difference.ObjectIn1);
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            SelectActivationProc(differences, (Queue)difference.ObjectIn2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The activation procedure is looked up by name in the queue's own database; a name that
        /// does not resolve adds nothing.
        /// </summary>
        private void SelectActivationProc(Differences differences, Queue q)
        {
            if (q.ActivationProcedure != null)
            {
                var proc = q.Database.StoredProcedures[q.ActivationProcedure];
                if (proc != null)
                {
                    DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(proc));
                    m_DependenciesCollector.AddDependencyForUi(proc, q);
                }
            }
        }

        /// <summary>
        /// For each selected service, on each side that exists, its contracts and queue are pulled
        /// in.
        /// </summary>
        public void CalculateWorkSetDependencyForServices(Differences differences)
        {
            foreach (var difference in differences)
            {
                if (difference.Selected || difference.SelectedAsDependency)
                {
                    if (difference.DatabaseObjectType == ObjectType.Service)
                    {
                        if (difference.ObjectIn1 != null)
                        {
                            SelectContractsAndQueue(differences, (Service)difference.ObjectIn1);
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            SelectContractsAndQueue(differences, (Service)difference.ObjectIn2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every contract of the service is handled in turn, gated by a check over the whole
        /// difference set; the queue is added when set, whatever the contracts did.
        /// </summary>
        private void SelectContractsAndQueue(Differences differences, Service service)
        {
            foreach (var contract in service.Contracts)
            {
                if (differences.Any(x => x.DatabaseObjectType == ObjectType.Contract))
                {
                    DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(contract));
                    m_DependenciesCollector.AddDependencyForUi(contract, service);
                }
            }
            if (service.Queue != null)
            {
                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(service.Queue));
                m_DependenciesCollector.AddDependencyForUi(service.Queue, service);
            }
        }
        /// <summary>
        /// For each selected event notification, on each side that exists, its target service and
        /// parent object are pulled in.
        /// </summary>
        public void CalculateWorkSetDependencyForEventNotifications(Differences differences)
        {
            foreach (var difference in differences)
            {
                if (difference.DatabaseObjectType == ObjectType.EventNotification)
                {
                    if (difference.Selected || difference.SelectedAsDependency)
                    {
                        if (difference.ObjectIn1 != null)
                        {
                            SelectServiceAndQueue(differences, (EventNotification)difference.ObjectIn1);
                        }
                        if (difference.ObjectIn2 != null)
                        {
                            SelectServiceAndQueue(differences, (EventNotification)difference.ObjectIn2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The service is found by bracketing ServiceName and indexing the notification's own
        /// database; a missing service is skipped, but the parent is still checked.
        /// </summary>
        private void SelectServiceAndQueue(Differences differences, EventNotification eventNotification)
        {
            var service = eventNotification.Database.Services[eventNotification.ServiceName.EncloseInSquareBrackets()];
            if (service != null)
            {
                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(service));
                m_DependenciesCollector.AddDependencyForUi(service, eventNotification);
            }
            if (eventNotification.Parent != null)
            {
                DependenciesCollector.TreatAsSelected(differences.GetDifferenceFromObject(eventNotification.Parent));
                // The parent is recorded as depended on by the event notification.
                m_DependenciesCollector.AddDependencyForUi(eventNotification.Parent, eventNotification);
            }
        }

        /// <summary>
        /// Pulls in schemas, roles and users that selected objects rely on through their owner,
        /// trigger or module EXECUTE AS principal, service binding user and permissions. Source and
        /// target databases follow runOnTwo, and only principals that SelectIfAdditional accepts
        /// are taken.
        /// </summary>
        internal void CalculateWorkSetDependencyForUsers(Differences differences, Options options, bool runOnTwo)
        {
            var sourceDb = runOnTwo ? differences.Database1 : differences.Database2;
            var targetDb = runOnTwo ? differences.Database2 : differences.Database1;

            foreach (var diff in differences)
            {
                if (diff.Selected || diff.SelectedAsDependency)
                {
                    var source = runOnTwo ? diff.ObjectIn1 : diff.ObjectIn2;
                    var target = runOnTwo ? diff.ObjectIn2 : diff.ObjectIn1;

                    // For objects that are not themselves authorization objects the Owner value is
                    // read as a schema name; for authorization objects in the else branch it is
                    // read directly as a role or user name.
                    if (!(source is DatabaseObjectWithAuthorization) && !(target is DatabaseObjectWithAuthorization))
                    {   // only cross-check; we handle validation elsewhere

                        // The dbo owner is never followed, so objects owned by dbo bring in no
                        // schema or principal.
                        if (source != null && source.Owner != null && source?.Owner != "dbo")
                        {
                            var schemaIn1 = sourceDb.Schemas[source?.Owner];
                            if (schemaIn1 != null)
                            {
                                // The schema is considered first, then its own owner as a role or
                                // user, since the schema and its owner may both need creating.
                                SelectIfAdditional(schemaIn1, diff, differences, runOnTwo);

                                // schemas can have owners!
                                if (schemaIn1.Owner != null && source?.Owner != "dbo")
                                    SelectRoleOrUser(schemaIn1.Owner, sourceDb, diff, differences, runOnTwo);
                            }
                        }

                        if (target != null && target.Owner != null && target?.Owner != "dbo")
                        {
                            var schemaIn2 = targetDb.Schemas[target?.Owner];
                            if (schemaIn2 != null)
                            {
                                SelectIfAdditional(schemaIn2, diff, differences, runOnTwo);

                                // schemas can have owners!
                                if (schemaIn2.Owner != null && source?.Owner != "dbo")
                                    SelectRoleOrUser(schemaIn2.Owner, targetDb, diff, differences, runOnTwo);
                            }
                        }
                    }
                    else // we have to check for existence of owner object
                    {
                        if (source != null && source.Owner != null && source?.Owner != "dbo")
                        {
                            SelectRoleOrUser(source?.Owner, sourceDb, diff, differences, runOnTwo);
                        }

                        if (target != null && target.Owner != null && target?.Owner != "dbo")
                        {
                            SelectRoleOrUser(target?.Owner, targetDb, diff, differences, runOnTwo);
                        }

                        // A service binding also names a user, read from the source side only,
                        // which is pulled in unless it is dbo.
                        if (diff.DatabaseObjectType == ObjectType.ServiceBinding)
                        {
                            var binding = source as ServiceBinding;
                            if (binding?.UserName != null && binding?.UserName != "dbo")
                            {
                                SelectRoleOrUser(binding.UserName, sourceDb, diff, differences, runOnTwo);
                            }
                        }
                    }

                    switch (diff.DatabaseObjectType)
                    {
                        case ObjectType.Table:
                        case ObjectType.View:
                            // For tables and views, each trigger with EXECUTE AS on the source
                            // object brings in that principal.
                            var objWithTriggers = source as ViewTableSuperClass;
                            if (objWithTriggers != null)
                            {
                                foreach (var trg in objWithTriggers.Triggers)
                                {
                                    if (trg.ExecuteAs != null)
                                        SelectRoleOrUser(trg.ExecuteAs.Name, sourceDb, diff, differences, runOnTwo);
                                }
                            }
                            break;
                        case ObjectType.StoredProcedure:
                        case ObjectType.Function:
                        case ObjectType.AssemblyProcedure:
                        case ObjectType.Queue:
                            // These kinds are expected to expose EXECUTE AS through IExecuteAs;
                            // the as-cast yields null for any that do not, and nothing is done.
                            var obj = source as IExecuteAs;
                            if (obj != null && obj.ExecuteAs != null)
                                SelectRoleOrUser(obj.ExecuteAs.Name, sourceDb, diff, differences, runOnTwo);
                            break;

                        // Defaults and rules have no principal to follow here.
                        case ObjectType.Default:
                            break;
                        case ObjectType.Rule:
                            break;
                    }

                    // Permissions are followed only when neither IgnorePermissions nor IgnoreUsers
                    // is enabled; each grantee on the source and target objects is checked as a
                    // role or user in its own database.
                    if (!options.AreAnyEnabled(Options.IgnorePermissions, Options.IgnoreUsers))
                    {
                        var hasPermissions = source as IHasPermissions;
                        if (hasPermissions != null && hasPermissions.Permissions != null)
                        {
                            foreach (var perm in hasPermissions.Permissions)
                            {
                                SelectRoleOrUser(perm.Principal, sourceDb, diff, differences, runOnTwo);
                            }
                        }

                        var hasPermissions2 = target as IHasPermissions;
                        if (hasPermissions2 != null && hasPermissions2.Permissions != null)
                        {
                            foreach (var perm in hasPermissions2.Permissions)
                            {
                                SelectRoleOrUser(perm.Principal, targetDb, diff, differences, runOnTwo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The name is checked against both roles and users, so if both collections hold the name,
        /// both are considered.
        /// </summary>
        void SelectRoleOrUser(string owner, Database database, Difference dependedOnBy, Differences differences, bool runOnTwo)
        {
            var role = database.Roles[owner];
            if (role != null)
            {
                SelectIfAdditional(role, dependedOnBy, differences, runOnTwo);
            }
            var user = database.Users[owner];
            if (user != null)
            {
                SelectIfAdditional(user, dependedOnBy, differences, runOnTwo);
            }
        }

        /// <summary>
        /// Pulls the object in only when its difference type is Left with runOnTwo true, or Right
        /// with runOnTwo false; for example with runOnTwo true a role that is Unchanged or Right is
        /// left alone.
        /// </summary>
        void SelectIfAdditional(IDatabaseObject objectToSelect, Difference dependedOnBy, Differences differences, bool runOnTwo)
        {
            var difference = differences.GetDifferenceFromObject(objectToSelect);
            if (runOnTwo && difference.Type == DifferenceType.Left
                || (!runOnTwo && difference.Type == DifferenceType.Right))
            {
                DependenciesCollector.TreatAsSelected(difference);
                m_DependenciesCollector.AddDependencyForUi(difference, dependedOnBy);
            }
        }
    }
}
