/*
 * Thread-safe server collection kept in two forms: a list that is re-sorted after each Add and a
 * case-insensitive name table, which must change together. Every read and write takes syncRoot.
 * Contains, Add and Remove take the same lock again inside it, which Monitor allows. Add rejects a
 * name that already exists. Add and Remove raise their events after releasing their own lock, but
 * Clear and ClearAndDispose call Remove while still holding it. ServerRemoved handlers therefore
 * run under the lock in those cases.
 */
using ZalriLio.Util;
using Dependencies;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Linq;

namespace ZalriLio.DependencyViewer.Engine {
    public class Servers : ICollection<IServer> {
        /// <summary>
        /// Resource key for the duplicate-name message; the server name fills slot {0}.
        /// </summary>
        private const string ERR_ALREADYEXISTS = "ERR_ALREADYEXISTS";
        private static readonly ResourceManager resourceManager;
        private readonly IDictionary serversByName;

        private static readonly object ServerAddedKey;
        private static readonly object ServerRemovedKey;
        private static readonly object ClearedKey;
        private readonly EventHandlerSet eventHandlers = EventHandlerSet.Synchronized(new EventHandlerSet());

        private readonly List<IServer> servers = new List<IServer>();
        private readonly object syncRoot = new object();

        internal Servers() {
            // Names are compared ignoring case with invariant culture, so "SQL01" and "sql01" are
            // one entry.
            this.serversByName = new Hashtable(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The index refers to the sorted order, which can change after any Add.
        /// </summary>
        public IServer this[int index] {
            get {
                IServer server;
                lock (this.SyncRoot) {
                    server = this.servers[index];
                }
                return server;
            }
        }
        public IServer this[string name] {
            get {
                if (name == null) {
                    throw new ArgumentNullException("name");
                }
                IServer server;
                lock (this.SyncRoot) {
                    // Returns null for an unknown name, and also for an IServer that is not the
                    // concrete Server type.
                    server = this.serversByName[name] as Server;
                }
                return server;
            }
        }
        public void CopyTo(IServer[] array, int arrayIndex) {
            lock (this.SyncRoot) {
                // Copies in the list's sorted order.
                this.servers.CopyTo(array, arrayIndex);
            }
        }
        public int Count {
            get {
                int count;
                lock (this.SyncRoot) {
                    count = this.servers.Count;
                }
                return count;
            }
        }
        public bool IsReadOnly {
            get {
                return false;
            }
        }
        public object SyncRoot {
            get {
                return this.syncRoot;
            }
        }

        /// <summary>
        /// Lazy: the servers list is copied under the lock when enumerated.
        /// </summary>
        public IEnumerable<object> SelectDependencies() =>
            SnapshotServers().Select(server => server.GetFurFacts());

        /// <summary>
        /// Each enumeration takes its own copy, and GetFurFacts runs outside the lock. Later Add or
        /// Remove calls do not affect an enumeration already under way.
        /// </summary>
        private IEnumerable<IServer> SnapshotServers() {
            IServer[] snapshot;
            lock (this.SyncRoot) {
                snapshot = this.servers.ToArray();
            }
            foreach (IServer server in snapshot) {
                yield return server;
            }
        }

        public bool IsSynchronized {
            get {
                return true;
            }
        }
        IEnumerator<IServer> IEnumerable<IServer>.GetEnumerator() {
            IEnumerator<IServer> ienumerator;
            lock (this.SyncRoot) {
                // The enumerator is created under the lock but used after the lock is released. A
                // List enumerator throws InvalidOperationException if the list changes while it is
                // being enumerated.
                ienumerator = this.servers.GetEnumerator();
            }
            return ienumerator;
        }
        public IEnumerator GetEnumerator() {
            IEnumerator ienumerator;
            lock (this.SyncRoot) {
                ienumerator = this.servers.GetEnumerator();
            }
            return ienumerator;
        }
        public event ResolutionEventHandler ServerAdded {
            add {
                this.eventHandlers.AddHandler(ServerAddedKey, value);
            }
            remove {
                this.eventHandlers.RemoveHandler(ServerAddedKey, value);
            }
        }
        public event ResolutionEventHandler ServerRemoved {
            add {
                this.eventHandlers.AddHandler(ServerRemovedKey, value);
            }
            remove {
                this.eventHandlers.RemoveHandler(ServerRemovedKey, value);
            }
        }
        public event EventHandler Cleared {
            add {
                this.eventHandlers.AddHandler(ClearedKey, value);
            }
            remove {
                this.eventHandlers.RemoveHandler(ClearedKey, value);
            }
        }
        public bool Contains(IServer server) {
            if (server == null) {
                throw new ArgumentNullException("item");
            }
            bool found;
            lock (this.SyncRoot) {
                // Membership is decided by name only, not by object identity.
                found = this.Contains(server.Name);
            }
            return found;
        }
        public bool Contains(string serverName) {
            if (serverName == null) {
                throw new ArgumentNullException("serverName");
            }
            bool found;
            lock (this.SyncRoot) {
                found = this.serversByName.Contains(serverName);
            }
            return found;
        }
        public void Add(IServer item) {
            if (item == null) {
                throw new ArgumentNullException("item");
            }
            lock (this.SyncRoot) {
                if (this.Contains(item)) {
                    throw new ServerAlreadyExistsException(string.Format(resourceManager.GetString("ERR_ALREADYEXISTS"), item.Name), item);
                }
                this.servers.Add(item);
                this.serversByName.Add(item.Name, item);
                // List.Sort with the default comparer needs the servers to implement IComparable;
                // otherwise it throws InvalidOperationException.
                this.servers.Sort();
            }
            this.OnServerAdded(item);
        }
        public bool Remove(IServer server) {
            if (server == null) {
                throw new ArgumentNullException("item");
            }
            lock (this.SyncRoot) {
                if (!this.Contains(server)) {
                    return false;
                }
                // Going backwards keeps the indexes valid while items are removed. Every entry
                // whose lower-cased name matches is removed.
                for (int i = this.servers.Count - 1; i >= 0; i--) {
                    IServer serverAtIndex = this[i];
                    if (server.Name.ToLower() == serverAtIndex.Name.ToLower()) {
                        this.servers.RemoveAt(i);
                    }
                }

                // The table entry is removed through its case-insensitive comparer.
                this.serversByName.Remove(server.Name);
            }
            this.OnServerRemoved(server);
            return true;
        }
        public void Clear() {
            lock (this.SyncRoot) {
                // Backwards, because each Remove shrinks the list. Each removal raises
                // ServerRemoved, and one Cleared follows after the lock is released.
                for (int i = this.servers.Count - 1; i >= 0; i--) {
                    this.Remove(this.servers[i]);
                }
            }
            this.OnCleared();
        }

        public void ClearAndDispose() {
            lock (this.SyncRoot) {
                for (int i = this.servers.Count - 1; i >= 0; i--) {
                    IServer server = this.servers[i];
                    this.Remove(server);
                    // The server is disposed only after it has left both the list and the table.
                    server.Dispose();
                }
            }
            this.OnCleared();
        }
        protected virtual void OnServerAdded(IServer server) {
            this.eventHandlers.Fire(ServerAddedKey, this, new ServerEventArgs(server));
        }
        protected virtual void OnServerRemoved(IServer server) {
            this.eventHandlers.Fire(ServerRemovedKey, this, new ServerEventArgs(server));
        }
        protected virtual void OnCleared() {
            this.eventHandlers.Fire(ClearedKey, this, EventArgs.Empty);
        }

        static Servers() {
            resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(Servers));

            // Each key is a distinct object, so the three events never share handlers.
            ServerAddedKey = new object();
            ServerRemovedKey = new object();
            ClearedKey = new object();
        }
    }
}
