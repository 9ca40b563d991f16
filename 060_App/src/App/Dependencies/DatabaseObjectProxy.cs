/*
 * Keeps a project-side mirror of the engine's dependency graph. DatabaseObjectProxies wraps engine
 * objects in DatabaseObjectProxy instances, indexes them three ways, and holds a multimap of
 * DependencyProxy edges keyed by dependency-viewer ID. Objects are added first, optionally leaving
 * constraints out when foreign keys are compressed. LinkDependencies or RebuildDependencies then
 * has each proxy build its public incoming and outgoing lists from the wrapped object's real
 * dependencies, folding constraint objects into direct edges when compressed. One edge proxy is
 * shared by the lists of both endpoints and registered in the multimap, so removal goes through
 * RemoveDependency, which unlinks it from all three; ValidateProxies compares the result with the
 * engine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using App.Core;
using App.Diagram;
using Compression;
using Dependencies;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DependencyViewer.UI.Projects;

namespace App.Dependencies
{
    /// <summary>
    /// Keeps three views of the same proxies in step: m_list for enumeration and the ICollection
    /// members, and two hash tables for lookup by engine object or by ID. Add and Remove update all
    /// three together. Edge proxies are held separately in the dependencies multimap and are also
    /// referenced from the endpoint proxies' public lists.
    /// </summary>
    class DatabaseObjectProxies : IEnumerable, ICollection
    {
        /// <summary>
        /// Insertion-ordered list of proxies that enumeration, Count and CopyTo read from; it must
        /// hold exactly the proxies present in the two hash tables.
        /// </summary>
        private readonly ArrayList m_list = new ArrayList();
        // Map of engine dependency ID to dependency proxies.
        protected MultiValueMap dependencies = new MultiValueMap();
        // Map of engine object ID to database object proxy.
        private readonly Hashtable proxiesById = new Hashtable();
        // Map of engine object to database object proxy.
        protected Hashtable proxiesByObject = new Hashtable();
        /// <summary>
        /// Format patterns for the error messages reported by GetOrCreateDependency and
        /// ValidateProxies.
        /// </summary>
        private static readonly ResourceStrings s_labels = AppHost.CreateResourceStrings("Data.DatabaseObjectProxies");
        public IEnumerator GetEnumerator()
        {
            return m_list.GetEnumerator();
        }
        /// <summary>
        /// Wraps each object that has no proxy yet in a new DatabaseObjectProxy, appends it to the
        /// caller's proxiesAdded list and registers it through Add. With compressFKeys, indexes,
        /// foreign keys and check constraints get no proxy, so they can later be folded into edges;
        /// without it they are added like any other object. Objects already present are skipped
        /// before Add, which would throw on them. No edges are linked here; that is done by
        /// LinkDependencies or RebuildDependencies.
        /// </summary>
        public void AddObjects(ICollection objects, bool compressFKeys, IList proxiesAdded)
        {
            foreach (IDependencyObject obj in objects)
            {
                // only add if not already added and not a subobject (like fkey or index)
                // depending on state of compressFKeys (if not compressed show all)
                if (GetProxy(obj) == null && (!compressFKeys || !DatabaseObjectProxy.IsConstraintObject(obj)))
                {
                    DatabaseObjectProxy proxy = new DatabaseObjectProxy(obj);
                    proxiesAdded.Add(proxy);
                    Add(proxy);
                }
            }
        }
        /// <summary>
        /// Remove its proxies from the collection.
        /// Assumes that none of the real objects have changed since we last synchronised the collection with the engine.
        /// </summary>
        public void RemoveObjects(ICollection objects)
        {
            // Each object is looked up by reference in proxiesByObject; one without a proxy yields
            // null, which Remove ignores.
            foreach (IDependencyObject obj in objects)
            {
                RemoveObject(obj);
            }
        }

        /// <summary>
        /// Removes proxies from the collection if their real object is no longer recognised by the engine.
        /// </summary>
        public void RemoveUnrecognisedObjects(DependencyViewerEngine engine)
        {
            // Objects are collected first and removed after the loop, because removing while
            // enumerating proxiesByObject would change the Hashtable under its enumerator, which
            // throws.
            ArrayList proxiesToRemove = new ArrayList();

            foreach (DictionaryEntry de in proxiesByObject)
            {
                IDependencyObject obj = (IDependencyObject)de.Key;

                // The key is the wrapped engine object; a null engine lookup by its own ID marks
                // it as no longer known.
                if (engine.GetById(obj.DependencyViewerID) == null)
                {
                    proxiesToRemove.Add(obj);
                }
            }

            RemoveObjects(proxiesToRemove);
        }
        /// <summary>
        /// Removes the connections from the collection that involve any of the given objects.
        /// </summary>
        public void RemoveDependenciesInvolving(IList except)
        {
            // Despite its name, except is the set of objects whose edges are dropped. Edges are
            // gathered before any removal, because RemoveDependency edits the same incoming and
            // outgoing lists being enumerated here.
            ArrayList dependenciesToRemove = new ArrayList();

            foreach (DatabaseObjectProxy dop in m_list)
            {
                foreach (DependencyProxy dependency in dop.IncomingDependencies)
                {
                    DatabaseObjectProxy source = (DatabaseObjectProxy)dependency.Source;
                    DatabaseObjectProxy target = (DatabaseObjectProxy)dependency.Target;
                    // Checking dependency.Real as well catches compressed edges, whose Real is a
                    // constraint object rather than an engine dependency, so removing a constraint
                    // also drops the edges it was folded into.
                    if (except.Contains(source.Real) || except.Contains(target.Real) || except.Contains(dependency.Real))
                    {
                        dependenciesToRemove.Add(dependency);
                    }
                }

                foreach (DependencyProxy dependency in dop.OutgoingDependencies)
                {
                    DatabaseObjectProxy source = (DatabaseObjectProxy)dependency.Source;
                    DatabaseObjectProxy target = (DatabaseObjectProxy)dependency.Target;
                    if (except.Contains(source.Real) || except.Contains(target.Real) || except.Contains(dependency.Real))
                    {
                        dependenciesToRemove.Add(dependency);
                    }
                }
            }

            RemoveDependencies(dependenciesToRemove);
        }
        /// <summary>
        /// Removes every proxy whose object is an index, foreign key or check constraint, and every
        /// edge flagged IsaConstraint. Each removed item is recorded once in the caller's
        /// proxiesRemoved or dependenciesRemoved list; the Contains guard matters because an edge
        /// is met from both of its endpoints. Edges are removed before proxies.
        /// </summary>
        public void RemoveConstraints(IList proxiesRemoved, IList dependenciesRemoved)
        {
            ArrayList objectsToRemove = new ArrayList();
            ArrayList dependenciesToRemove = new ArrayList();

            foreach (DatabaseObjectProxy dop in m_list)
            {
                // add its proxy to list to remove it (gets removed later)
                if(dop.IsaConstraint)
                {
                    objectsToRemove.Add(dop);
                    if (!proxiesRemoved.Contains(dop))
                        proxiesRemoved.Add(dop);
                }

                foreach (DependencyProxy dependency in dop.IncomingDependencies)
                {
                    if (dependency.IsaConstraint)
                    {
                        dependenciesToRemove.Add(dependency);
                        if (!dependenciesRemoved.Contains(dependency))
                            dependenciesRemoved.Add(dependency);
                    }
                }
                foreach (DependencyProxy dependency in dop.OutgoingDependencies)
                {
                    if (dependency.IsaConstraint)
                    {
                        dependenciesToRemove.Add(dependency);
                        if (!dependenciesRemoved.Contains(dependency))
                            dependenciesRemoved.Add(dependency);
                    }
                }
            }

            RemoveDependencies(dependenciesToRemove);

            // delay removing since removing a proxy also removes its dependencies from the collections being enumerated
            foreach (DatabaseObjectProxy dop in objectsToRemove)
                this.Remove(dop);
        }
        /// <summary>
        /// Clears all dependencies and rebuilds them depending on whether it is a compressed view or not.
        /// </summary>
        public void RebuildDependencies(bool compressFKeys, DependencyViewerEngine engine)
        {
            // Clearing first matters because LinkDependencies only adds. Edges built under the
            // other compressFKeys setting would otherwise stay in the lists and the multimap.
            ClearDependencies();
            LinkDependencies(compressFKeys, engine);
        }
        /// <summary>
        /// Builds the public dependencies of every proxy and updates its index and check constraint counts.
        /// </summary>
        public void LinkDependencies(bool compressFKeys, DependencyViewerEngine engine)
        {
            // Each proxy builds both its incoming and outgoing lists, so every edge is visited
            // once from each endpoint. AddDependency's lookup lets the second visit reuse the
            // proxy made on the first. Counts come from the wrapped object's real dependencies and
            // do not depend on compressFKeys.
            foreach (DatabaseObjectProxy proxy in m_list)
            {
                proxy.BuildDependencies(compressFKeys, this, engine);

                // updates the public index/check constraint counts
                proxy.UpdateCounts();
            }
        }
        /// <summary>
        /// Despite the name, this creates a new DependencyProxy on every call and adds it to the
        /// multimap under the identity's ID; finding an existing one is left to callers such as
        /// AddDependency. When the identity is an engine IDependency, an unknown dependency, source
        /// or target ID is reported as an error, but the proxy is still created. When it is a
        /// constraint object representing a compressed edge, no engine check is made.
        /// </summary>
        public DependencyProxy GetOrCreateDependency(IHasDependencyId dependency, IDependencyObject best1, IDependencyObject best2, DependencyViewerEngine engine)
        {
            // check that the engine knows about what gets added
            if (dependency is IDependency)
            {
                IDependency cfgD = (IDependency)dependency;
                if (engine.GetDependencyById(cfgD.DependencyViewerID) == null)
                    AppHost.AddErrorMessage(string.Format(s_labels["Error.EngineDoesNotRecogniseDependency"], cfgD.DependencyViewerID), null, null);
                if(cfgD.Source != null && engine.GetById(cfgD.SourceDependencyViewerID) == null)
                    AppHost.AddErrorMessage(string.Format(s_labels["Error.EngineDoesNotRecogniseSourceObject"], cfgD.Source.ObjectTypeString, cfgD.Source.ServerName, cfgD.Source.DatabaseName, cfgD.Source.ShortName, cfgD.DependencyViewerID), null, null);
                if (cfgD.Target != null && engine.GetById(cfgD.TargetDependencyViewerID) == null)
                    AppHost.AddErrorMessage(string.Format(s_labels["Error.EngineDoesNotRecogniseTargetObject"], cfgD.Target.ObjectTypeString, cfgD.Target.ServerName, cfgD.Target.DatabaseName, cfgD.Target.ShortName, cfgD.DependencyViewerID), null, null);
            }

            // add new one
            DependencyProxy cD = DependencyProxy.Create(dependency, best1, best2);
            dependencies.Add(dependency.DependencyViewerID, cD);
            return cD;
        }
        public void RemoveDependency(DependencyProxy rD)
        {
            // This unlinking reads Source and Target to reach the endpoint proxies' lists, so it
            // runs before ClearEndpoints is called below.
            if (rD.Source != null)
            {
                DatabaseObjectProxy proxy = (DatabaseObjectProxy)rD.Source;
                for (int i = 0; i < proxy.PublicOutgoingDependencies.Count; i++)
                {
                    // The cast to object forces a reference comparison, so only this exact edge
                    // proxy is taken out.
                    if ((object)proxy.PublicOutgoingDependencies[i] == rD)
                        proxy.PublicOutgoingDependencies.RemoveAt(i);
                }
            }
            if (rD.Target != null)
            {
                DatabaseObjectProxy proxy = (DatabaseObjectProxy)rD.Target;
                for (int i = 0; i < proxy.PublicIncomingDependencies.Count; i++)
                {
                    if ((object)proxy.PublicIncomingDependencies[i] == rD)
                        proxy.PublicIncomingDependencies.RemoveAt(i);
                }
            }

            // remove from lists/hash maps
            rD.ClearEndpoints();
            // The edge leaves the multimap under the ID of its Real. For ordinary edges that is
            // the dependency; for compressed edges it is the constraint object.
            dependencies.Remove(rD.Real.DependencyViewerID, rD);
        }
        public void RemoveDependencies(IEnumerable dependenciesToRemove)
        {
            foreach (DependencyProxy cD in dependenciesToRemove)
                RemoveDependency(cD);
        }
        public void ClearDependencies()
        {
            ArrayList dependenciesToRemove = new ArrayList();

            // Edges are copied out of the multimap first, because RemoveDependency removes entries
            // from it. Null value lists are skipped.
            foreach (DictionaryEntry de in dependencies)
            {
                IList list = (IList)de.Value;
                if (list != null)
                    foreach (DependencyProxy cD in list)
                        dependenciesToRemove.Add(cD);
            }

            RemoveDependencies(dependenciesToRemove);
        }
        public void Add(DatabaseObjectProxy proxy)
        {
            // Both checks run before anything changes, so a rejected proxy leaves the collection
            // untouched. Two distinct objects sharing one ID are also rejected, which keeps
            // GetProxyById unambiguous.
            if (proxiesByObject[proxy.Real] != null)
                throw new InvalidOperationException("DatabaseObjectProxies.Add.DuplicateDatabaseObject");

            if (proxiesById[proxy.Real.DependencyViewerID] != null)
                throw new InvalidOperationException("DatabaseObjectProxies.Add.DuplicateID");

            m_list.Add(proxy);
            proxiesByObject[proxy.Real] = proxy;
            proxiesById[proxy.Real.DependencyViewerID] = proxy;
        }
        public void RemoveObject(IDependencyObject obj)
        {
            DatabaseObjectProxy proxy = (DatabaseObjectProxy)proxiesByObject[obj];
            Remove(proxy);
        }
        public void Remove(DatabaseObjectProxy proxy)
        {
            // Null is accepted so RemoveObject can pass on a failed lookup without checking it.
            if (proxy == null)
                return;

            // remove all dependencies
            ArrayList objs = new ArrayList();
            objs.Add(proxy.Real);
            // RemoveDependenciesInvolving walks m_list, so the proxy must still be in it for edges
            // held only in its own lists, such as a self-referencing edge, to be found. It also
            // removes edges whose Real is this object.
            RemoveDependenciesInvolving(objs);

            m_list.Remove(proxy);
            proxiesByObject.Remove(proxy.Real);
            proxiesById.Remove(proxy.Real.DependencyViewerID);
        }
        /// <summary>
        /// Compare to the dependency viewer engine to confirm we are in sync.  Return error messages if not in sync.
        /// </summary>
        /// <param name="engine"></param>
        /// <returns></returns>
        public IList<string> ValidateProxies(DependencyViewerEngine engine)
        {
            // Messages are returned and also posted through AppHost.AddErrorMessage at the end; an
            // empty list means no mismatch was found.
            IList<string> messages = new List<string>();
            string message;

            // check the proxies
            foreach (DictionaryEntry entry in proxiesById)
            {
                DatabaseObjectProxy proxy = (DatabaseObjectProxy)entry.Value;
                // A proxy's ID is its wrapped object's ID, the same key it is stored under.
                if (engine.GetById(proxy.DependencyViewerID) == null)
                {
                    message = string.Format(s_labels["Error.ObjectIDNoLongerRecognisedByEngine"], proxy.DebugName);
                    messages.Add(message);
                }
            }
            // check the dependency proxies
            foreach (DictionaryEntry entry in dependencies)
            {
                IList list = (IList)entry.Value;
                if (list != null)
                {
                    foreach (DependencyProxy cD in list)
                    {
                        // Edge proxies come in two kinds: ordinary ones whose Real is an
                        // IDependency, checked against the engine's dependencies, and compressed
                        // ones whose Real is a constraint object, checked against the engine's
                        // objects.
                        if (cD.Real is IDependency)
                        {
                            if (engine.GetDependencyById(cD.DependencyViewerID) == null)
                            {
                                message = string.Format(s_labels["Error.DependencyIDNoLongerRecognisedByEngine"], cD.DebugName);
                                messages.Add(message);
                            }
                        }
                        else if (cD.Real is IDependencyObject)
                        {
                            if (engine.GetById(cD.DependencyViewerID) == null)
                            {
                                message = string.Format(s_labels["Error.ObjectIDNoLongerRecognisedByEngine"], cD.DebugName);
                                messages.Add(message);
                            }
                        }
                    }
                }
            }

            // new objects added by engine not recognised by project - should always be in the proxy map
            ArrayList objectsFromEngine = new ArrayList();
            // Dependencies are gathered from each object's own incoming and outgoing lists and
            // deduplicated by Contains, so an edge seen from both ends is listed once.
            ArrayList dependenciesFromEngine = new ArrayList();
            foreach (IServer server in engine.Network.Servers)
            {
                foreach (IDatabase database in server.Databases)
                {
                    objectsFromEngine.AddRange(database.DatabaseObjects);
                    foreach (IDependencyObject obj in database.DatabaseObjects)
                    {
                        if (!objectsFromEngine.Contains(obj))
                            objectsFromEngine.Add(obj);

                        // need to get this off the objects - the engine's network doesnt necessarily contain all dependencies
                        foreach (IDependency rD in obj.IncomingDependencies)
                        {
                            if(!dependenciesFromEngine.Contains(rD))
                                dependenciesFromEngine.Add(rD);
                        }
                        foreach (IDependency rD in obj.OutgoingDependencies)
                        {
                            if (!dependenciesFromEngine.Contains(rD))
                                dependenciesFromEngine.Add(rD);
                        }
                    }
                }
            }
            // Unresolved references are checked as objects alongside the database objects.
            objectsFromEngine.AddRange(engine.GetUnresolvedReferenceKeys());

            foreach (IDependencyObject obj in objectsFromEngine)
            {
                // An object counts as known if it has a proxy, or if some edge is keyed by its ID,
                // which is the case for a constraint folded into edges. FindDependency with -1 for
                // both ends accepts any edge under that key. Indexes and check constraints are
                // excused because compression can drop them without leaving any edge.
                if (!ContainsObject(obj) && FindDependency(obj.DependencyViewerID, -1, -1) == null)
                {
                    bool okay = false;
                    if (DatabaseObjectProxy.IsIndexOrCheckConstraint(obj))
                        okay = true;
                    if (!okay)
                    {
                        message = string.Format(s_labels["Error.NoProxyForEngineObject"], obj.DependencyViewerID, obj.ServerName, obj.DatabaseName, obj.ShortName);
                        messages.Add(message);
                    }
                }
            }

            // new dependencies added by engine not recognised by project
            foreach (IDependency rD in dependenciesFromEngine)
            {
                // Reported only when all three lookups fail. Example with compression: a foreign
                // key object with ID 30 lies between tables 10 and 20, and an engine dependency
                // runs from 10 to 30. FindDependency with that dependency's ID, 10 and 30 fails
                // because 30 has no proxy. FindDependency(30, -1, -1), however, finds the
                // compressed edge keyed by the constraint, so no message results.
                if (FindDependency(rD.DependencyViewerID, rD.SourceDependencyViewerID, rD.TargetDependencyViewerID) == null && FindDependency(rD.SourceDependencyViewerID, -1, -1) == null && FindDependency(rD.TargetDependencyViewerID, -1, -1) == null)
                {
                    // maybe the proxy isnt in our map because its a constraint type thats filtered out of the collection
                    bool okay = false;
                    if (DatabaseObjectProxy.IsIndexOrCheckConstraint(rD.Source) || DatabaseObjectProxy.IsIndexOrCheckConstraint(rD.Target))
                        okay = true;
                    if (!okay)
                    {
                        message = string.Format(s_labels["Error.NoProxyForEngineDependency"], rD.DependencyViewerID, rD.Source.ServerName, rD.Source.DatabaseName, rD.Source.ShortName, rD.Target.ServerName, rD.Target.DatabaseName, rD.Target.ShortName);
                        messages.Add(message);
                    }
                }
            }
            foreach (string m in messages)
            {
                AppHost.AddErrorMessage(m, null, null);
            }
            return messages;
        }
        /// <summary>
        /// Objects without a proxy are dropped, so the result can be shorter than the input.
        /// </summary>
        public ICollection GetProxies(ICollection objects)
        {
            ArrayList list = new ArrayList();
            foreach (IDependencyObject obj in objects)
            {
                DatabaseObjectProxy proxy = GetProxy(obj);
                if (proxy != null)
                    list.Add(proxy);
            }
            return list;
        }
        public DatabaseObjectProxy GetProxy(IDependencyObject obj)
        {
            // Null is handled here because the Hashtable indexer throws on a null key.
            if (obj == null) return null;
            return (DatabaseObjectProxy)proxiesByObject[obj];
        }
        public DatabaseObjectProxy GetProxyById(long id)
        {
            // The id is boxed as a long, matching the type Add stored Real.DependencyViewerID
            // under.
            return (DatabaseObjectProxy)proxiesById[id];
        }
        public bool ContainsObject(IDependencyObject obj)
        {
            return (GetProxy(obj) != null);
        }
        public bool ContainsId(long id)
        {
            return (GetProxyById(id) != null);
        }
        public bool Contains(DatabaseObjectProxy proxy)
        {
            // ContainsValue scans every value in the table, so this check is linear in the number
            // of proxies.
            if (proxiesByObject.ContainsValue(proxy)) return true;
            return false;
        }
        /// <summary>
        /// Among the edges stored under iD, returns the first whose ends match; -1 for sourceID or
        /// targetID means that end is not checked. An end's real ID is read only when its argument
        /// is not -1; otherwise the local stays -1 and equals the argument. Example: an edge under
        /// 42 from proxy 7 to proxy 9 is found by (42, 7, 9) and by (42, -1, -1), but not by (42,
        /// 7, 8). With a null source, it is found only when sourceID is -1.
        /// </summary>
        public IDependency FindDependency(long iD, long sourceID, long targetID)
        {
            IList list = dependencies.GetValues(iD);
            if (list == null)
                return null;

            // now return one with the right source and target
            foreach (DependencyProxy cD in list)
            {
                DatabaseObjectProxy sourceProxy = (DatabaseObjectProxy)cD.Source;
                DatabaseObjectProxy targetProxy = (DatabaseObjectProxy)cD.Target;

                long source = -1;
                if (sourceProxy != null && sourceID != -1)
                    source = sourceProxy.Real.DependencyViewerID;

                long target = -1;
                if (targetProxy != null && targetID != -1)
                    target = targetProxy.Real.DependencyViewerID;

                if (source == sourceID && target == targetID)
                    return cD;
            }
            return null;
        }
        public void Clear()
        {
            // Edges go first because ClearDependencies unlinks each one from the endpoint proxies'
            // lists; only then are the three proxy structures emptied.
            ClearDependencies();
            m_list.Clear();
            proxiesByObject.Clear();
            proxiesById.Clear();
        }
        public void TouchRealObjects()
        {
            foreach (DatabaseObjectProxy proxy in m_list)
            {
                // Reads Real on every proxy and discards each value.
                _ = proxy.Real;
            }
        }

        // enumerable members
        public bool IsSynchronized
        {
            get
            {
                // No locking is done; SyncRoot is the underlying list's.
                return false;
            }
        }
        public int Count
        {
            get
            {
                return m_list.Count;
            }
        }
        public void CopyTo(Array array, int index)
        {
            m_list.CopyTo(array, index);
        }
        public object SyncRoot
        {
            get
            {
                return m_list.SyncRoot;
            }
        }
    }
    /// <summary>
    /// A proxy is something that is in Project but represents the simple information stored in our engine.
    /// </summary>
    class DatabaseObjectProxy : IDependencyObject, IHasDependencyId, IXmlExportable, IDatabaseConstraint
    {
        /// <summary>
        /// The public edge lists handed out through IncomingDependencies and OutgoingDependencies
        /// in place of the wrapped object's own. BuildDependencies fills them, and
        /// DatabaseObjectProxies.RemoveDependency empties them edge by edge.
        /// </summary>
        private readonly DependencyList m_incomingDependencies;
        private readonly DependencyList m_outgoingDependencies;
        /// <summary>
        /// Set only by UpdateCounts and stay zero until it runs.
        /// </summary>
        private int m_indexCount;
        private int m_checkConstraintCount;

        /// <summary>
        /// Identity, names, selection state and XML output all come from this wrapped engine
        /// object.
        /// </summary>
        private readonly IDependencyObject m_obj;

        public DatabaseObjectProxy(IDependencyObject obj)
        {
            m_obj = obj;
            // Incoming is tagged Unchanged and outgoing Selected, the same pairing
            // BuildDependencies passes to AddDependency to choose an edge's direction.
            m_incomingDependencies = new DependencyList(this, SelectionState.Unchanged);
            m_outgoingDependencies = new DependencyList(this, SelectionState.Selected);
        }

        /// <summary>
        /// An index/fkey/checkconstraint in a table count as a column in a ColumnDiagram.
        /// </summary>
        public DependencyList PublicIncomingDependencies
        {
            get
            {
                return m_incomingDependencies;
            }
        }
        public DependencyList PublicOutgoingDependencies
        {
            get
            {
                return m_outgoingDependencies;
            }
        }

        public int IndexCount
        {
            get { return m_indexCount; }
            private set { m_indexCount = value; }
        }
        public int CheckConstraintCount
        {
            get { return m_checkConstraintCount; }
            private set { m_checkConstraintCount = value; }
        }

        public IDependencyObject Real
        {
            get
            {
                return m_obj;
            }
        }
        public long DependencyViewerID
        {
            get
            {
                // Delegates to the wrapped object, so this is the key DatabaseObjectProxies stores
                // the proxy under.
                return Real.DependencyViewerID;
            }
        }
        public string DebugName
        {
            get
            {
                if (Real == null)
                    return "(null)";
                // Example: ID 12, type string Table, server S, database D, short name Orders gives
                // "object:#12 Table:S.D.Orders".
                return string.Format("object:#{4} {3}:{0}.{1}.{2}", Real.ServerName, Real.DatabaseName, Real.ShortName, Real.ObjectTypeString, Real.DependencyViewerID);
            }
        }
        public bool IsaConstraint
        {
            get
            {
                return IsConstraintObject(Real);
            }
        }

        /// <summary>
        /// Indexes, foreign keys and check constraints count as constraints; null is not one.
        /// </summary>
        public static bool IsConstraintObject(IDependencyObject obj)
        {
            if (obj == null) return false;
            switch (obj.ObjectType)
            {
                case DependencyViewerObjectType.Index:
                case DependencyViewerObjectType.ForeignKey:
                case DependencyViewerObjectType.CheckConstraint:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Like IsConstraintObject but without foreign keys. These two kinds are the ones
        /// AddConstraintDependencies drops when they have no dependencies, and ValidateProxies
        /// excuses.
        /// </summary>
        public static bool IsIndexOrCheckConstraint(IDependencyObject obj)
        {
            if (obj == null) return false;
            if (!IsConstraintObject(obj)) return false;
            switch (obj.ObjectType)
            {
                case DependencyViewerObjectType.Index:
                case DependencyViewerObjectType.CheckConstraint:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Set our public index and check constraint counts (if this is a Table or View).
        /// </summary>
        public void UpdateCounts()
        {
            // Counts are reset on each call, so they stay zero for anything but tables and views.
            // They come from the wrapped object's real incoming dependencies, not the public
            // lists. Example: a table with incoming dependencies from two indexes, one check
            // constraint and one foreign key gets IndexCount 2 and CheckConstraintCount 1; the
            // foreign key counts toward neither.
            m_indexCount = 0;
            m_checkConstraintCount = 0;

            if (this.Real.ObjectType == DependencyViewerObjectType.Table || this.Real.ObjectType == DependencyViewerObjectType.View)
            {
                foreach (IDependency dependency in this.Real.IncomingDependencies)
                {
                    if (dependency.Source != null)
                    {
                        if (dependency.Source.ObjectType == DependencyViewerObjectType.Index)
                            m_indexCount++;
                        else
                        {
                            if (dependency.Source.ObjectType == DependencyViewerObjectType.CheckConstraint)
                                m_checkConstraintCount++;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Implements the public visibility logic.
        /// </summary>
        public void BuildDependencies(bool compressFKeys, DatabaseObjectProxies proxies, DependencyViewerEngine engine)
        {
            // Only adds edges, so stale ones must already be cleared, as RebuildDependencies does.
            // With compressFKeys, a neighbouring constraint is skipped over. Example: table A has
            // an incoming dependency from foreign key C, and C has one from table B. A then gets
            // the edge B to A, with C as its identity, instead of C to A.
            foreach (IDependency dependency in Real.IncomingDependencies)
            {
                if (dependency.Source != null && dependency.Target != null)
                {
                    // compressed constraints pass on their own incoming dependencies
                    if (compressFKeys && IsConstraintObject(dependency.Source))
                    {
                        AddConstraintDependencies(dependency.Source, dependency.Source.IncomingDependencies, PublicIncomingDependencies, SelectionState.Unchanged, proxies, engine);
                    }
                    else
                    {
                        AddDependency(PublicIncomingDependencies, dependency, SelectionState.Unchanged, dependency, proxies, engine);
                    }
                }
                else
                {
                    // A dependency missing an end gets no edge; only a non-empty message from
                    // ProjectDiagram is posted.
                    LogNonexistantDependency(dependency);
                }
            }
            foreach (IDependency dependency in Real.OutgoingDependencies)
            {
                if (dependency.Source != null && dependency.Target != null)
                {
                    // Mirror of the incoming case: a constraint target's own outgoing dependencies
                    // become this object's outgoing edges.
                    if (compressFKeys && IsConstraintObject(dependency.Target))
                    {
                        AddConstraintDependencies(dependency.Target, dependency.Target.OutgoingDependencies, PublicOutgoingDependencies, SelectionState.Selected, proxies, engine);
                    }
                    else
                    {
                        AddDependency(PublicOutgoingDependencies, dependency, SelectionState.Selected, dependency, proxies, engine);
                    }
                }
                else
                {
                    LogNonexistantDependency(dependency);
                }
            }
        }

        public override string ToString()
        {
            // Falls back to the default text when the wrapped object has no server-qualified name.
            if (ServerQualifiedName != null)
                return ServerQualifiedName;
            return base.ToString();
        }

        internal void AppendDebugInfo(StringBuilder sb)
        {
            sb.AppendFormat("Proxy #{2} for {0}, ID #{1}\r\n", Real.GetType(), Real.DependencyViewerID, DependencyViewerID);
            // These counts are of the public lists, so they reflect compression.
            sb.AppendFormat("{0} incoming and {1} outgoing dependencies\r\n\r\n", IncomingDependencies.Count, OutgoingDependencies.Count);
            foreach (DependencyProxy i in IncomingDependencies) i.AppendDebugInfo(sb);
            foreach (DependencyProxy i in OutgoingDependencies) i.AppendDebugInfo(sb);
        }

        private void LogNonexistantDependency(IDependency dependency)
        {
            if(dependency == null)
                return;
            string msg = ZalriLio.DependencyViewer.UI.Projects.ProjectDiagram.GetDependencyErrorMessage(dependency);
            if (msg != null && msg.Length > 0)
                AppHost.AddErrorMessage(msg, null, null);
        }
        /// <summary>
        /// Adds the dependencies of a compressed constraint to the list, or the constraint itself if it has none.
        /// </summary>
        private void AddConstraintDependencies(IDependencyObject constraint, DependencyCollection constraintDependencies, DependencyCollection list, SelectionState dependencyType, DatabaseObjectProxies proxies, DependencyViewerEngine engine)
        {
            // Any missing argument means nothing is added.
            if (constraint == null || constraintDependencies == null || list == null || proxies == null)
                return;

            // With no dependencies on this side, indexes and check constraints vanish entirely.
            // Any other constraint, in practice a foreign key, becomes an edge whose source and
            // target are both list.Owner, added to this list only.
            if (constraintDependencies.Count == 0)
            {
                // indexes and check constraints without dependencies are not shown as a dependency
                if (IsIndexOrCheckConstraint(constraint))
                    return;

                DependencyProxy newRD = proxies.GetOrCreateDependency(constraint, list.Owner, list.Owner, engine);
                AddDependency(list, newRD);
                return;
            }

            // Each of the constraint's dependencies supplies the two endpoints, while the
            // constraint itself is the edge's identity.
            foreach (IDependency d in constraintDependencies)
            {
                AddDependency(list, d, dependencyType, constraint, proxies, engine);
            }
        }
        /// <summary>
        /// dependency supplies the endpoints and rD the identity the edge is matched and keyed by.
        /// Unchanged builds an edge from the source's proxy to this proxy, mirrored into the source
        /// proxy's outgoing list. Selected builds one from this proxy to the target's proxy,
        /// mirrored into its incoming list. Any other state throws.
        /// </summary>
        private void AddDependency(DependencyCollection list, IDependency dependency, SelectionState dependencyType, IHasDependencyId rD, DatabaseObjectProxies proxies, DependencyViewerEngine engine)
        {
            if (list == null || dependency == null || dependency.Source == null || dependency.Target == null || rD == null || proxies == null)
                return;

            DatabaseObjectProxy firstProxy;
            DatabaseObjectProxy secondProxy;
            DatabaseObjectProxy otherProxy;
            if (dependencyType == SelectionState.Unchanged)
            {
                firstProxy = proxies.GetProxy(dependency.Source);
                secondProxy = this;
                otherProxy = firstProxy;
            }
            else
            {
                if (dependencyType != SelectionState.Selected)
                    throw new InvalidOperationException("DatabaseObjectProxy.AddDependencyToCollection");

                firstProxy = this;
                secondProxy = proxies.GetProxy(dependency.Target);
                otherProxy = secondProxy;
            }

            // better to silently mask off these invalid ones than to crash
            if (firstProxy == null || secondProxy == null)
                return;

            DependencyCollection otherList;
            if (dependencyType == SelectionState.Unchanged)
                otherList = otherProxy.OutgoingDependencies;
            else
                otherList = otherProxy.IncomingDependencies;

            // at least one way may exist so explicitly search for current one
            DependencyProxy dep1 = FindConfiguredDependency(list, rD, firstProxy, secondProxy);
            DependencyProxy dep2 = FindConfiguredDependency(otherList, rD, firstProxy, secondProxy);
            if (dep1 != null && dep2 != null)
                return; // both exist

            // we must add one of them
            DependencyProxy rD1;
            if (dep1 != null)
                rD1 = dep1;
            else if (dep2 != null)
                rD1 = dep2;
            else
                rD1 = proxies.GetOrCreateDependency(rD, firstProxy, secondProxy, engine);

            // add whichever doesnt already exist
            if (dep1 == null)
                AddDependency(list, rD1);

            if (dep2 == null)
                this.AddDependency(otherList, rD1);
        }
        private void AddDependency(DependencyCollection list, DependencyProxy cD)
        {
            // Only DependencyList instances receive the edge; any other collection type is
            // silently left unchanged.
            if(list == null || cD == null)
                return;
            if (list is DependencyList)
                ((DependencyList)list).AddItem(cD);
        }
        private DependencyProxy FindConfiguredDependency(DependencyCollection list, IHasDependencyId dependency, DatabaseObjectProxy source, DatabaseObjectProxy target)
        {
            if (list == null) return null;
            foreach (DependencyProxy cd in list)
                if ((object)cd.Real == dependency && (object)cd.Source == source && (object)cd.Target == target)
                    return cd;
            return null;
        }

        public string Owner
        {
            get
            {
                return Real.Owner;
            }
        }

        public string ShortName
        {
            get
            {
                return Real.ShortName;
            }
        }

        public string DatabaseQualifiedName
        {
            get
            {
                return Real.DatabaseQualifiedName;
            }
        }

        public bool IsSelected
        {
            get
            {
                return Real.IsSelected;
            }
            set
            {
                // Selection writes straight through to the wrapped engine object.
                Real.IsSelected = value;
            }
        }

        public string OwnerQualifiedName
        {
            get
            {
                return Real.OwnerQualifiedName;
            }
        }

        public DependencyCollection IncomingDependencies
        {
            get
            {
                // Interface callers get the public, possibly compressed list rather than the
                // wrapped object's real dependencies.
                return PublicIncomingDependencies;
            }
        }

        public string ServerName
        {
            get
            {
                return Real.ServerName;
            }
        }

        public bool HasSysObjectID
        {
            get
            {
                return Real.HasSysObjectID;
            }
        }

        public string ServerQualifiedName
        {
            get
            {
                return Real.ServerQualifiedName;
            }
        }

        public string ObjectTypeString
        {
            get
            {
                return Real.ObjectTypeString;
            }
        }

        public IDatabaseObjectWrapper Object
        {
            get
            {
                return Real.Object;
            }
        }

        public DependencyCollection OutgoingDependencies
        {
            get
            {
                return PublicOutgoingDependencies;
            }
        }

        public DependencyViewerObjectType ObjectType
        {
            get
            {
                return Real.ObjectType;
            }
        }

        public int SysObjectID
        {
            get { return Real.SysObjectID; }
        }

        public IDatabase Database
        {
            get { return Real.Database; }
        }

        public bool HasOwner
        {
            get { return Real.HasOwner; }
        }

        public string DatabaseName
        {
            get { return Real.DatabaseName; }
        }

        public ObjectName QualifiedName
        {
            get
            {
                return Real.QualifiedName;
            }
        }

        public bool IsUnresolvedReference
        {
            get
            {
                return Real.IsUnresolvedReference;
            }
        }

        public bool IsSystemObject
        {
            get
            {
                return Real.IsSystemObject;
            }
        }

        public string ToText()
        {
            return Real.ToText();
        }

        public void WriteXml(XmlWriter writer)
        {
            // XML export, like ToText, comes entirely from the wrapped object, so proxies add
            // nothing to the output.
            Real.WriteXml(writer);
        }
    }
}
