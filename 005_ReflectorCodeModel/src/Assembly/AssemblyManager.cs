/*
 * Keeps the list of loaded assemblies, loads assemblies by file or by reference, and raises events
 * when the list changes. LoadFile always builds a new Assembly, then returns an already listed one
 * if the two are equal and both loaded cleanly, or if their locations match ignoring case;
 * otherwise it adds the new one. Load only searches the list for an error-free match to the
 * reference and otherwise defers to the Resolver. The AssemblyResolver here does that by calling
 * LoadFile. The nested collection fires AssemblyLoaded or AssemblyUnloaded once per item on add,
 * insert and remove, and Unload also disposes the assembly after removing it.
 */
namespace Reflector.CodeModel.Assembly 
{
    using Reflector;
    using Reflector.CodeModel;
    using Reflector.CodeModel.Memory;
    using System;
    using System.Collections;
    using System.Globalization;

    public class AssemblyManager : IAssemblyManager 
    {
        private class AssemblyCollection : IAssemblyCollection 
        {
            private AssemblyManager assemblyManager;
            private ArrayList list = new ArrayList(0);
            public AssemblyCollection(AssemblyManager assemblyManager) 
            {
                this.assemblyManager = assemblyManager;
            }
            public IEnumerator GetEnumerator() 
            {
                return this.list.GetEnumerator();
            }
            public int Count {
                get 
                {
                    return this.list.Count;
                }
            }
            public void CopyTo(Array array, int index) 
            {
                this.list.CopyTo(array, index);
            }
            public void CopyTo(IAssembly[] array, int index) 
            {
                this.list.CopyTo(array, index);
            }
            public bool IsSynchronized {
                get 
                {
                    return this.list.IsSynchronized;
                }
            }
            public object SyncRoot {
                get 
                {
                    return this.list.SyncRoot;
                }
            }
            public void Clear() 
            {
                // Removes from the end through RemoveAt, so AssemblyUnloaded fires once per
                // assembly. Unlike Unload, this does not dispose the assemblies.
                for (int i = this.list.Count - 1; i >= 0; i--) 
                {
                    this.RemoveAt(i);
                }
            }
            public void Add(IAssembly value) 
            {
                this.list.Add(value);
                this.assemblyManager.OnAssemblyLoaded(EventArgs.Empty);
            }
            public void AddRange(ICollection value) 
            {
                foreach (IAssembly assembly in value) 
                {
                    this.Add(assembly);
                }
            }
            public void Remove(IAssembly value) 
            {
                // ArrayList.Remove does nothing when value is absent, but AssemblyUnloaded is
                // still raised.
                this.list.Remove(value);
                this.assemblyManager.OnAssemblyUnloaded(EventArgs.Empty);
            }
            public void RemoveAt(int index) 
            {
                IAssembly assembly = this[index];
                this.list.RemoveAt(index);
                this.assemblyManager.OnAssemblyUnloaded(EventArgs.Empty);
            }
            public void Insert(int index, IAssembly value) 
            {
                this.list.Insert(index, value);
                this.assemblyManager.OnAssemblyLoaded(EventArgs.Empty);
            }
            public bool Contains(IAssembly value) 
            {
                return this.list.Contains(value);
            }
            public int IndexOf(IAssembly value) 
            {
                return this.list.IndexOf(value);
            }
            public IAssembly this[int index] 
            {
                get 
                {
                    return (IAssembly)this.list[index];
                }
                set 
                {
                    // Replacing an item raises no event.
                    this.list[index] = value;
                }
            }
        }
        private EventHandler assemblyLoaded;
        private EventHandler assemblyUnloaded;
        private IAssemblyCollection assemblies;
        private IAssemblyResolver resolver;
        private IAssemblyComparer comparer;
        private bool symbols;
        public event EventHandler AssemblyLoaded {
            add {
                // Subscribes without a lock. It combines the handler with the current delegate and
                // publishes the result with CompareExchange, retrying if another thread changed
                // the field in between, so concurrent subscriptions are not lost.
                EventHandler currentHandler = this.assemblyLoaded;
                EventHandler previousHandler;
                do 
                {
                    previousHandler = currentHandler;
                    EventHandler combinedHandler = (EventHandler)Delegate.Combine(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.assemblyLoaded, combinedHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
            remove {
                // Same retry loop for unsubscribing, using Delegate.Remove.
                EventHandler currentHandler = this.assemblyLoaded;
                EventHandler previousHandler;
                do 
                {
                    previousHandler = currentHandler;
                    EventHandler remainingHandler = (EventHandler)Delegate.Remove(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.assemblyLoaded, remainingHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
        }
        /// <summary>
        /// Same accessors as AssemblyLoaded, applied to the assemblyUnloaded field.
        /// </summary>
        public event EventHandler AssemblyUnloaded {
            add {
                EventHandler currentHandler = this.assemblyUnloaded;
                EventHandler previousHandler;
                do 
                {
                    previousHandler = currentHandler;
                    EventHandler combinedHandler = (EventHandler)Delegate.Combine(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.assemblyUnloaded, combinedHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
            remove {
                EventHandler currentHandler = this.assemblyUnloaded;
                EventHandler previousHandler;
                do 
                {
                    previousHandler = currentHandler;
                    EventHandler remainingHandler = (EventHandler)Delegate.Remove(previousHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.assemblyUnloaded, remainingHandler, previousHandler);
                }
                while (currentHandler != previousHandler);
            }
        }
        public AssemblyManager() 
        {
            this.assemblies = new AssemblyManager.AssemblyCollection(this);
            this.resolver = null;
            this.symbols = false;
        }
        public IAssembly Load(IAssemblyReference assemblyReference, string localPath) 
        {
            for (int i = 0; i < this.assemblies.Count; i++) 
            {
                // Only an assembly with an empty Status, meaning it loaded without error, can
                // satisfy a reference, and the reference's Equals decides the match.
                if ((this.assemblies[i].Status == null || this.assemblies[i].Status.Length == 0) && assemblyReference.Equals(this.assemblies[i])) 
                {
                    return this.assemblies[i];
                }
            }
            if (this.Resolver != null) 
            {
                // When nothing listed matches, the resolver's result is returned, null included.
                // Without a resolver the result is null.
                return this.Resolver.Resolve(assemblyReference, localPath);
            }
            return null;
        }
        public void SaveFile(IAssembly value, string location) 
        {
            AssemblyWriter.WriteAssembly(value, location);
        }
        public IAssembly LoadFile(string location) 
        {
            // A null or whitespace-only location returns null without building an Assembly.
            if (location == null || location.Trim().Length == 0) 
            {
                return null;
            }
            // The new Assembly is built and its files are read before duplicates are checked, so a
            // repeated path still costs a full load, which is then discarded.
            IAssembly assembly = new Assembly(this, location);
            for (int i = 0; i < this.assemblies.Count; i++) 
            {
                if ((assembly.Status == null || assembly.Status.Length == 0) && (this.assemblies[i].Status == null || this.assemblies[i].Status.Length == 0) && assembly.Equals(this.assemblies[i])) 
                {
                    return this.assemblies[i];
                }
                // The location match ignores case and also applies to failed loads; C:\A\x.dll
                // matches c:\a\X.DLL.
                if (assembly.Location.ToLower(CultureInfo.InvariantCulture) == this.assemblies[i].Location.ToLower(CultureInfo.InvariantCulture)) 
                {
                    return this.assemblies[i];
                }
            }
            this.assemblies.Add(assembly);
            return assembly;
        }
        /// <summary>
        /// Removes first, which raises AssemblyUnloaded, then disposes the assembly when it is
        /// IDisposable.
        /// </summary>
        public void Unload(IAssembly assembly) 
        {
            this.assemblies.Remove(assembly);
            IDisposable disposable = assembly as IDisposable;
            if (disposable != null) 
            {
                disposable.Dispose();
            }
        }
        public IAssemblyCollection Assemblies {
            get 
            {
                return this.assemblies;
            }
        }
        public IAssemblyResolver Resolver {
            get 
            {
                return this.resolver;
            }
            set 
            {
                this.resolver = value;
            }
        }
        public IAssemblyComparer Comparer {
            get 
            {
                return this.comparer;
            }
            set 
            {
                this.comparer = value;
            }
        }
        public bool Symbols {
            get 
            {
                return this.symbols;
            }
            set 
            {
                this.symbols = value;
            }
        }
        protected virtual void OnAssemblyLoaded(EventArgs e) 
        {
            // Handlers run synchronously on the thread that changed the collection, with this
            // manager as sender.
            if (this.assemblyLoaded != null) 
            {
                this.assemblyLoaded(this, e);
            }
        }
        protected virtual void OnAssemblyUnloaded(EventArgs e) 
        {
            if (this.assemblyUnloaded != null) 
            {
                this.assemblyUnloaded(this, e);
            }
        }
    }
}
