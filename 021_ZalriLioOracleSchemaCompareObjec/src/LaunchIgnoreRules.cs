/*
 * Removes objects from a loaded schema model when the active filter does not select them, working
 * through one collection at a time: synonyms, tables with their indexes, views, materialized
 * views, queues with their queue tables, jobs and schedules. Most collections go through one
 * generic pass that sends the object names to FilterFolder and drops every object whose name is
 * not returned. Materialized views also get a recursive walk over the dependency graph, which
 * checks each referenced object with IsSkipped and with the selected patterns for its type. That
 * walk keeps its visited list and its recorded skip results in two instance fields, which are
 * reset at the start of each top-level check, so one instance should not run two checks at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel
{
    /// <summary>
    /// Instance state is used only by the dependency walk; the other helpers are static.
    /// </summary>
    public sealed class LaunchIgnoreRules
    {
        /// <summary>
        /// Objects already entered by the recursive walk, so that no node is entered twice and a
        /// dependency cycle cannot recurse forever.
        /// </summary>
        private List<ObjectReference> m_ListObjectReferencesVisited;
        /// <summary>
        /// Each referenced object met during the current walk, paired with its IsSkipped result in
        /// the order it was met; FilterRegexpIsDot, AllObjectsAreExcluded and NoObjectIsFiltered
        /// read these pairs.
        /// </summary>
        private List<KeyValuePair<ObjectReference, bool>> m_ListOfFilteredObjects;

        /// <summary>
        /// Does nothing when there is no filtering source or its filter is inactive. Synonyms and
        /// tables are pruned before materialized views, so the view checks that read db.Synonyms
        /// and db.Tables see the collections already filtered.
        /// </summary>
        public void ApplyIgnoreRules(SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
        {
            if (filteringDataSource == null || !filteringDataSource.IsActiveFilter)
            {
                return;
            }
            // synonyms
            ApplySchemaObjectCollectionIgnoreRules(filteringDataSource, db.Synonyms, ObjectType.Synonym);

            // since there are indexes as well as tables,
            // we have to do more tests
            ApplyTableIgnoreRules(db, filteringDataSource);

            // views
            ApplySchemaObjectCollectionIgnoreRules(filteringDataSource, db.Views, ObjectType.View);

            // materialized views
            ApplyMaterializedViewIgnoreRules(db, filteringDataSource);

            // QueueTable/Queue
            ApplyQueueTableIgnoreRules(db, filteringDataSource);

            // Jobs
            ApplySchemaObjectCollectionIgnoreRules(filteringDataSource, db.Jobs, ObjectType.Job);

            // Schedule
            ApplySchemaObjectCollectionIgnoreRules(filteringDataSource, db.Schedules, ObjectType.Schedule);

        }

        /// <summary>
        /// Sends every name, with an empty folder and the type name, to FilterFolder and removes
        /// any object whose name is missing from the result; with names A, B, C and a result of A,
        /// C, only B is removed. Contains on the string array compares names exactly, including
        /// case.
        /// </summary>
        static void ApplySchemaObjectCollectionIgnoreRules<T>(IFilteringDataSource filteringDataSource,
                                                              SchemaObjectCollection<T> schemaObjectCollection,
                                                              ObjectType objectType)
            where T : ISchemaObject
        {
            IEnumerable<string> objectNames = schemaObjectCollection.Select(x => x.Name);
            string[] filteredObjects = filteringDataSource.FilterFolder(objectNames.ToArray(), "", objectType.ToString());

            foreach (T obj in schemaObjectCollection.Where(x => !filteredObjects.Contains(x.Name)))
            {
                schemaObjectCollection.Remove(obj);
            }
        }

        /// <summary>
        /// Each index is judged by the name of its parent table, filtered as a Table, so an index
        /// is removed when its table's name is not selected, whatever the index's own name.
        /// </summary>
        static void ApplyTableIgnoreRules(SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
        {
            ApplySchemaObjectCollectionIgnoreRules(filteringDataSource, db.Tables, ObjectType.Table);

            // One name is produced per index, so a table with three indexes appears three times in
            // the array.
            IEnumerable<string> indexedTableNames = db.Indexes.Select(x => x.Parent.Name);
            string[] filteredTables = filteringDataSource.FilterFolder(indexedTableNames.ToArray(), "", ObjectType.Table.ToString());
            var orphanedIndexes = db.Indexes.Where(x => !filteredTables.Contains(x.Parent.Name));

            foreach (IIndex index in orphanedIndexes)
            {
                db.Indexes.Remove(index);
            }
        }

        /// <summary>
        /// Removes a view when its name is not selected, or when the dependency walk returns true
        /// and existMasterName also holds.
        /// </summary>
        void ApplyMaterializedViewIgnoreRules(SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
        {
            Dependencies mvDependencies = db.Dependencies;

            IEnumerable<string> names = db.MaterializedViews.Select(x => x.Name);
            var filteredMvs = filteringDataSource.FilterFolder(names.ToArray(), "", ObjectType.MaterializedView.ToString());
            foreach (var mv in db.MaterializedViews)
            {
                var mvRef = new ObjectReference(mv);
                bool isFiltered = filteredMvs.Contains(mv.Name);
                // check if there is dependency structure
                bool existMasterOwner = string.IsNullOrEmpty(mv.MasterOwner);
                // When existMasterOwner is false, this needs a dependency with the view on the
                // referencing side; when it is true, it needs MasterName to be empty and at least
                // one dependency to exist anywhere in the model.
                bool existMasterName = mvDependencies.Any(x => (x.Referencing == mvRef && !existMasterOwner) ||
                                                               (string.IsNullOrEmpty(mv.MasterName) && existMasterOwner));
                // Runs for every view, selected or not, and each call resets the walk state.
                bool checkResult = CheckIgnoreRulesForDependentObjects(mvRef, mvDependencies, filteringDataSource, db);
                if (!isFiltered || (checkResult && existMasterName))
                {
                    // remove filtered mv
                    db.MaterializedViews.Remove(mv);
                }
            }
        }        

        /// <summary>
        /// Queues are checked against the selected queue-table names before the queue tables
        /// themselves are filtered, so a queue whose table name is not selected is dropped even
        /// while that table is still in the model.
        /// </summary>
        static void ApplyQueueTableIgnoreRules(SchemaCompareDatabase db, IFilteringDataSource filteringDataSource)
        {
            IEnumerable<string> names = db.Queues.Select(x => x.QueueTable.Name);
            var filteredQueueTables = filteringDataSource.FilterFolder(names.ToArray(), "", ObjectType.QueueTable.ToString());

            foreach (var queue in db.Queues.Where(x => !filteredQueueTables.Contains(x.QueueTable.Name)))
            {
                db.Queues.Remove(queue);
            }

            ApplySchemaObjectCollectionIgnoreRules(filteringDataSource, db.QueueTables, ObjectType.QueueTable);
        }

        /// <summary>
        /// Clears both walk fields and then starts from objRef; true means some branch of the walk
        /// decided the object should be removed.
        /// </summary>
        bool CheckIgnoreRulesForDependentObjects(ObjectReference objRef, Dependencies dependencies, IFilteringDataSource filteringDataSource, SchemaCompareDatabase db)
        {
            m_ListObjectReferencesVisited = new List<ObjectReference>();
            m_ListOfFilteredObjects = new List<KeyValuePair<ObjectReference, bool>>();
            return CheckIgnoreRulesForDependentObjectsRecursively(objRef, dependencies, filteringDataSource, db);
        }

        /// <summary>
        /// Depth-first: the first dependency whose checks return true or false ends the whole walk
        /// with that value; when no dependency decides, the result is false.
        /// </summary>
        bool CheckIgnoreRulesForDependentObjectsRecursively(ObjectReference objRef, Dependencies dependencies, IFilteringDataSource filteringDataSource, SchemaCompareDatabase db)
        {
            // Marked as visited before its dependencies are read, so a path leading back here is
            // not entered again.
            m_ListObjectReferencesVisited.Add(objRef);
            // dependencies contain all types 
            //  get where exist referenced object
            var referencedList = dependencies
                .Where(x => x.Referencing == objRef &&
                            (x.Referencing.Name != x.Referenced.Name ||
                             (x.Referencing.Name == x.Referenced.Name && x.Referencing.Schema != x.Referenced.Schema))).ToArray();
            // referencedList holds the dependencies with objRef on the referencing side, leaving
            // out any whose referenced object has the same name and schema; the same name in
            // another schema is kept.
            foreach (var dep in referencedList)
            {                
                ObjectReference objRefDep = dep.Referenced;
                // The skip result is recorded for every referenced object before any special case
                // can return, so later helpers see all objects met so far.
                bool isFilteredDepObject = filteringDataSource.IsSkipped(objRefDep.ObjectType.ToString(),
                                                                  objRefDep.Name);
                m_ListOfFilteredObjects.Add(new KeyValuePair<ObjectReference, bool>(objRefDep, isFilteredDepObject));
                bool skipStandardTest = false;
                // special test for mv + synonyms
                if (dep.Referencing.ObjectType == ObjectType.MaterializedView)
                {                    
                    // for mv - check mv master-detail or synonyms
                    if (objRefDep.ObjectType == ObjectType.Synonym)
                    {
                        // ExistSyn: the synonym is still present, by name and schema.
                        // MvWithMasterName: the first view whose MasterName equals the synonym's
                        // name. CurrentMv: the view on the referencing side. All comparisons
                        // ignore case under the current culture.
                        var designatedObjects = new
                                                {
                                                    ExistSyn = db.Synonyms.Any(x => CompareStrings(x.Name, dep.Referenced.Name) &&
                                                                                    CompareStrings(x.Schema, dep.Referenced.Schema)),
                                                    MvWithMasterName = db.MaterializedViews.FirstOrDefault(x => CompareStrings(x?.MasterName, dep.Referenced.Name)),
                                                    CurrentMv = db.MaterializedViews.FirstOrDefault(x => CompareStrings(x?.Name, dep.Referencing.Name) &&
                                                                                                         CompareStrings(x?.Schema, dep.Referencing.Schema))
                                                };

                        // True when another dependency of the same object points to the current
                        // view's master owner and master name.
                        bool nextDependencies = referencedList.Any(x => CompareStrings(x.Referenced.Name, designatedObjects.CurrentMv?.MasterName) &&
                                                                        CompareStrings(x.Referenced.Schema, designatedObjects.CurrentMv?.MasterOwner));
                        // When the synonym is present, the walk returns false only if no view
                        // names it as master and it is skipped; otherwise the standard test is
                        // bypassed and the walk may recurse into the synonym.
                        if (designatedObjects.ExistSyn)
                        {
                            if (designatedObjects.MvWithMasterName == null && isFilteredDepObject)
                            {
                                return false;
                            }
                            skipStandardTest = true;
                        }
                        else if (designatedObjects.MvWithMasterName == null &&
                                 isFilteredDepObject && !(nextDependencies && isFilteredDepObject))
                        {
                            // The condition reduces to skipped and no next dependency; for
                            // example, a missing, skipped synonym that no view names as master,
                            // with nextDependencies false, lands here.
                            skipStandardTest = true;
                        }
                        else
                        {
                            // Every other synonym case ends the walk with true, for example when
                            // some view has the synonym's name as its master.
                            return true;
                        }
                    }
                    else if (objRefDep.ObjectType == ObjectType.MaterializedView)
                    {
                        // existDep is true when the referenced view itself depends on something.
                        bool existDep = ExistDependency(dependencies, dep.Referenced);
                        IMaterializedView currMv = GetMaterializedView(db, dep.Referencing.Schema, dep.Referencing.Name);
                        IMaterializedView nextMv = GetMaterializedView(db, dep.Referenced.Schema, dep.Referenced.Name);
                        // The master reference is typed as MaterializedView and built from the
                        // current view's master owner and name; existMvDep is true when that
                        // master has dependencies of its own.
                        var masterTable = new ObjectReference(ObjectType.MaterializedView, currMv?.MasterOwner, currMv?.MasterName);
                        bool existMvDep = ExistDependency(dependencies, masterTable);

                        // True only when a table with the view's schema and name exists and is not
                        // skipped.
                        bool isTableFiltered = TableExistAndCouldBeFiltered(db, currMv?.Schema, currMv?.Name, filteringDataSource);
                        bool isDepTableFiltered = TableExistAndCouldBeFiltered(db, nextMv?.Schema, nextMv?.Name, filteringDataSource);

                        if (string.IsNullOrEmpty(currMv?.MasterName) && isFilteredDepObject)
                        {
                            // if MView1 [primary key](Literal Refesh), MView2 [primary key](Literal Refesh) and MView2 is filtered
                            return true;
                        }

                        // An unknown current view, or a skipped referenced view, ends the walk
                        // with true.
                        if (currMv == null || isFilteredDepObject)
                        {
                            return true;
                        }

                        // Only prebuilt views can yield true here; see
                        // MaterializedViewCouldBeFiltered.
                        var checkMvCouldBeFiltered = MaterializedViewCouldBeFiltered(currMv, 
                                                                    isTableFiltered,
                                                                    isDepTableFiltered,
                                                                    existDep,
                                                                    existMvDep);

                        if (checkMvCouldBeFiltered)
                        {
                            return true;
                        }

                        // A pattern containing a dot, or patterns that match none of the recorded
                        // names, end the walk with false.
                        if (FilterRegexpIsDot(filteringDataSource) || 
                            AllObjectsAreExcluded(filteringDataSource))
                        {
                            return false;
                        }

                        // With nothing skipped so far and no outgoing dependency, a view without a
                        // master name ends the walk with true.
                        if (NoObjectIsFiltered(m_ListOfFilteredObjects) && !existDep)
                        {
                            if (string.IsNullOrEmpty(currMv?.MasterName))
                            {
                                return true;
                            }
                        }

                        // Without outgoing dependencies the walk ends with false; with them, the
                        // standard test is bypassed and the walk recurses into the referenced
                        // view.
                        if (!existDep)
                        {
                            return false;
                        }
                        skipStandardTest = true;
                    }
                }

                // standard test
                if (!skipStandardTest && isFilteredDepObject)
                {
                    // A skipped referenced object decides the walk unless a special case above
                    // bypassed this test.
                    return true;
                }

                // recurse only in case when Referenced (child) node is not Table
                // we have collection of indexes and columns in memory
                // due of it we do not need recurse for Tables
                if (dep.Referenced.ObjectType != ObjectType.Table)
                {
                    // Tables are never entered, and a node that was already visited is not entered
                    // twice; a false result from a child lets the loop go on to the next
                    // dependency.
                    if (!m_ListObjectReferencesVisited.Contains(objRefDep))
                    {
                        if (CheckIgnoreRulesForDependentObjectsRecursively(objRefDep, dependencies, filteringDataSource, db))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True only when no recorded object was skipped and some selected pattern for a recorded
        /// object's type contains a literal dot; for example, the pattern SCOTT.* gives true.
        /// </summary>
        private bool FilterRegexpIsDot(IFilteringDataSource filteringDataSource)
        {
            var dotPattern = new Regex(@"\.");
            if (NoObjectIsFiltered(m_ListOfFilteredObjects))
            {
                foreach (KeyValuePair<ObjectReference, bool> objRef in m_ListOfFilteredObjects)
                {
                    IList<string> listRegExp = ListOfRegexp(filteringDataSource, objRef);
                    if (listRegExp.Any())
                    {
                        if (listRegExp.Any(r=> dotPattern.IsMatch(r)))
                        {
                            return true;
                        }   
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Tests every selected pattern for each recorded object's type against that object's name,
        /// ignoring case. The result is true when no pattern matches, including when there are no
        /// patterns or no recorded objects; for example, the name EMP_MV with the pattern ^DEPT
        /// gives true.
        /// </summary>
        private bool AllObjectsAreExcluded(IFilteringDataSource filteringDataSource)
        {
            var filteredOrExcludedObjects = new List<KeyValuePair<string, bool>>();
            foreach(KeyValuePair<ObjectReference, bool>  objRef in m_ListOfFilteredObjects)
            {
                IList<string> listRegExp = ListOfRegexp(filteringDataSource, objRef);
                if (listRegExp.Any())
                {
                    filteredOrExcludedObjects.AddRange(listRegExp.Select(regexp => new KeyValuePair<string, bool>(objRef.Key.Name,
                                                                                                                        Regex.IsMatch(objRef.Key.Name,
                                                                                                                                        regexp,
                                                                                                                                        RegexOptions.IgnoreCase))).ToList());
                }
            }

            return NoObjectIsFiltered(filteredOrExcludedObjects);
        }

        /// <summary>
        /// A type with no entry, or with a null entry, yields an empty list.
        /// </summary>
        private static IList<string> ListOfRegexp(IFilteringDataSource filteringDataSource, KeyValuePair<ObjectReference, bool> objRef)
        {
            filteringDataSource.SelectedObjectsList.TryGetValue(objRef.Key.ObjectType.ToString(), out IList<string> regExpList);
            return regExpList ?? new List<string>();
        }

        /// <summary>
        /// True when no pair has the value true, and true for an empty sequence.
        /// </summary>
        static bool NoObjectIsFiltered<T>(IEnumerable<KeyValuePair<T, bool>> dictionary)
        {
            return dictionary.All(x => !x.Value);
        }

        /// <summary>
        /// Ignores case under the current culture; two nulls are equal, and null never equals a
        /// non-null string.
        /// </summary>
        static bool CompareStrings(string a, string b)
        {
            return string.Equals(a, b, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// False when no table with that schema and name exists; otherwise the result depends only
        /// on IsSkipped for the name, without the schema.
        /// </summary>
        static bool TableExistAndCouldBeFiltered(SchemaCompareDatabase db, string schema, string name, IFilteringDataSource filteringDataSource)
        {
            if (!db.Tables.TryGetValue(schema, name, out ITable table))
            {
                return false;
            }
            return !filteringDataSource.IsSkipped(ObjectType.Table.ToString(), name);
        }

        static IMaterializedView GetMaterializedView(SchemaCompareDatabase db, string schema, string name)
        {
            if (!db.MaterializedViews.TryGetValue(schema, name, out IMaterializedView mv))
            {
                return null;
            }
            return mv;
        }

        /// <summary>
        /// True when right appears on the referencing side of any dependency, that is, when right
        /// itself depends on something.
        /// </summary>
        static bool ExistDependency(Dependencies dependencies, ObjectReference right)
        {
            return dependencies.Any(x => x.Referencing == right);
        }

        /// <summary>
        /// Only a prebuilt view can give true: when either dependency is missing, the result is
        /// true unless both tables exist and are not skipped. For example, prebuilt, existNextDep
        /// false, tb true and depTb false gives true.
        /// </summary>
        static bool MaterializedViewCouldBeFiltered(IMaterializedView mv, bool tb, bool depTb, bool existNextDep, bool existMvDep)
        {
            if (mv.BuildMode == MaterializedViewBuildMode.Prebuilt)
            {
                if (!existNextDep || !existMvDep)
                {
                    return !tb || !depTb;
                }
            }
            return false;
        }
    }
}
