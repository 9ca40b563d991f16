/*
 * Loads an assembly from a file path and exposes its identity and contents read-only. The
 * constructor loads the named file as the first module, then walks the module list by index while
 * LoadModule appends the further modules each loaded module names; the first assembly reference
 * any module supplies becomes the identity. An exception thrown during loading is stored instead
 * of rethrown. Status then carries its message, and Resources, Attributes, Type and EntryPoint
 * fall back to empty values. Identity getters read through the stored reference and return null,
 * or the file name for Name, when there is none. Attributes asks the first module to decode
 * assembly attributes before reading the array that AddCustomAttribute grows.
 */
namespace Reflector.CodeModel.Assembly 
{
    using Reflector.CodeModel;
    using Reflector.CodeModel.Memory;
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;

    internal class Assembly : IAssembly 
    {
        /// <summary>
        /// Read-only view over a resource array. Mutators and lookups throw NotSupportedException.
        /// The array must not be null, because Count, enumeration and CopyTo use it directly.
        /// </summary>
        internal class ResourceCollection : IResourceCollection 
        {
            private IResource[] array;
            public ResourceCollection(IResource[] array) 
            {
                this.array = array;
            }
            public IEnumerator GetEnumerator() 
            {
                return this.array.GetEnumerator();
            }
            public void Clear() 
            {
                throw new NotSupportedException();
            }
            public void Add(IResource value) 
            {
                throw new NotSupportedException();
            }
            public void AddRange(ICollection value) 
            {
                throw new NotSupportedException();
            }
            public void Remove(IResource value) 
            {
                throw new NotSupportedException();
            }
            public void Insert(int index, IResource value) 
            {
                throw new NotSupportedException();
            }
            public void RemoveAt(int index) 
            {
                throw new NotSupportedException();
            }
            public bool Contains(IResource value) 
            {
                throw new NotSupportedException();
            }
            public int IndexOf(IResource value) 
            {
                throw new NotSupportedException();
            }
            public IResource this[int index] 
            {
                get 
                {
                    return this.array[index];
                }
                set 
                {
                    throw new NotSupportedException();
                }
            }
            public int Count {
                get 
                {
                    return this.array.Length;
                }
            }
            public void CopyTo(Array array, int index) 
            {
                this.array.CopyTo(array, index);
            }
            public bool IsSynchronized {
                get 
                {
                    return this.array.IsSynchronized;
                }
            }
            public object SyncRoot {
                get 
                {
                    return this.array.SyncRoot;
                }
            }
        }
        /// <summary>
        /// Static, so one documentation reader serves every Assembly instance. Dispose passes this
        /// instance to its Unload.
        /// </summary>
        private static DocumentationReader documentationReader = new DocumentationReader();
        private string location;
        /// <summary>
        /// Non-null once loading has failed. It moves Status, ToString and the module-based getters
        /// onto their fallback paths.
        /// </summary>
        private Exception exception;
        private HashAlgorithm hashAlgorithm;
        /// <summary>
        /// Identity taken from the first module that carries one. Null means no manifest was found.
        /// </summary>
        private IAssemblyReference assemblyReference;
        private IAssemblyManager assemblyManager;
        private ICustomAttribute[] customAttributes;
        private IModuleCollection modules;
  
        /// <summary>
        /// Loading errors never leave the constructor. They are kept in exception and show up
        /// through Status.
        /// </summary>
        public Assembly(IAssemblyManager assemblyManager, string fileName) 
        {
            this.exception = null;
            this.location = fileName;
            this.assemblyManager = assemblyManager;
            this.customAttributes = null;
            this.modules = new ModuleCollection();
            this.assemblyReference = null;
            // Default value until LoadModule copies the algorithm from a loaded module.
            this.hashAlgorithm = CodeModel.HashAlgorithm.None;
            try 
            {
                this.LoadModule(Path.GetFileName(fileName), Path.GetDirectoryName(fileName));
                // Count is read again on each pass because LoadModule appends to modules inside
                // this loop, so modules named by newly added modules are loaded as well.
                // LoadModule's name check keeps a module named twice from loading twice.
                for (int i = 0; i < this.modules.Count; i++) 
                {
                    Module module = (Module)this.modules[i];
                    string[] modules = module.GetModules();
                    for (int j = 0; j < modules.Length; j++) 
                    {
                        this.LoadModule(modules[j], Path.GetDirectoryName(fileName));
                    }
                }
                // If no module supplied an assembly reference, the file is a plain module rather
                // than an assembly, and it is recorded as failed.
                if (this.assemblyReference == null) 
                {
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Module '{0}' does not contain an assembly manifest.", fileName));
                }
            } 
            catch (Exception ex) 
            {
                this.exception = ex;
            }
        }
        public void Dispose() 
        {
            Assembly.documentationReader.Unload(this);
        }
        public int CompareTo(object obj) 
        {
            IAssembly assembly = obj as IAssembly;
            // Locations are compared exactly and case-sensitively, and a match gives 0 before the
            // reference ordering is consulted. Status is only tested for null, not for emptiness,
            // so failed assemblies with the same Location also compare as 0.
            if (this.Status != null && assembly != null && assembly.Status != null && this.Location == assembly.Location) 
            {
                return 0;
            }
            IAssemblyReference assemblyReference = obj as IAssemblyReference;
            if (assemblyReference != null) 
            {
                return Equality.AssemblyReferenceCompareTo(this, assemblyReference);
            }
            // An object that is neither an assembly at the same location nor an assembly reference
            // is rejected instead of ordered.
            throw new ArgumentException("Argument must be an assembly name.", "obj");
        }
        public override bool Equals(object obj) 
        {
            if (this == obj) 
            {
                return true;
            }
            IAssemblyReference assemblyReference = obj as IAssemblyReference;
            if (assemblyReference != null) 
            {
                // A comparer set on the manager takes precedence over the Equality default, so the
                // equality rule can differ per manager.
                if (this.assemblyManager.Comparer != null) 
                {
                    return this.assemblyManager.Comparer.Equals(this, assemblyReference);
                }
                return Equality.AssemblyReferenceEquals(this, assemblyReference);
            }
            return false;
        }
        public override int GetHashCode() 
        {
            // Hashes Name, which falls back to the file name when no manifest was read.
            return this.Name.GetHashCode();
        }
        /// <summary>
        /// This object is already the loaded assembly, so resolving it returns itself.
        /// </summary>
        public IAssembly Resolve() 
        {
            return this;
        }
        public string Location {
            get 
            {
                return this.location;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public IModuleCollection Modules {
            get 
            {
                return this.modules;
            }
        }
        public IResourceCollection Resources {
            get 
            {
                // Only the first module's resources are used. A new wrapper is built on every
                // call.
                if (this.exception == null && this.Modules.Count != 0) 
                {
                    Module module = (Module)this.modules[0];
                    return new ResourceCollection(module.GetResources());
                }
                return new ResourceCollection(new IResource[0]);
            }
        }
        public string Name {
            get 
            {
                if (this.assemblyReference != null) 
                {
                    return this.assemblyReference.Name;
                }
                try 
                {
                    // Without a manifest, the name is the file name minus its extension; a
                    // location ending in Foo.dll gives Foo. A path with invalid characters returns
                    // the raw location.
                    return Path.GetFileNameWithoutExtension(this.location);
                } 
                catch (ArgumentException) 
                {
                    return this.location;
                }
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public Version Version {
            get 
            {
                if (this.assemblyReference != null) 
                {
                    return this.assemblyReference.Version;
                }
                return null;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public string Culture {
            get 
            {
                if (this.assemblyReference != null) 
                {
                    return this.assemblyReference.Culture;
                }
                return null;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public byte[] PublicKey {
            get 
            {
                if (this.assemblyReference != null) 
                {
                    return this.assemblyReference.PublicKey;
                }
                return null;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public byte[] PublicKeyToken {
            get 
            {
                if (this.assemblyReference != null) 
                {
                    return this.assemblyReference.PublicKeyToken;
                }
                return null;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public byte[] HashValue {
            get 
            {
                if (this.assemblyReference != null) 
                {
                    return this.assemblyReference.HashValue;
                }
                return null;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public bool Retargetable {
            get 
            {
                return this.assemblyReference != null && this.assemblyReference.Retargetable;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public IModule Context {
            get 
            {
                // Always null for an assembly loaded from a file.
                return null;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public IAssemblyManager AssemblyManager {
            get 
            {
                return this.assemblyManager;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        /// <summary>
        /// An empty string means the load succeeded. AssemblyManager accepts an assembly as usable
        /// only when Status is null or has zero length.
        /// </summary>
        public string Status {
            get 
            {
                if (this.exception != null) 
                {
                    return this.exception.Message;
                }
                return string.Empty;
            }
        }
        public ICustomAttributeCollection Attributes {
            get 
            {
                // Each read first asks the first module to decode the assembly's custom
                // attributes, and only then looks at customAttributes. After a failed load,
                // decoding is skipped.
                if (this.exception == null && this.modules.Count != 0) 
                {
                    Module module = (Module)this.modules[0];
                    module.DecodeAssemblyCustomAttributes();
                }
                if (this.customAttributes == null) 
                {
                    return CustomAttributeCollection.Empty;
                }
                return new CustomAttributeCollection(this.customAttributes);
            }
        }
        public HashAlgorithm HashAlgorithm {
            get 
            {
                return this.hashAlgorithm;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public AssemblyType Type {
            get 
            {
                if (this.exception == null && this.modules.Count != 0) 
                {
                    Module module = (Module)this.modules[0];
                    return module.Type;
                }
                return AssemblyType.None;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public IMethodDeclaration EntryPoint {
            get 
            {
                if (this.exception == null && this.modules.Count != 0) 
                {
                    Module module = (Module)this.modules[0];
                    return module.EntryPoint;
                }
                return null;
            }
            set 
            {
                throw new NotSupportedException();
            }
        }
        public override string ToString() 
        {
            if (this.exception == null) 
            {
                return Equality.AssemblyReferenceToString(this);
            }
            // A failed load prints as the name followed by the error, for example "Foo, File
            // 'Foo.dll' not found.".
            return this.Name + ", " + this.exception.Message;
        }
        internal string GetDocumentation(object value) 
        {
            return Assembly.documentationReader.GetDocumentation(value);
        }
        /// <summary>
        /// Loads one module file from path unless a module with the same name, compared
        /// case-insensitively, is already listed. Throws IOException when the file is missing after
        /// environment variables are expanded, and InvalidOperationException when it has no
        /// metadata.
        /// </summary>
        internal void LoadModule(string moduleName, string path) 
        {
            for (int i = 0; i < this.modules.Count; i++) 
            {
                if (moduleName.ToLower(CultureInfo.InvariantCulture) == this.modules[i].Name.ToLower(CultureInfo.InvariantCulture)) 
                {
                    return;
                }
            }
            // The unexpanded path is kept and passed to Module. Only the existence test expands
            // environment variables.
            string modulePath = Path.Combine(path, moduleName);
            if (!File.Exists(EnvironmentVariable.ExpandEnvironmentVariables(modulePath))) 
            {
                throw new IOException(string.Format(CultureInfo.InvariantCulture, "File '{0}' not found.", new object[] 
                {
                    modulePath
                }));
            }
            Module module = new Module(this.assemblyManager, this, modulePath);
            // The module is added before the metadata check, so a file that is not a .NET module
            // stays in modules while the constructor records the error.
            this.modules.Add(module);
            if (!module.HasMetaData) 
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a .NET module.", new object[] 
                {
                    modulePath
                }));
            }
            // Every loaded module overwrites hashAlgorithm, so the last module loaded decides it,
            // while the assembly reference keeps the first one found.
            this.hashAlgorithm = module.HashAlgorithm;
            if (this.assemblyReference == null && module.AssemblyReference != null) 
            {
                this.assemblyReference = module.AssemblyReference;
            }
        }
        /// <summary>
        /// Grows the array by one with a full copy on each call, so adding n attributes costs O(n²)
        /// element copies in total. The first call creates a one-element array.
        /// </summary>
        internal void AddCustomAttribute(ICustomAttribute customAttribute) 
        {
            if (this.customAttributes == null) 
            {
                this.customAttributes = new ICustomAttribute[]
                {
                    customAttribute
                };
                return;
            }
            ICustomAttribute[] previousAttributes = this.customAttributes;
            this.customAttributes = new ICustomAttribute[previousAttributes.Length + 1];
            previousAttributes.CopyTo(this.customAttributes, 0);
            this.customAttributes[previousAttributes.Length] = customAttribute;
        }
    }
}
