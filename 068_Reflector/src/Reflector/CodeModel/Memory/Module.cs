/*
 * Holds the in-memory description of one module: its owning assembly, its file location, PE header
 * settings such as file alignment and the 32/64-bit flags, and collections of types, references,
 * unmanaged resources and attributes, each created empty on first read. The namespace view is
 * derived from the type collection and cached. Whenever the type collection raises
 * CollectionChanged, the cache is dropped, so the next Namespaces read rebuilds it. Rebuild and
 * invalidation both run under one static lock. A Module also acts as its own module reference:
 * Resolve returns the same instance and CompareTo orders modules by Name.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public class Module : IModule2, IModule, IModuleReference, IComparable, ICustomAttributeProvider
    {
        private IAssembly assembly;
        private ICustomAttributeCollection attributes;
        private IAssemblyReferenceCollection assemblyReferences;
        private int fileAlignment;
        private string location;
        /// <summary>
        /// Static, so this single monitor serializes namespace rebuilds and cache clears across
        /// every Module instance, not only within this one.
        /// </summary>
        private static readonly object Lock = new object();
        /// <summary>
        /// Cached namespace grouping of the types. Null means it has not been built yet or was
        /// cleared by a change to the type list.
        /// </summary>
        private INamespaceCollection m_Namespaces;
        private IModuleReferenceCollection moduleReferences;
        private string name;
        private bool pe32Plus;
        private bool required32Bit;
        private string targetRuntimeVersion;
        private ITypeDeclarationCollection2 types;
        private IUnmanagedResourceCollection unmanagedResources;
        private Guid version;
        private bool itanium;

        /// <summary>
        /// Orders by Name using string.CompareTo, which compares by the current culture. Any object
        /// that is not an IModuleReference, including null, raises ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            IModuleReference reference = obj as IModuleReference;
            if (reference != null)
            {
                return this.Name.CompareTo(reference.Name);
            }
            throw new ArgumentException("obj", "obj is not an IAssemblyReference instance");
        }

        /// <summary>
        /// A declared module needs no lookup, so resolving it gives back the same object.
        /// </summary>
        public IModule Resolve()
        {
            return this;
        }

        public IAssembly Assembly
        {
            get
            {
                return this.assembly;
            }
            set
            {
                if (this.assembly != value)
                {
                    this.assembly = value;
                }
            }
        }

        /// <summary>
        /// A module has no context module. Reading Context gives null, and assigning it throws
        /// NotSupportedException.
        /// </summary>
        public IModule Context
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public int FileAlignment
        {
            get
            {
                return this.fileAlignment;
            }
            set
            {
                this.fileAlignment = value;
            }
        }

        public string Location
        {
            get
            {
                return this.location;
            }
            set
            {
                if (this.location != value)
                {
                    this.location = value;
                }
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                }
            }
        }

        public string TargetRuntimeVersion
        {
            get
            {
                return this.targetRuntimeVersion;
            }
            set
            {
                this.targetRuntimeVersion = value;
            }
        }

        /// <summary>
        /// The collection is created on first read. This is the only place the CollectionChanged
        /// handler is attached, so it is attached once per collection, and from then on edits to
        /// the type list clear the namespace cache.
        /// </summary>
        public ITypeDeclarationCollection Types
        {
            get
            {
                if (this.types == null)
                {
                    this.types = new TypeDeclarationCollection();
                    this.types.CollectionChanged += new EventHandler(this.types_CollectionChanged);
                }
                return this.types;
            }
        }

        /// <summary>
        /// Clears the cached namespace view after any change to the type list, so Namespaces
        /// regroups on its next read instead of returning groupings built from old contents. It
        /// takes the same lock as the Namespaces getter, so a clear cannot interleave with a
        /// rebuild that is in progress.
        /// </summary>
        private void types_CollectionChanged(object sender, EventArgs e)
        {
            object lockTarget = Lock;
            Monitor.Enter(lockTarget);
            try
            {
                this.m_Namespaces = null;
            }
            finally
            {
                Monitor.Exit(lockTarget);
            }
        }

        /// <summary>
        /// Like the resource and attribute collections below, this one is created on first read and
        /// the same instance is returned afterwards. Callers add items through the returned object.
        /// </summary>
        public IAssemblyReferenceCollection AssemblyReferences
        {
            get
            {
                if (this.assemblyReferences == null)
                {
                    this.assemblyReferences = new AssemblyReferenceCollection();
                }
                return this.assemblyReferences;
            }
        }

        public IModuleReferenceCollection ModuleReferences
        {
            get
            {
                if (this.moduleReferences == null)
                {
                    this.moduleReferences = new ModuleReferenceCollection();
                }
                return this.moduleReferences;
            }
        }

        public IUnmanagedResourceCollection UnmanagedResources
        {
            get
            {
                if (this.unmanagedResources == null)
                {
                    this.unmanagedResources = new UnmanagedResourceCollection();
                }
                return this.unmanagedResources;
            }
        }

        public ICustomAttributeCollection Attributes
        {
            get
            {
                if (this.attributes == null)
                {
                    this.attributes = new CustomAttributeCollection();
                }
                return this.attributes;
            }
        }

        public bool Pe32Plus
        {
            get
            {
                return this.pe32Plus;
            }
            set
            {
                this.pe32Plus = value;
            }
        }

        public bool Required32Bit
        {
            get
            {
                return this.required32Bit;
            }
            set
            {
                this.required32Bit = value;
            }
        }

        public bool Itanium
        {
            get { return itanium; }
            set { itanium = value; }
        }

        public Guid Version
        {
            get
            {
                return this.version;
            }
            set
            {
                if (this.version != value)
                {
                    this.version = value;
                }
            }
        }

        /// <summary>
        /// Builds the grouping from the types field on the first read after creation or after a
        /// clear, then returns the cached instance until the type list changes again. The null
        /// check and the build both sit inside the lock, so two threads cannot both rebuild.
        /// </summary>
        public INamespaceCollection Namespaces
        {
            get
            {
                object lockTarget = Lock;
                Monitor.Enter(lockTarget);
                try
                {
                    if (this.m_Namespaces == null)
                    {
                        this.m_Namespaces = NamespaceCollectionFactory.CreateNamespaceCollection(this.types);
                    }
                    return this.m_Namespaces;
                }
                finally
                {
                    Monitor.Exit(lockTarget);
                }
            }
        }
    }
}
