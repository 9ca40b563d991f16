/*
 * Builds an in-memory code model of one module by reading a portable executable file and its CLI
 * metadata. The constructor parses the PE and CLI headers, loads the metadata heaps and tables,
 * and reads the Assembly and Module rows. When the module belongs to an assembly, it also decodes
 * the manifest, unmanaged resources, method bodies and field data while the file is still open.
 * The type, member, parameter and generic tables are decoded later, once, by DecodeMetaData under
 * a lock, when Types, EntryPoint or custom attribute decoding first needs them. Custom attributes
 * are decoded in three cumulative levels (assembly, type, member), each guarded by a flag. Most
 * Decode steps remove their table from tableReader after reading it, so the order of the steps
 * matters and most of them run only once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using App.Resources;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Assembly
{
    internal class Module : IModule2
    {
        /// <summary>
        /// Shared by every Module instance. It is taken only by the Namespaces getter, so namespace
        /// collections are built one at a time across all modules, separately from the per-instance
        /// m_Lock.
        /// </summary>
        private static readonly object StaticLock = new object();

        /// <summary>
        /// The path exactly as the caller gave it. Environment variables in it are expanded only
        /// when the file is opened, and Name falls back to its file name without extension while no
        /// Module row has been read.
        /// </summary>
        private string location;
        /// <summary>
        /// The owning assembly. When it is null the constructor skips manifest decoding entirely,
        /// so the synthesized attribute constructors, method bodies and field data are never
        /// prepared.
        /// </summary>
        private Assembly assembly;

        /// <summary>
        /// Used only by ResolveTypeDeclaration to search other loaded assemblies. It may be null,
        /// in which case that search is skipped and the lookup falls back to a synthesized
        /// constructor reference.
        /// </summary>
        private IAssemblyManager assemblyManager;

        /// <summary>
        /// Stays SHA1 until the constructor reads the HashAlgId column of the Assembly row.
        /// </summary>
        private HashAlgorithm hashAlgorithm = HashAlgorithm.SHA1;

        /// <summary>
        /// This module's own assembly identity, built from the Assembly table row. It stays null
        /// for a module with no Assembly row, and GetKnownAssemblyReference compares its name
        /// against the known core names.
        /// </summary>
        private IAssemblyReference assemblyReference;

        /// <summary>
        /// Cache of the top-level type declarations, built once by the Types getter from
        /// typeDeclarationTable.
        /// </summary>
        private ITypeDeclaration[] types;

        /// <summary>
        /// Module-level custom attributes, grown one element at a time by AddCustomAttribute. A
        /// null value means none were found.
        /// </summary>
        private ICustomAttribute[] customAttributes;

        /// <summary>
        /// Indexed by zero-based MethodDef row. Each entry is null (no body or skipped), an empty
        /// byte array, the raw bytes of a tiny body, or a MethodBodyReader for a fat body. It is
        /// filled in DecodeManifest and released at the end of DecodeTypeDeclarationTable.
        /// </summary>
        private object[] methodBodyTable;

        /// <summary>
        /// Raw initial bytes of RVA-backed fields, indexed by zero-based Field row. Filled by
        /// DecodeFieldInitialDataTable and released once DecodeTypeDeclarationTable has turned them
        /// into initializers.
        /// </summary>
        private byte[][] fieldInitialDataTable;

        /// <summary>
        /// Library, Console or Application, chosen from the PE characteristics and subsystem in
        /// LoadPortableExecutableHeader.
        /// </summary>
        private AssemblyType type;

        /// <summary>
        /// Name column of the Module table. It stays null when no metadata is present, and the Name
        /// property then falls back to the file name.
        /// </summary>
        private string name;

        private ushort generation;

        /// <summary>
        /// A GUID read from the Module table, not an assembly version. It is the first of the three
        /// GUID columns read after the name.
        /// </summary>
        private Guid version;

        private Guid encoding;

        private Guid encodingBase;

        private string targetRuntimeVersion;

        /// <summary>
        /// Copied from the COFF header when the file is opened.
        /// </summary>
        private int fileAlignment;

        /// <summary>
        /// Created lazily by AssemblyReferences and filled by DecodeAssemblyReferenceTable.
        /// DecodeResourceTable and DecodeExportedTypeTable index this field directly rather than
        /// through the property, so they rely on that step having run first.
        /// </summary>
        private IAssemblyReferenceCollection assemblyReferenceTable;

        /// <summary>
        /// Created lazily by ModuleReferences and filled by DecodeModuleReferenceTable.
        /// ReadDllImportAttribute indexes this field directly to find the import scope.
        /// </summary>
        private IModuleReferenceCollection moduleReferenceTable;

        private IUnmanagedResourceCollection unmanagedResources;

        /// <summary>
        /// One entry per File table row, kept for GetModules and for resources implemented in
        /// another file.
        /// </summary>
        private ManifestFile[] fileTable;

        /// <summary>
        /// One resource per ManifestResource row, in row order. GetResources hands out this array
        /// itself.
        /// </summary>
        private IResource[] resourceTable;

        /// <summary>
        /// Indirection tables that DecodeToken consults only when debugTokenEncoding is set. Each
        /// holds the tokens read from its pointer table, and an empty array makes DecodeToken
        /// return list tokens unchanged.
        /// </summary>
        private int[] fieldPointer;
        private int[] methodPointer;
        private int[] propertyPointer;
        private int[] eventPointer;
        private int[] parameterPointer;

        /// <summary>
        /// Declaration tables indexed by zero-based row of their metadata tables. A token's row
        /// index is (token &amp; 0xFFFFFF) - 1, so token 0x06000004 refers to
        /// methodDeclarationTable[3]. All of them are filled by DecodeTypeDeclarationTable.
        /// </summary>
        private TypeDeclaration[] typeDeclarationTable;
        private MethodDeclaration[] methodDeclarationTable;
        private FieldDeclaration[] fieldDeclarationTable;
        private PropertyDeclaration[] propertyDeclarationTable;
        private EventDeclaration[] eventDeclarationTable;

        /// <summary>
        /// One TypeReference per TypeRef row. All of them are created before any is initialized, so
        /// a reference can name a later row as its scope.
        /// </summary>
        private TypeReference[] typeReferenceTable;
        /// <summary>
        /// Cache of decoded MemberRef rows, sized in DecodeTypeDeclarationTable and filled lazily
        /// by ReadMemberReference. Entries are reused only for lookups made without a generic
        /// context.
        /// </summary>
        private IMemberReference[] memberReferenceTable;
        /// <summary>
        /// Indexed by zero-based Param row. An entry holds a parameter declaration, or the method's
        /// return type when the row's sequence is 0. It is filled in DecodeTypeDeclarationTable and
        /// released at the end of DecodeMemberCustomAttributes.
        /// </summary>
        private object[] parameterDeclarationTable;
        /// <summary>
        /// Maps a parameter to the literal default value taken from the Constant table.
        /// ReadParameterCustomAttributeList turns it into a default-value attribute.
        /// </summary>
        private IDictionary parameterDefaultValueTable = new Hashtable();
        /// <summary>
        /// Maps a parameter to the array of custom attributes collected for it from the
        /// CustomAttribute and FieldMarshal tables.
        /// </summary>
        private IDictionary customAttributeTable = new Hashtable();

        /// <summary>
        /// One GenericParameter per GenericParam row, needed while decoding constraints and
        /// type-level attributes. It is released at the end of DecodeTypeCustomAttributes.
        /// </summary>
        private GenericParameter[] genericParameterTable;

        /// <summary>
        /// Shared void return type handed out by ReadVoidMethodReturnType.
        /// </summary>
        private IMethodReturnType voidMethodReturnType;

        /// <summary>
        /// Built on first use by ReadElementTypeReference with 85 slots indexed by ElementType
        /// value. Element types it does not list stay null.
        /// </summary>
        private ITypeReference[] elementTypeReferenceTable;

        /// <summary>
        /// Built on first use by GetKnownTypeReference and indexed by KnownTypeReference.
        /// </summary>
        private ITypeReference[] knownTypeReferenceTable;
        /// <summary>
        /// Two slots indexed by KnownAssemblyReference. Each slot is resolved once by
        /// GetKnownAssemblyReference and then reused.
        /// </summary>
        private IAssemblyReference[] knownAssemblyReferenceTable = new IAssemblyReference[2];

        /// <summary>
        /// Blob heap offset of each TypeSpec signature. Signatures are parsed again on every
        /// ReadTypeSpecification call.
        /// </summary>
        private int[] typeSpecificationTable;

        /// <summary>
        /// Parallel arrays for MethodSpec rows: the coded method token and the blob offset of the
        /// instantiation signature.
        /// </summary>
        private int[] methodSpecificationMethodTable;
        private int[] methodSpecificationInstantiationTable;

        /// <summary>
        /// Blob offsets of the StandAloneSig rows. Read both for local-variable signatures and for
        /// function-pointer signatures in ReadToken.
        /// </summary>
        private int[] localVariableSignatureTable;

        /// <summary>
        /// Synthesized constructor references for attributes that the metadata stores as flags or
        /// separate tables rather than as CustomAttribute rows. All are created in DecodeManifest,
        /// so they stay null when no owning assembly was given.
        /// </summary>
        private IMethodReference dllImportConstructor;
        private IMethodReference fieldOffsetConstructor;
        private IMethodReference marshalAsConstructor;
        private IMethodReference inConstructor;
        private IMethodReference outConstructor;
        private IMethodReference optionalConstructor;
        private IMethodReference structLayoutConstructor;
        private IMethodReference comImportConstructor;
        private IMethodReference serializableConstructor;
        private IMethodReference nonSerializedConstructor;
        private IMethodReference preserveSigConstructor;
        private IMethodReference methodImplConstructor;
        private IMethodReference permissionSetConstructor;
        private IMethodReference typeForwardedToConstructor;
        private IMethodReference defaultParameterValueConstructor;

        /// <summary>
        /// Set by the three custom attribute decoding levels as they start, so each level runs at
        /// most once.
        /// </summary>
        private bool assemblyCustomAttributes = false;
        private bool typeCustomAttributes = false;
        private bool memberCustomAttributes = false;

        /// <summary>
        /// Maps relative virtual addresses in the file to file offsets, and tests whether an
        /// address lies inside a section.
        /// </summary>
        private SectionHeaderTable sectionHeaderTable;

        /// <summary>
        /// Zero when the PE header has no CLI header, which makes HasMetaData false and skips all
        /// metadata work.
        /// </summary>
        private uint cliHeaderAddress = 0;
        /// <summary>
        /// Address of the unmanaged resource directory from the PE header. Zero means there are no
        /// unmanaged resources.
        /// </summary>
        private uint resourceTableAddress = 0;

        /// <summary>
        /// -1 means the CLI header did not declare that region. A resourceSize of 0 means the size
        /// is unknown, and DecodeResourceTable then bounds reads by the file length instead.
        /// </summary>
        private int metaDataOffset = -1;
        private int resourceOffset = -1;
        private int resourceSize = 0;

        /// <summary>
        /// Entry point token from the CLI header, resolved by the EntryPoint property.
        /// </summary>
        private int entryPoint = -1;
        /// <summary>
        /// The strong-name signature bytes, or an empty array when the file has no signature or the
        /// signature is all zero bytes.
        /// </summary>
        private byte[] hashValue = new byte[0];

        /// <summary>
        /// Raw metadata heaps taken from MetaDataReader. Strings, blobs, GUIDs and user strings are
        /// decoded from them on demand long after the file is closed.
        /// </summary>
        private byte[] stringHeap;
        private byte[] userStringHeap;
        private byte[] guidHeap;
        private byte[] blobHeap;

        /// <summary>
        /// A pool of three reusable blob readers. AllocateByteArrayReader takes from it and
        /// FreeByteArrayReader returns to it.
        /// </summary>
        private ByteArrayReader blobHeapReader1;
        private ByteArrayReader blobHeapReader2;
        private ByteArrayReader blobHeapReader3;

        private TableReader tableReader;

        /// <summary>
        /// Taken from MetaDataReader. When true, member list tokens are translated through the
        /// pointer tables by DecodeToken.
        /// </summary>
        private bool debugTokenEncoding = false;

        private bool pe32Plus = false;
        private bool required32Bit = false;
        private bool itanium = false;

        /// <summary>
        /// Guards both the one-time DecodeMetaData run and taking readers from the blob reader
        /// pool.
        /// </summary>
        private readonly object m_Lock = new object();
        private INamespaceCollection m_Namespaces;
        /// <summary>
        /// Set only after every step of DecodeMetaData has finished.
        /// </summary>
        private bool m_MetaDataRead;

        /// <summary>
        /// The file is opened only for the duration of this constructor, so everything that reads
        /// the file itself happens here: headers, heaps and tables, manifest rows, resource bytes,
        /// method bodies and field data. Later decoding works only from the tables and heaps kept
        /// in memory. Errors in the file surface as InvalidOperationException or
        /// NotSupportedException from here.
        /// </summary>
        public Module(IAssemblyManager assemblyManager, Assembly assembly, string location)
        {
            this.location = location;
            this.assembly = assembly;
            this.assemblyManager = assemblyManager;

            assemblyReference = null;
            types = null;
            customAttributes = null;

            // The stored location keeps its environment variables, and they are expanded only for
            // opening the file.
            using (FileStream fileStream = new FileStream(EnvironmentVariable.ExpandEnvironmentVariables(location), FileMode.Open, FileAccess.Read))
            {
                // Must come first, because HasMetaData depends on the CLI header address this
                // sets.
                LoadPortableExecutableHeader(fileStream);

                if (HasMetaData)
                {
                    fileStream.Position = 0;
                    LoadMetaData(fileStream);

                    Table table = tableReader[TableType.Assembly];
                    Table assemblyProcessorTable = tableReader[TableType.AssemblyProcessor];
                    Table assemblyOSTable = tableReader[TableType.AssemblyOS];

                    // A file with more than one AssemblyProcessor or AssemblyOS row is rejected
                    // outright.
                    if ((assemblyProcessorTable.Count > 1) || (assemblyOSTable.Count > 1))
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan46576x104(), location));
                    }

                    // Assembly table
                    if (table.Count > 0)
                    {
                        // Reads the Assembly row columns in order: hash algorithm, four version
                        // parts (major, minor, build, revision), flags, public key blob, name and
                        // culture. The Assembly table is not removed here, because
                        // DecodeAssemblyTable reads it again to synthesize version attributes.
                        hashAlgorithm = (HashAlgorithm) table.ReadUInt32();   // HashAlgorithm
                        IAssemblyReference assemblyReference = new Reflector.CodeModel.Memory.AssemblyReference();
                        assemblyReference.Context = this;
                        assemblyReference.Version = new Version(table.ReadUInt16(), table.ReadUInt16(), table.ReadUInt16(), table.ReadUInt16());
                        table.ReadUInt32();                                  // Flags
                        // GetByteArray turns blob offset 0 into an empty array, so an assembly
                        // without a public key gets an empty key rather than null.
                        assemblyReference.PublicKey = GetByteArray(table.ReadByteArray());
                        assemblyReference.Name = GetString(table.ReadString());
                        assemblyReference.Culture = GetString(table.ReadString());
                        // The hash value is the strong-name signature that LoadMetaData read
                        // earlier, not a column of the Assembly row.
                        assemblyReference.HashValue = this.hashValue;
                        this.assemblyReference = assemblyReference;
                    }

                    // Module table
                    Table moduleTable = tableReader[TableType.Module];
                    // Every module must have a Module row. Without one the constructor throws, and
                    // the location is named in the message.
                    if (moduleTable.Count >= 1)
                    {
                        generation = moduleTable.ReadUInt16();
                        name = GetString(moduleTable.ReadString());
                        version = GetGuid(moduleTable.ReadGuid());
                        encoding = GetGuid(moduleTable.ReadGuid());
                        encodingBase = GetGuid(moduleTable.ReadGuid());
                        // The row is consumed here, so no later step can read the Module table
                        // again.
                        tableReader.Remove(TableType.Module);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The module table does not have an entry: {0}", location));
                    }

                    // NOTE: For manifest parsing
                    if (this.Assembly != null)
                    {
                        fileStream.Position = 0;
                        // Reads over the whole file from its start, so the positions set later are
                        // absolute file offsets.
                        ByteArrayReader reader = new ByteArrayReader(fileStream);
                        DecodeManifest(reader);

                        if (resourceTableAddress > 0)
                        {
                            // Unmanaged resources
                            UnmanagedResources.Clear();
                            // Maps the resource directory's RVA to a file offset through the
                            // section headers. The directory is parsed only if that offset lies
                            // inside the file.
                            int offset = sectionHeaderTable.GetVirtualAddress(resourceTableAddress);
                            if (offset < reader.Length)
                            {
                                reader.Position = offset;
                                UnmanagedResourceTable unmanagedResourceTable = new UnmanagedResourceTable(reader, sectionHeaderTable);
                                UnmanagedResources.AddRange(unmanagedResourceTable.UnmanagedResources);
                            }
                        }
                    }

                    // These tables are dropped whether or not the manifest was decoded. The
                    // constructor only checks their row counts and never reads their contents.
                    tableReader.Remove(TableType.AssemblyProcessor);
                    tableReader.Remove(TableType.AssemblyOS);
                    tableReader.Remove(TableType.AssemblyRefProcessor);
                    tableReader.Remove(TableType.AssemblyRefOS);
                }
            }
        }

        /// <summary>
        /// Two modules are equal when their names match by ordinal string comparison. Any
        /// IModuleReference compares by name only, and anything else is unequal.
        /// </summary>
        public override bool Equals(object value)
        {
            IModuleReference moduleReference = value as IModuleReference;
            return (moduleReference != null) ? this.Name.Equals(moduleReference.Name) : false;
        }

        /// <summary>
        /// Hashes the same Name that Equals compares, so equal modules hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Orders by Name using String.CompareTo, which is culture-sensitive, unlike the ordinal
        /// comparison in Equals. A non-module argument throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            IModuleReference moduleReference = obj as IModuleReference;
            if (moduleReference != null)
            {
                return Name.CompareTo(moduleReference.Name);
            }

            throw new ArgumentException(StringTable2.DecodeSpan119890x56(), "obj");
        }

        public override string ToString()
        {
            return Name;
        }

        internal HashAlgorithm HashAlgorithm
        {
            get { return hashAlgorithm; }
        }

        internal IAssemblyReference AssemblyReference
        {
            get { return assemblyReference; }
        }

        internal bool HasMetaData
        {
            get { return (cliHeaderAddress != 0); }
        }

        /// <summary>
        /// Forwards to the owning assembly, so it needs a non-null assembly.
        /// </summary>
        internal string GetDocumentation(object value)
        {
            return assembly.GetDocumentation(value);
        }

        /// <summary>
        /// The low 24 bits of a StandAloneSig token are a one-based row number. For example, token
        /// 0x11000003 returns entry 2. The table exists only after DecodeMetaData has run.
        /// </summary>
        internal int GetLocalVariableSignatureOffset(int token)
        {
            int rowIndex = (token & 16777215) - 1;
            return localVariableSignatureTable[rowIndex];
        }

        /// <summary>
        /// Decoding assembly-level attributes also fills this module's own attribute list
        /// (Module-parent rows), so that call must come before the array is wrapped. Each call
        /// returns a new collection over the current array.
        /// </summary>
        public ICustomAttributeCollection Attributes
        {
            get
            {
                if (HasMetaData)
                {
                    DecodeAssemblyCustomAttributes();
                }

                if (customAttributes != null)
                {
                    return new CustomAttributeCollection(customAttributes);
                }
                else
                {
                    return CustomAttributeCollection.Empty;
                }
            }
        }

        /// <summary>
        /// A loaded module is its own resolved form.
        /// </summary>
        public IModule Resolve()
        {
            return this;
        }

        /// <summary>
        /// The location is fixed at construction, so the setter always throws
        /// NotSupportedException.
        /// </summary>
        public string Location
        {
            get { return this.location; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Prefers the Module table name. Before one is read, or when the file has no metadata, it
        /// falls back to the file name without extension. Equals, GetHashCode and CompareTo all
        /// depend on this value.
        /// </summary>
        public string Name
        {
            get { return (this.name != null) ? this.name : System.IO.Path.GetFileNameWithoutExtension(this.location); }
            set { this.name = value; }
        }

        public IAssembly Assembly
        {
            get { return this.assembly; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A module has no enclosing module, so Context is always null and cannot be set.
        /// </summary>
        public IModule Context
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public Guid Version
        {
            get { return this.version; }
            set { version = value; }
        }

        public string TargetRuntimeVersion
        {
            get { return targetRuntimeVersion; }
            set { targetRuntimeVersion = value; }
        }

        public int FileAlignment
        {
            get { return fileAlignment; }
            set { fileAlignment = value; }
        }

        /// <summary>
        /// Created on first access so the constructor can clear and fill it. No unmanaged resources
        /// means an empty collection, never null.
        /// </summary>
        public IUnmanagedResourceCollection UnmanagedResources
        {
            get
            {
                if (unmanagedResources == null)
                {
                    unmanagedResources = new Reflector.CodeModel.Memory.UnmanagedResourceCollection();
                }
                return unmanagedResources;
            }
        }

        /// <summary>
        /// Created on first access and filled by DecodeAssemblyReferenceTable during manifest
        /// decoding. For a module decoded without an assembly it stays empty.
        /// </summary>
        public IAssemblyReferenceCollection AssemblyReferences
        {
            get
            {
                if (assemblyReferenceTable == null)
                {
                    assemblyReferenceTable = new Reflector.CodeModel.Memory.AssemblyReferenceCollection();
                }
                return assemblyReferenceTable;
            }
        }

        public IModuleReferenceCollection ModuleReferences
        {
            get
            {
                if (moduleReferenceTable == null)
                {
                    moduleReferenceTable = new Reflector.CodeModel.Memory.ModuleReferenceCollection();
                }
                return moduleReferenceTable;
            }
        }

        /// <summary>
        /// The first call on a module with metadata decodes all metadata tables, then caches only
        /// the declarations whose Owner is an IModule, counting first so the array is sized
        /// exactly. Each call returns a fresh collection, so callers cannot change the cache.
        /// Without metadata the result is empty.
        /// </summary>
        public ITypeDeclarationCollection Types
        {
            get
            {
                if ((types == null) && HasMetaData)
                {
                    DecodeMetaData();

                    int count = 0;
                    for (int index = 0; index < typeDeclarationTable.Length; index++)
                    {
                        if (typeDeclarationTable[index].Owner is IModule)
                            count++;
                    }

                    types = new ITypeDeclaration[count];
                    count = 0;
                    for (int index = 0; index < typeDeclarationTable.Length; index++)
                    {
                        if (typeDeclarationTable[index].Owner is IModule)
                            types[count++] = typeDeclarationTable[index];
                    }
                }

                ITypeDeclarationCollection typeDeclarationCollection = new Reflector.CodeModel.Memory.TypeDeclarationCollection();
                if (types != null)
                {
                    typeDeclarationCollection.AddRange(types);
                }
                return typeDeclarationCollection;
            }
        }

        /// <summary>
        /// Grows the array by exactly one element per call, copying the old contents so attributes
        /// keep the order in which they were found.
        /// </summary>
        private void AddCustomAttribute(ICustomAttribute customAttribute)
        {
            if (customAttributes == null)
            {
                customAttributes = new ICustomAttribute[1];
                customAttributes[0] = customAttribute;
            }
            else
            {
                ICustomAttribute[] oldCustomAttributes = customAttributes;
                customAttributes = new ICustomAttribute[oldCustomAttributes.Length + 1];
                oldCustomAttributes.CopyTo(customAttributes, 0);
                customAttributes[oldCustomAttributes.Length] = customAttribute;
            }
        }

        /// <summary>
        /// Set from the PE header in LoadPortableExecutableHeader.
        /// </summary>
        internal AssemblyType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Returns the names of File rows that carry metadata, counting first so the array is
        /// exact. Before the manifest has been decoded, fileTable is null and the result is an
        /// empty array.
        /// </summary>
        internal string[] GetModules()
        {
            if (fileTable != null)
            {
                int count = 0;
                for (int index = 0; index < fileTable.Length; index++)
                {
                    if (fileTable[index].HasMetaData)
                        count++;
                }

                string[] modules = new string[count];
                count = 0;
                for (int index = 0; index < fileTable.Length; index++)
                {
                    if (fileTable[index].HasMetaData)
                        modules[count++] = fileTable[index].Name;
                }

                return modules;
            }
            return new string[0];
        }

        /// <summary>
        /// Returns the internal array itself, so callers see the same resource objects. It is null
        /// when the manifest was never decoded.
        /// </summary>
        internal IResource[] GetResources()
        {
            return resourceTable;
        }

        /// <summary>
        /// Assembly and module references come first, because GetKnownAssemblyReference and the
        /// resource and exported-type decoding look them up. The File table must be read before the
        /// resource table, which indexes it. Method bodies and field data are read here because
        /// this is the last point where the file is open.
        /// </summary>
        private void DecodeManifest(ByteArrayReader reader)
        {
            DecodeAssemblyReferenceTable();
            DecodeModuleReferenceTable();
            DecodeFileTable();
            DecodeResourceTable(reader);
            DecodeAssemblyTable();
            DecodeMethodBodyTable(reader);
            DecodeFieldInitialDataTable(reader);

            // Resolves once to this assembly, to one of its references, or to a synthesized
            // reference. All the attribute types below are placed in that assembly.
            IAssemblyReference assemblyReference = GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);
            // Each constructor has a void return and the parameter types the attribute's metadata
            // encoding implies. They are built once here and reused for every attribute
            // synthesized from flags or tables.
            this.dllImportConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "DllImportAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.ReadElementTypeReference(ElementType.String) }
                );

            this.fieldOffsetConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "FieldOffsetAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.ReadElementTypeReference(ElementType.Int32) }
                );

            this.inConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "InAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[0]
                );

            this.outConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "OutAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[0]
                );

            this.optionalConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "OptionalAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[0]
                );

            this.comImportConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "ComImportAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[0]
                );

            this.preserveSigConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "PreserveSigAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[0]
                );

            this.serializableConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System", "SerializableAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[0]
                );

            this.nonSerializedConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System", "NonSerializedAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[0]
                );

            this.marshalAsConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "MarshalAsAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.GetKnownTypeReference(KnownTypeReference.UnmanagedType) }
                );

            this.structLayoutConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.InteropServices", "StructLayoutAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.GetKnownTypeReference(KnownTypeReference.LayoutKind) }
                );

            this.methodImplConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.CompilerServices", "MethodImplAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.GetKnownTypeReference(KnownTypeReference.MethodImplOptions) }
                );

            this.permissionSetConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Security.Permissions", "PermissionSetAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.GetKnownTypeReference(KnownTypeReference.SecurityAction) }
                );

            this.typeForwardedToConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference, "System.Runtime.CompilerServices", "TypeForwardedToAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.ReadElementTypeReference(ElementType.Type) }
                );

            // Unlike the others, this attribute type is placed in the System known assembly rather
            // than the Mscorlib one.
            IAssemblyReference assemblyReference2 = GetKnownAssemblyReference(KnownAssemblyReference.System);
            this.defaultParameterValueConstructor = CreateConstructorReference(
                new TypeReference(assemblyReference2, "System.Runtime.InteropServices", "DefaultParameterValueAttribute"),
                this.ReadElementTypeReference(ElementType.Void),
                new IType[] { this.ReadElementTypeReference(ElementType.Object) }
                );
        }

        /// <summary>
        /// Each row is read in column order: version (four parts), flags, public key or token blob,
        /// name, culture and hash blob. Flag bit 0x1 marks the blob as a full public key rather
        /// than a token. Bit 0x100 marks the reference as retargetable. Row order is kept, so
        /// AssemblyRef row n is collection index n - 1.
        /// </summary>
        private void DecodeAssemblyReferenceTable()
        {
            // Clearing first keeps the collection equal to the table, even though the property may
            // already have created it empty.
            this.AssemblyReferences.Clear();
            Table table = this.tableReader[TableType.AssemblyRef];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                IAssemblyReference assemblyReference = new Reflector.CodeModel.Memory.AssemblyReference();
                assemblyReference.Context = this;
                assemblyReference.Version = new Version(table.ReadUInt16(), table.ReadUInt16(), table.ReadUInt16(), table.ReadUInt16());
                uint flags = table.ReadUInt32();
                if ((flags & 1) != 0)
                {
                    assemblyReference.PublicKey = this.GetByteArray(table.ReadByteArray());
                }
                else
                {
                    assemblyReference.PublicKeyToken = this.GetByteArray(table.ReadByteArray());
                }
                assemblyReference.Retargetable = (flags & 256) != 0;
                assemblyReference.Name = this.GetString(table.ReadString());
                assemblyReference.Culture = this.GetString(table.ReadString());
                assemblyReference.HashValue = this.GetByteArray(table.ReadByteArray());
                this.AssemblyReferences.Add(assemblyReference);
            }
            this.tableReader.Remove(TableType.AssemblyRef);
        }

        /// <summary>
        /// Module references keep row order, so ModuleRef row n becomes collection index n - 1, as
        /// ReadDllImportAttribute and ReadResolutionScope expect.
        /// </summary>
        private void DecodeModuleReferenceTable()
        {
            ModuleReferences.Clear();
            Table table = tableReader[TableType.ModuleRef];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                Reflector.CodeModel.Memory.ModuleReference moduleReference = new Reflector.CodeModel.Memory.ModuleReference();
                moduleReference.Context = this;
                moduleReference.Name = GetString(table.ReadString());
                ModuleReferences.Add(moduleReference);
            }
            tableReader.Remove(TableType.ModuleRef);
        }

        /// <summary>
        /// Each row holds flags, name and hash blob. Only flags equal to 0 count as containing
        /// metadata, and any other value marks a file without metadata.
        /// </summary>
        private void DecodeFileTable()
        {
            Table table = tableReader[TableType.File];
            fileTable = new ManifestFile[table.Count];
            for (int index = 0; index < fileTable.Length; index++)
            {
                ManifestFile file = new ManifestFile();
                // 1 = ContainsNoMetaData
                file.HasMetaData = (table.ReadUInt32() ==  0);
                file.Name = GetString(table.ReadString());
                file.HashValue = GetByteArray(table.ReadByteArray());
                fileTable[index] = file;
            }
            tableReader.Remove(TableType.File);
        }

        /// <summary>
        /// Each row holds an offset, flags, name and an Implementation coded token. A nil
        /// implementation means the data is embedded in this file. A non-nil one points to an
        /// AssemblyRef or File row. Any other implementation leaves the entry null, which throws
        /// NotSupportedException. Visibility is public only when (flags &amp; 7) == 1.
        /// </summary>
        private void DecodeResourceTable(ByteArrayReader reader)
        {
            Table manifestResourceTable = tableReader[TableType.ManifestResource];
            resourceTable = new IResource[manifestResourceTable.Count];

            for (int index = 0; index < resourceTable.Length; index++)
            {
                long offset = manifestResourceTable.ReadUInt32();
                uint flags = manifestResourceTable.ReadUInt32();
                string name = GetString(manifestResourceTable.ReadString());
                int implementationToken = manifestResourceTable.ReadCodedToken(CodedTokenType.Implementation);

                resourceTable[index] = null;

                // Type: Embedded resource (offset from the start of the COM descriptor's resource directory to this resource)
                //       If the Implementation token is nil then the offset is relative to the start of the PE file
                if (implementationToken == 0)
                {
                    IEmbeddedResource embeddedResource = new Reflector.CodeModel.Memory.EmbeddedResource();
                    embeddedResource.Module = this;
                    embeddedResource.Name = name;
                    embeddedResource.Visibility = (flags & 7) == 1 ? ResourceVisibility.Public : ResourceVisibility.Private;
                    // Value stays null unless every bound check below passes, so a damaged
                    // resource still appears, only without bytes.
                    embeddedResource.Value = null;
                    // An embedded resource can only be read when the CLI header declared a
                    // resource section.
                    if (resourceOffset != -1)
                    {
                        if (offset < reader.Length)
                        {
                            // The data starts with a 4-byte length prefix at resourceOffset +
                            // offset. For example, resourceOffset 0x2000 and offset 0x10 read the
                            // length at 0x2010 and the bytes from 0x2014.
                            reader.Position = (int) (resourceOffset + offset);
                            long embeddedResourceLenght = reader.ReadUInt32();
                            // Lengths of Int32.MaxValue or more cannot be passed to ReadBytes, so
                            // those resources are left without a value.
                            if (embeddedResourceLenght < Int32.MaxValue)
                            {
                                // With a known section size, the data must fit inside it. For
                                // example, size 100 and offset 40 accept a length of 60 but not
                                // 61.
                                if (resourceSize != 0)
                                {
                                    if ((offset + embeddedResourceLenght) <= resourceSize)
                                    {
                                        embeddedResource.Value = reader.ReadBytes((int) embeddedResourceLenght);
                                    }
                                }
                                else
                                {
                                    // Without a section size, the bytes must end before the end of
                                    // the file.
                                    if ((reader.Position + embeddedResourceLenght) < reader.Length)
                                    {
                                        embeddedResource.Value = reader.ReadBytes((int) embeddedResourceLenght);
                                    }
                                }
                            }
                        }
                    }
                    resourceTable[index] = embeddedResource;
                }
                else
                {
                    // The high byte of the token is the table type and the low 24 bits are the
                    // one-based row. For example, 0x23000002 means AssemblyRef row 2, which is
                    // index 1.
                    int tableType = implementationToken >> 24;
                    int rowIndex = (implementationToken & 16777215) - 1;
                    switch (tableType)
                    {
                        // 35 is 0x23, the AssemblyRef table. The lookup goes straight to the
                        // field, which DecodeAssemblyReferenceTable has already filled.
                        case 35: // AssemblyReference table
                        {
                            IAssemblyReference assemblyReference = this.assemblyReferenceTable[rowIndex];
                            IAssemblyReferenceResource assemblyReferenceResource = new Reflector.CodeModel.Memory.AssemblyReferenceResource();
                            assemblyReferenceResource.Name = name;
                            assemblyReferenceResource.Module = this;
                            assemblyReferenceResource.Visibility = (flags & 7) == 1 ? ResourceVisibility.Public : ResourceVisibility.Private;
                            assemblyReferenceResource.AssemblyReference = assemblyReference;
                            resourceTable[index] = assemblyReferenceResource;
                            break;
                        }

                        // 38 is 0x26, the File table. The resource keeps its offset and copies the
                        // file's name and hash from fileTable.
                        case 38: // File table
                        {
                            IFileResource fileResource = new Reflector.CodeModel.Memory.FileResource();
                            fileResource.Module = this;
                            fileResource.Name = name;
                            fileResource.Visibility = (flags & 7) == 1 ? ResourceVisibility.Public : ResourceVisibility.Private;
                            fileResource.Offset = (int) offset;
                            fileResource.Location = this.fileTable[rowIndex].Name;
                            fileResource.HashValue = this.fileTable[rowIndex].HashValue;
                            resourceTable[index] = fileResource;
                            break;
                        }
                    }

                }

                // Implementations from any other table leave the entry null, and the whole
                // manifest decode fails here with the resource name.
                if (resourceTable[index] == null)
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, ".net 2.0 feature is not supported {0}", name));
            }
            tableReader.Remove(TableType.ManifestResource);
        }

        /// <summary>
        /// Turns the Assembly row into synthesized attributes on the owning assembly. The version
        /// attribute is always added. The algorithm-id attribute is added only when the hash
        /// algorithm is not 0x8004, SHA1. The flags attribute is added only when some bit other
        /// than 0x1 is set. A table with no row or several rows adds nothing, but is still removed.
        /// </summary>
        private void DecodeAssemblyTable()
        {
            Table table = tableReader[TableType.Assembly];
            if (table.Count == 1)
            {
                uint hashAlgorithm = table.ReadUInt32();
                Version version = new Version(table.ReadUInt16(), table.ReadUInt16(), table.ReadUInt16(), table.ReadUInt16());
                uint flags = table.ReadUInt32();

                IMethodReference assemblyVersionConstructor = CreateConstructorReference(
                    new TypeReference(GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), "System.Reflection", "AssemblyVersionAttribute"),
                    this.ReadElementTypeReference(ElementType.Void),
                    new IType[] { this.ReadElementTypeReference(ElementType.String) }
                    );

                IExpression versionExpression1 = ReadLiteralExpression(version.ToString());
                this.assembly.AddCustomAttribute(new CustomAttribute(assemblyVersionConstructor, new IExpression[] { versionExpression1 }));

                if (hashAlgorithm != 0x8004)
                {
                    IMethodReference assemblyAlgorithmIdConstructor = CreateConstructorReference(
                        new TypeReference(GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), "System.Reflection", "AssemblyAlgorithmIdAttribute"),
                        this.ReadElementTypeReference(ElementType.Void),
                        new IType[] { this.GetKnownTypeReference(KnownTypeReference.AssemblyHashAlgorigthm) }
                        );
                    IExpression versionExpression2 = ReadLiteralExpression(hashAlgorithm);
                    this.assembly.AddCustomAttribute(new CustomAttribute(assemblyAlgorithmIdConstructor, new IExpression[] { versionExpression2 }));
                }

                // Bit 0x1 is excluded, so flags 0x0001 add nothing, while flags 0x0101 add an
                // attribute whose argument is the literal 0x0101.
                if ((flags & ~1u) != 0)
                {
                    IMethodReference assemblyFlagsConstructor = CreateConstructorReference(
                        new TypeReference(GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), "System.Reflection", "AssemblyFlagsAttribute"),
                        this.ReadElementTypeReference(ElementType.Void),
                        new IType[] { this.GetKnownTypeReference(KnownTypeReference.AssemblyReferenceFlags) }
                        );
                    IExpression versionExpression3 = ReadLiteralExpression(flags);
                    this.assembly.AddCustomAttribute(new CustomAttribute(assemblyFlagsConstructor, new IExpression[] { versionExpression3 }));
                }
            }
            tableReader.Remove(TableType.Assembly);
        }

        /// <summary>
        /// Reads the initial bytes of RVA-backed fields in three passes. The first records explicit
        /// class sizes from ClassLayout. The second works out the byte size of each RVA field from
        /// its signature. The third copies that many bytes from each FieldInitialData row's
        /// address. ClassLayout is not removed here, because DecodeClassLayoutTable reads it again
        /// later.
        /// </summary>
        private void DecodeFieldInitialDataTable(ByteArrayReader reader)
        {
            Table classLayoutTable = tableReader[TableType.ClassLayout];
            int classLayoutCount = classLayoutTable.Count;
            // Indexed by zero-based TypeDef row, so ReadElementTypeSize can look up an explicit
            // size for a value type defined here.
            int[] valueTypeSizeTable = new int[tableReader[TableType.TypeDef].Count];
            for (int classLayoutIndex = 0; classLayoutIndex < classLayoutCount; classLayoutIndex++)
            {
                classLayoutTable.ReadUInt16();     // PackingSize
                int classSize = (int) classLayoutTable.ReadUInt32();
                // ReadToken(2) reads a TypeDef index. A parent of -1 is skipped.
                int parent = classLayoutTable.ReadToken(2);

                if (parent != -1)
                {
                    int typeRowIndex = (parent & 16777215) - 1;
                    valueTypeSizeTable[typeRowIndex] = classSize;
                }
            }

            Table fieldTable = tableReader[TableType.Field];
            int fieldTableCount = fieldTable.Count;
            int[] fieldInitialDataSizeTable = new int[fieldTableCount];
            for (int index = 0; index < fieldTableCount; index++)
            {
                // The row is selected explicitly, because each field is read individually.
                fieldTable.Position = index;
                ushort flags = fieldTable.ReadUInt16();
                fieldTable.ReadString();      // Name
                int signature = fieldTable.ReadByteArray();
                // Only fields with flag 0x100 can have initial data, so the others keep size 0.
                if ((flags & 256) != 0)      // HasFieldInitialData
                {
                    ByteArrayReader fieldSignatureReader = AllocateByteArrayReader(signature);
                    // The first compressed value of a field signature must have 6 in its low four
                    // bits. Any other signature leaves the size at 0.
                    if ((fieldSignatureReader.ReadCompressedInt32() & 15) == 6)     // SigCallingConvField
                        fieldInitialDataSizeTable[index] = ReadElementTypeSize(fieldSignatureReader, valueTypeSizeTable);
                    FreeByteArrayReader(fieldSignatureReader);
                }
            }

            // Each row holds a 32-bit address followed by a Field token.
            Table fieldInitialDataTable = tableReader[TableType.FieldInitialData];
            int fieldInitialDataCount = fieldInitialDataTable.Count;
            uint[] offsetTable = new uint[fieldInitialDataCount];
            int[] rvaTable = new int[fieldInitialDataCount];
            for (int index = 0; index < fieldInitialDataCount; index++)
            {
                offsetTable[index] = fieldInitialDataTable.ReadUInt32();
                rvaTable[index] = fieldInitialDataTable.ReadToken(TableType.Field);
            }

            // Sized by the Field table, not by the number of data rows, so it can be indexed
            // directly by field row.
            this.fieldInitialDataTable = new byte[fieldTableCount][];
            for (int index = 0; index < fieldInitialDataCount; index++)
            {
                uint location = offsetTable[index];
                int fieldRowIndex = (rvaTable[index] & 16777215) - 1;

                // Address 0 means no data. Fields whose computed size is 0, such as strings or
                // unrecognized types, read zero bytes.
                if (location != 0)
                {
                    int size = fieldInitialDataSizeTable[fieldRowIndex];
                    // Both the first and the last byte must fall inside a section. For example,
                    // size 16 at 0x2050 checks 0x2050 and 0x205F.
                    if (this.sectionHeaderTable.IsVirtualAddress(location) && this.sectionHeaderTable.IsVirtualAddress((uint) (location + size - 1)))
                    {
                        reader.Position = this.sectionHeaderTable.GetVirtualAddress(location);
                        this.fieldInitialDataTable[fieldRowIndex] = reader.ReadBytes(size);
                    }
                }
            }
            tableReader.Remove(TableType.FieldInitialData);
        }

        /// <summary>
        /// Captures each method's body while the file is open. Rows with address 0, rows whose
        /// first flags word has 1 in its low two bits, and rows that IsDeleted matches keep a null
        /// entry. The MethodDef table is not removed, because DecodeTypeDeclarationTable reads it
        /// again.
        /// </summary>
        private void DecodeMethodBodyTable(ByteArrayReader reader)
        {
            Table methodDefinitionTable = tableReader[TableType.MethodDef];
            int count = methodDefinitionTable.Count;
            this.methodBodyTable = new object[count];

            uint[] offsetTable = new uint[count];
            int[] nameTable = new int[count];
            ushort[] flagsTable = new ushort[count];
            ushort[] implFlagsTable = new ushort[count];

            for (int index = 0; index < count; index++)
            {
                // Reads columns in table order: address, then two flag words, name, signature and
                // parameter list. Only the first four are kept.
                offsetTable[index] = methodDefinitionTable.ReadUInt32();
                flagsTable[index] = methodDefinitionTable.ReadUInt16();    // MethodImplFlags
                implFlagsTable[index] = methodDefinitionTable.ReadUInt16();// MethodFlags
                nameTable[index] = methodDefinitionTable.ReadString();
                methodDefinitionTable.ReadByteArray();
                methodDefinitionTable.ReadToken(TableType.Param);
            }

            for (int index = 0; index < count; index++)
            {
                uint offset = offsetTable[index];

                if ((offset == 0) || ((flagsTable[index] & 3) == 1) || this.IsDeleted(implFlagsTable[index], nameTable[index]))
                    continue;

                reader.Position = this.sectionHeaderTable.GetVirtualAddress(offset);
                // The low two bits of the first body byte select the header format.
                byte header = reader.ReadByte();
                switch (header & 3)
                {
                    // Values 0 and 1 are not a recognized body format, so the method gets an empty
                    // body instead of failing.
                    case 0x00:
                    case 0x01:
                        this.methodBodyTable[index] = new byte[0];
                        break;

                    case 0x02:  // Tiny
                        // A tiny header keeps the code size in its upper six bits. For example,
                        // header 0x1E gives 0x1E >> 2 = 7 bytes of code read directly.
                        this.methodBodyTable[index] = reader.ReadBytes(header >> 2);
                        break;

                    case 0x03:  // Fat
                        // In a fat header the second byte's top nibble is the header size in
                        // 4-byte units. Its low nibble joins the first byte to form the flags
                        // word.
                        byte flagsByte = reader.ReadByte();
                        ushort headerSize = (ushort) (flagsByte >> 4);
                        int codeSizeOffset = ((int) header | (flagsByte & 0x000F) << 8);

                        // Only a three-unit header whose flags fit in the first byte is passed on.
                        // For example, 0x1B with 0x30 gives flags 0x1B and a MethodBodyReader,
                        // while 0x1B with 0x31 gives 0x11B and an empty body.
                        if ((headerSize == 3) && ((codeSizeOffset & 0xFFFFFF00) == 0))
                        {
                            this.methodBodyTable[index] = new MethodBodyReader(reader, codeSizeOffset);
                        }
                        else
                        {
                            this.methodBodyTable[index] = new byte[0];
                        }
                        break;

                }
            }
            return;
        }

        /// <summary>
        /// Runs once per module under m_Lock, and does nothing after m_MetaDataRead is set. The
        /// order is required. Pointer tables come first because DecodeToken uses them. TypeRefs
        /// come before TypeDefs. Declarations come before interfaces, nesting, semantics, constants
        /// and generic parameters, which look them up. Generic parameters come before their
        /// constraints.
        /// </summary>
        private void DecodeMetaData()
        {
            lock (m_Lock)
            {
                if (!m_MetaDataRead)
                {
                    DecodeFieldPointerTable();
                    DecodeMethodPointerTable();
                    DecodePropertyPointerTable();
                    DecodeEventPointerTable();
                    DecodeParameterPointerTable();
                    DecodeTypeSpecificationTable();
                    DecodeMethodSpecificationTable();
                    DecodeTypeReferenceTable();
                    DecodeTypeDeclarationTable();
                    DecodeInterfaceTable();
                    DecodeNestedClassTable();
                    DecodeMethodSemanticsTable();
                    DecodeLiteralTable();
                    DecodeGenericParameterTable();
                    DecodeGenericParameterConstraintTable();
                    DecodeMethodImplementationTable();
                    DecodeLocalVariableSignatureTable();
                    DecodeEncodingLogTable();
                    DecodeEncodingMapTable();

                    m_MetaDataRead = true;
                }
            }
        }

        /// <summary>
        /// The five pointer-table readers store each row's token as read, then remove the table. A
        /// missing table gives an empty array, which makes DecodeToken pass tokens through
        /// unchanged.
        /// </summary>
        private void DecodeFieldPointerTable()
        {
            Table table = this.tableReader[TableType.FieldPtr];
            int count = table.Count;
            fieldPointer = new int[count];

            for (int index = 0; index < count; index++)
            {
                this.fieldPointer[index] = table.ReadToken(TableType.FieldPtr);
            }
            this.tableReader.Remove(TableType.FieldPtr);
        }

        private void DecodeMethodPointerTable()
        {
            Table table = this.tableReader[TableType.MethodPtr];
            int count = table.Count;
            this.methodPointer = new int[count];

            for (int index = 0; index < count; index++)
            {
                this.methodPointer[index] = table.ReadToken(TableType.MethodPtr);
            }
            this.tableReader.Remove(TableType.MethodPtr);
        }

        private void DecodePropertyPointerTable()
        {
            Table table = this.tableReader[TableType.PropertyPtr];
            int count = table.Count;
            this.propertyPointer = new int[count];

            for (int index = 0; index < count; index++)
            {
                this.propertyPointer[index] = table.ReadToken(TableType.PropertyPtr);
            }
            this.tableReader.Remove(TableType.PropertyPtr);
        }

        private void DecodeEventPointerTable()
        {
            Table table = this.tableReader[TableType.EventPtr];
            int count = table.Count;
            this.eventPointer = new int[count];

            for (int index = 0; index < count; index++)
            {
                this.eventPointer[index] = table.ReadToken(TableType.EventPtr);
            }
            this.tableReader.Remove(TableType.EventPtr);
        }

        private void DecodeParameterPointerTable()
        {
            Table table = this.tableReader[TableType.ParamPtr];
            int count = table.Count;
            this.parameterPointer = new int[count];

            for (int index = 0; index < count; index++)
            {
                this.parameterPointer[index] = table.ReadToken(TableType.ParamPtr);
            }
            this.tableReader.Remove(TableType.ParamPtr);
        }

        /// <summary>
        /// Keeps only the blob offset of each TypeSpec signature, which ReadTypeSpecification
        /// parses on demand.
        /// </summary>
        private void DecodeTypeSpecificationTable()
        {
            Table table = this.tableReader[TableType.TypeSpec];
            this.typeSpecificationTable = new int[table.Count];
            for (int index = 0; index < this.typeSpecificationTable.Length; index++)
            {
                this.typeSpecificationTable[index] = table.ReadByteArray();
            }
            this.tableReader.Remove(TableType.TypeSpec);
        }

        /// <summary>
        /// Keeps, for each MethodSpec row, the coded method token and the blob offset of its
        /// instantiation signature.
        /// </summary>
        private void DecodeMethodSpecificationTable()
        {
            Table table = this.tableReader[TableType.MethodSpec];
            this.methodSpecificationMethodTable = new int[table.Count];
            this.methodSpecificationInstantiationTable = new int[table.Count];
            for (int index = 0; index < this.methodSpecificationMethodTable.Length; index++)
            {
                this.methodSpecificationMethodTable[index] = table.ReadCodedToken(CodedTokenType.MethodDefOrRef);
                this.methodSpecificationInstantiationTable[index] = table.ReadByteArray();
            }
            this.tableReader.Remove(TableType.MethodSpec);
        }

        /// <summary>
        /// A TypeRef's resolution scope can be another TypeRef, possibly a later row, so every
        /// object is created first and then initialized. A row whose scope row is not later than
        /// itself is initialized at once. The others are deferred and retried in passes.
        /// </summary>
        private void DecodeTypeReferenceTable()
        {
            Table table = tableReader[TableType.TypeRef];
            typeReferenceTable = new TypeReference[table.Count];

            for (int index = 0; index < typeReferenceTable.Length; index++)
            {
                typeReferenceTable[index] = new TypeReference();
            }

            List<DelayedInitializer> delayedInitializers = new List<DelayedInitializer>();
            for (int index = 0; index < typeReferenceTable.Length; ++index)
            {
                int resolutionScope = table.ReadCodedToken(CodedTokenType.ResolutionScope);
                string name = GetString(table.ReadString());
                string nameSpace = GetString(table.ReadString());
                TypeReference typeReference = typeReferenceTable[index];
                int dependsOnItem;
                object scopeItem = ReadResolutionScope(resolutionScope, out dependsOnItem);
                // Rebuilds the row's own token. For example, index 4 gives 0x01000005.
                int token = 16777216 | (index + 1);

                if (dependsOnItem <= index)
                {
                    typeReference.Initialize(scopeItem, nameSpace, name, token);
                }
                else
                {
                    delayedInitializers.Add(new DelayedInitializer(index, dependsOnItem, typeReference, scopeItem, nameSpace, name, token));
                }
            }

            // In each pass, a deferred row is initialized when no row still waiting in that pass
            // has an index equal to its scope row. The rest carry over to the next pass. For
            // example, row 0 scoped by deferred row 3 waits one pass longer than row 3.
            while (delayedInitializers.Count > 0)
            {
                List<DelayedInitializer> values = delayedInitializers;
                delayedInitializers = new List<DelayedInitializer>();
                foreach (DelayedInitializer value in values)
                {
                    if (values.Exists(delegate(DelayedInitializer x) { return (x.index == value.dependsOn); }) == false)
                    {
                        value.typeReference.Initialize(value.scopeItem, value.nameSpace, value.name, value.token);
                    }
                    else
                    {
                        delayedInitializers.Add(value);
                    }
                }
            }

            tableReader.Remove(TableType.TypeRef);
        }

        /// <summary>
        /// Builds every type, field and method declaration and wires them into their types.
        /// Properties and events are attached through the PropertyMap and EventMap runs, and each
        /// Param row is matched to its method. The method body and field data arrays are consumed
        /// here and released. Synthesized attributes come from type, field and method flags, so the
        /// constructors made in DecodeManifest must exist.
        /// </summary>
        private void DecodeTypeDeclarationTable()
        {
            Table typeDefinitionTable = tableReader[TableType.TypeDef];
            int typeDefinitionCount = typeDefinitionTable.Count;
            Table fieldTable = tableReader[TableType.Field];
            int fieldCount = fieldTable.Count;
            Table methodDefinitionTable = tableReader[TableType.MethodDef];
            int methodDefinitionCount = methodDefinitionTable.Count;
            Table propertyTable = tableReader[TableType.Property];
            int propertyCount = propertyTable.Count;
            Table eventTable = tableReader[TableType.Event];
            int eventCount = eventTable.Count;
            Table parameterTable = tableReader[TableType.Param];
            int parameterCount = parameterTable.Count;

            typeDeclarationTable = new TypeDeclaration[typeDefinitionCount];
            methodDeclarationTable = new MethodDeclaration[methodDefinitionCount];
            fieldDeclarationTable = new FieldDeclaration[fieldCount];
            propertyDeclarationTable = new PropertyDeclaration[propertyCount];
            eventDeclarationTable = new EventDeclaration[eventCount];

            ushort[] packingSizeTable = new ushort[typeDefinitionCount];
            uint[] classSizeTable = new uint[typeDefinitionCount];
            // Must run before the type loop, which reads packing and class size per type, and it
            // removes ClassLayout.
            DecodeClassLayoutTable(packingSizeTable, classSizeTable);

            // One extra slot holds the token just past the last field, so type i owns fields from
            // fieldList[i] up to fieldList[i + 1]. For example, with 10 fields and lists 1, 4, 4
            // the sentinel is 0x0400000B and the counts are 3, 0 and 7.
            int[] fieldList = new int[typeDefinitionCount + 1];
            fieldList[typeDefinitionCount] = 0x04000000 | (fieldCount + 1);

            int[] methodList = new int[typeDefinitionCount + 1];
            methodList[typeDefinitionCount] = 0x06000000 | (methodDefinitionCount + 1);

            for (int index = 0; index < typeDefinitionCount; index++)
            {
                uint flags = typeDefinitionTable.ReadUInt32();
                string name = GetString(typeDefinitionTable.ReadString());
                string @namespace = GetString(typeDefinitionTable.ReadString());
                int baseType = typeDefinitionTable.ReadCodedToken(CodedTokenType.TypeDefOrRef);

                TypeDeclaration typeDeclaration = new TypeDeclaration(this, 0x02000000 | (index + 1), flags, name, @namespace, baseType);
                // Flag 0x1000 adds a ComImport attribute.
                if ((flags & 0x1000) != 0)      // Import
                {
                    typeDeclaration.AddCustomAttribute(new CustomAttribute(comImportConstructor, null));
                }

                // Flag 0x2000 adds a Serializable attribute.
                if ((flags & 0x2000) != 0)      // Serializable
                {
                    typeDeclaration.AddCustomAttribute(new CustomAttribute(serializableConstructor, null));
                }

                // A StructLayout attribute is added when the layout bits 0x18 are set, or when
                // ClassLayout gave a size or packing.
                if (((flags & 0x18) != 0) || (classSizeTable[index] != 0) || (packingSizeTable[index] != 0))      // LayoutMask
                {
                    ICustomAttribute structLayoutAttribute = ReadStructLayoutAttribute(flags, classSizeTable[index], packingSizeTable[index]);
                    typeDeclaration.AddCustomAttribute(structLayoutAttribute);
                }

                typeDeclarationTable[index] = typeDeclaration;

                // The FieldList and MethodList columns follow Extends, so this sequential read
                // reaches them after the flag checks.
                fieldList[index] = typeDefinitionTable.ReadToken(TableType.Field);
                methodList[index] = typeDefinitionTable.ReadToken(TableType.MethodDef);
            }

            // Filled per method row while methods are walked below. The extra last slot holds the
            // token just past the last Param row.
            int[] parameterList = new int[methodDefinitionCount + 1];
            parameterList[methodDefinitionCount] = 0x08000000 | (parameterCount + 1);

            Table propertyMapTable = tableReader[TableType.PropertyMap];
            int propertyMapCount = propertyMapTable.Count;
            // The extra last slot marks the end, with parent -1 and a list token just past the
            // last property.
            int[] propertyMapParents = new int[propertyMapCount + 1];
            int[] propertyMapList = new int[propertyMapCount + 1];
            propertyMapParents[propertyMapCount] = -1;
            propertyMapList[propertyMapCount] = 0x17000000 | (propertyCount + 1);
            for (int index = 0; index < propertyMapCount; index++)
            {
                // Parents are stored as zero-based TypeDef rows, so a nil parent becomes -1.
                propertyMapParents[index] = (propertyMapTable.ReadToken(2) & 16777215) - 1;
                propertyMapList[index] = propertyMapTable.ReadToken(TableType.Property);
            }

            Table eventMapTable = tableReader[TableType.EventMap];
            int eventMapCount = eventMapTable.Count;
            int[] eventMapParents = new int[eventMapCount + 1];
            int[] eventMapList = new int[eventMapCount + 1];
            eventMapParents[eventMapCount] = -1;
            eventMapList[eventMapCount] = 0x14000000 | (eventCount + 1);
            for (int index = 0; index < eventMapCount; index++)
            {
                eventMapParents[index] = (eventMapTable.ReadToken(2) & 16777215) - 1;
                eventMapList[index] = eventMapTable.ReadToken(TableType.Event);
            }

            for (int index = 0; index < typeDeclarationTable.Length; index++)
            {
                TypeDeclaration typeDeclaration = typeDeclarationTable[index];

                FieldDeclaration[] fields = null;
                int fieldToken = fieldList[index];
                // For example, list tokens 0x04000004 and 0x04000007 give 3 fields, namely rows 4,
                // 5 and 6.
                int typeFieldCount = (fieldList[index + 1] & 16777215) - (fieldToken & 16777215);
                if (typeFieldCount > 0)
                {
                    fields = new FieldDeclaration[typeFieldCount];
                    for (int index2 = 0; index2 < typeFieldCount; index2++)
                    {
                        // Translates the list position through FieldPtr when debugTokenEncoding is
                        // on. Otherwise the token is used as is.
                        int token = DecodeToken(fieldToken);
                        int rowIndex = (token & 16777215) - 1;

                        fieldTable.Position = rowIndex;
                        ushort flags = fieldTable.ReadUInt16();
                        int name = fieldTable.ReadString();
                        int signature = fieldTable.ReadByteArray();

                        FieldDeclaration fieldDeclaration = new FieldDeclaration(typeDeclaration, flags, name, signature);

                        if ((flags & 0x0100) != 0)      // HasFieldRVA
                        {
                            // The bytes come from DecodeFieldInitialDataTable. A field with the
                            // flag but no readable data gets no initializer.
                            byte[] initializerBytes = fieldInitialDataTable[rowIndex];
                            if (initializerBytes != null)
                            {
                                fieldDeclaration.Initializer = ReadLiteralExpression(initializerBytes);
                            }
                        }

                        // Flag 0x0080 adds a NonSerialized attribute.
                        if ((flags & 0x0080) != 0)      // NotSerialized
                        {
                            fieldDeclaration.AddCustomAttribute(new CustomAttribute(nonSerializedConstructor, null));
                        }

                        // Recorded by row for token lookups and in the type's own list.
                        fieldDeclarationTable[rowIndex] = fields[index2] = fieldDeclaration;
                        fieldToken++;
                    }
                }

                MethodDeclaration[] methods = null;
                int methodToken = methodList[index];
                int methodCount = (methodList[index + 1] & 16777215) - (methodToken & 16777215);
                if (methodCount > 0)
                {
                    methods = new MethodDeclaration[methodCount];
                    for (int index2 = 0; index2 < methodCount; index2++)
                    {
                        int token = DecodeToken(methodToken);
                        int rowIndex = (token & 16777215) - 1;

                        methodDefinitionTable.Position = rowIndex;
                        // The address is skipped. The two flag words follow it in table order.
                        methodDefinitionTable.ReadUInt32();      // RVA
                        ushort implFlags = methodDefinitionTable.ReadUInt16();
                        ushort flags = methodDefinitionTable.ReadUInt16();
                        string name = GetString(methodDefinitionTable.ReadString());
                        int signture = methodDefinitionTable.ReadByteArray();

                        // The method keeps its list-position token and takes its body from the
                        // array filled during manifest decoding, by the translated row.
                        MethodDeclaration methodDeclaration = new MethodDeclaration(typeDeclaration, methodToken, flags, name, signture, methodBodyTable[rowIndex]);

                        // Bit 0x0080 of the implementation flags adds a PreserveSig attribute. It
                        // is then cleared, so it is not repeated inside a MethodImpl attribute.
                        // For example, 0x0088 yields PreserveSig plus MethodImpl with 0x0008.
                        if ((implFlags & 0x0080) != 0)      // PreserveSig
                        {
                            methodDeclaration.AddCustomAttribute(new CustomAttribute(preserveSigConstructor, null));
                        }

                        implFlags &= 0xFF7F;

                        if (implFlags != 0)
                        {
                            ICustomAttribute methodImplAttribute = ReadMethodImplAttribute(implFlags);
                            methodDeclaration.AddCustomAttribute(methodImplAttribute);
                        }

                        methodDeclarationTable[rowIndex] = methods[index2] = methodDeclaration;

                        // The ParamList column follows the signature. It is stored by the method's
                        // row for the parameter pass.
                        parameterList[rowIndex] = methodDefinitionTable.ReadToken(TableType.Param);
                        methodToken++;
                    }
                }

                typeDeclaration.SetFields(fields);
                typeDeclaration.SetMethods(methods);
            }

            // Each PropertyMap row owns the properties from its list start up to the next row's
            // start. Next starts that lie beyond the property count are skipped until a usable one
            // or the sentinel is found. For example, with 5 properties and lists 1 and 4 plus
            // sentinel 6, the counts are 3 and 2.
            if (propertyCount != 0)
            {
                for (int index = 0; index < propertyMapParents.Length - 1; index++)
                {
                    TypeDeclaration typeDeclaration = null;
                    if (propertyMapParents[index] != -1)
                        typeDeclaration = typeDeclarationTable[propertyMapParents[index]];

                    int propertyList = propertyMapList[index];
                    int startIndex = (propertyList & 16777215) - 1;

                    if (startIndex < propertyCount)
                    {
                        int nextRowIndex = 1;
                        int startNextIndex = (propertyMapList[index + nextRowIndex] & 16777215) - 1;
                        while (startNextIndex > propertyCount)
                        {
                            nextRowIndex++;
                            if (nextRowIndex >= propertyMapList.Length)
                                break;
                            startNextIndex = (propertyMapList[index + nextRowIndex] & 16777215) - 1;
                        }

                        // A map row with no valid end is skipped, so its properties get no
                        // declaration.
                        if (startNextIndex <= propertyCount)
                        {
                            int propertyListCount = startNextIndex - startIndex;
                            PropertyDeclaration[] properties = new PropertyDeclaration[propertyListCount];
                            for (int index2 = 0; index2 < propertyListCount; index2++)
                            {
                                int token = DecodeToken(propertyList);
                                int propertyRowIndex = (token & 16777215) - 1;

                                propertyTable.Position = propertyRowIndex;
                                ushort flags = propertyTable.ReadUInt16();
                                int name = propertyTable.ReadString();
                                int type = propertyTable.ReadByteArray();

                                PropertyDeclaration propertyDeclaration = new PropertyDeclaration(typeDeclaration, flags, name, type);
                                this.propertyDeclarationTable[propertyRowIndex] = properties[index2] = propertyDeclaration;

                                propertyList++;
                            }

                            // Properties of a map row with a nil parent are still recorded by row
                            // but belong to no type.
                            if (typeDeclaration != null)
                            {
                                typeDeclaration.SetProperties(properties);
                            }
                        }
                    }
                }
            }

            // Events follow the same start-to-next-start scheme as properties, using EventMap and
            // its sentinel.
            if (eventCount != 0)
            {
                for (int index = 0; index < eventMapParents.Length - 1; index++)
                {
                    TypeDeclaration typeDeclaration = null;
                    if (eventMapParents[index] != -1)
                        typeDeclaration = typeDeclarationTable[eventMapParents[index]];

                    int eventList = eventMapList[index];
                    int startIndex = (eventList & 16777215) - 1;

                    if (startIndex < eventCount)
                    {
                        int nextRowIndex = 1;
                        int startNextIndex = (eventMapList[index + nextRowIndex] & 16777215) - 1;
                        while (startNextIndex > eventCount)
                        {
                            nextRowIndex++;
                            if (nextRowIndex >= eventMapList.Length)
                                break;
                            startNextIndex = (eventMapList[index + nextRowIndex] & 16777215) - 1;
                        }

                        if (startNextIndex <= eventCount)
                        {
                            int eventListCount = startNextIndex - startIndex;
                            EventDeclaration[] events = new EventDeclaration[eventListCount];
                            for (int index2 = 0; index2 < eventListCount; index2++)
                            {
                                int token = DecodeToken(eventList);
                                int eventRowIndex = (token & 16777215) - 1;

                                eventTable.Position = eventRowIndex;
                                ushort flags = eventTable.ReadUInt16();
                                int name = eventTable.ReadString();
                                int type = eventTable.ReadCodedToken(CodedTokenType.TypeDefOrRef);

                                EventDeclaration eventDeclaration = new EventDeclaration(typeDeclaration, flags, name, type);
                                eventDeclarationTable[eventRowIndex] = events[index2] = eventDeclaration;

                                eventList++;
                            }

                            if (typeDeclaration != null)
                            {
                                typeDeclaration.SetEvents(events);
                            }
                        }
                    }
                }
            }

            // Bodies and field data have been handed to their declarations, so the arrays are
            // released.
            methodBodyTable = null;
            fieldInitialDataTable = null;

            Table memberRefTable = tableReader[TableType.MemberRef];
            // Sized now, and filled lazily by ReadMemberReference.
            memberReferenceTable = new IMemberReference[memberRefTable.Count];

            parameterDeclarationTable = new object[parameterCount];

            // Each method owns Param rows from its ParamList start to the next later method whose
            // start is non-nil. Nil starts are skipped, and the sentinel closes the last run. For
            // example, with 5 params and starts 1 and 3, the counts are 2 and 3.
            for (int index = 0; index < methodDefinitionCount; index++)
            {
                MethodDeclaration methodDeclaration = methodDeclarationTable[index];

                int parameterToken = parameterList[index];
                int parameterListCount = 0;

                int rowIndex = (parameterToken & 16777215) - 1;
                // A nil ParamList, or a method not owned by any type (left 0), has no parameter
                // rows.
                if (rowIndex != -1)
                {
                    int nextRowIndex = index + 1;
                    int nextRowIndexSafely = -1;
                    while (nextRowIndexSafely == -1)
                    {
                        if (nextRowIndex >= parameterList.Length)
                            break;

                        nextRowIndexSafely = (parameterList[nextRowIndex] & 16777215) - 1;
                        nextRowIndex++;
                    }

                    if (nextRowIndexSafely != -1)
                        parameterListCount = nextRowIndexSafely - rowIndex;
                }

                for (int index2 = 0; index2 < parameterListCount; index2++)
                {
                    int token = DecodeToken(parameterToken);
                    int rowIndex2 = (token & 16777215) - 1;
                    parameterTable.Position = rowIndex2;
                    ushort flags = parameterTable.ReadUInt16();
                    ushort sequence = parameterTable.ReadUInt16();
                    int name = parameterTable.ReadString();

                    // Flags are attached by sequence number, before the row is matched to a
                    // parameter.
                    methodDeclaration.SetParameterFlags(sequence, flags);

                    // Sequence 0 describes the return value, so its entry holds the method's
                    // return type instead of a parameter.
                    if (sequence == 0)
                    {
                        parameterDeclarationTable[rowIndex2] = methodDeclaration.ReturnType;
                    }
                    else
                    {
                        int currentParameterCount = methodDeclaration.GetParameterCount();
                        // Sequences are one-based, so sequence 1 names parameter 0.
                        if ((sequence - 1) < currentParameterCount)
                        {
                            methodDeclaration.SetParameterName(sequence, name);
                            parameterDeclarationTable[rowIndex2] = methodDeclaration.GetParameter(sequence - 1);
                        }
                        else
                        {
                            // A sequence beyond the signature's parameters throws
                            // ArgumentOutOfRangeException. The exceptions are methods named
                            // Invoke, variable-argument methods with one extra parameter, and
                            // types owned by a module named System.Data.
                            bool assert = true;
                            // Debugger
                            if (methodDeclaration.Name == "Invoke")
                                assert = false;
                            // Vararg
                            if ((methodDeclaration.CallingConvention == MethodCallingConvention.VariableArguments) && ((sequence - 1) < (currentParameterCount + 1)))
                                assert = false;
                            // Signature
                            ITypeReference typeReference = methodDeclaration.DeclaringType as ITypeReference;
                            if (typeReference != null)
                            {
                                IModule module = typeReference.Owner as IModule;
                                if ((module != null) && (module.Name == "System.Data"))
                                    assert = false;
                            }

                            if (assert)
                                throw new ArgumentOutOfRangeException(StringTable2.DecodeSpan40414x16());
                        }
                    }

                    parameterToken++;
                }
            }

            tableReader.Remove(TableType.Param);
            tableReader.Remove(TableType.TypeDef);
            tableReader.Remove(TableType.Field);
            tableReader.Remove(TableType.MethodDef);
            tableReader.Remove(TableType.Property);
            tableReader.Remove(TableType.Event);
            tableReader.Remove(TableType.PropertyMap);
            tableReader.Remove(TableType.EventMap);
        }

        /// <summary>
        /// Each row holds packing size, class size and parent TypeDef. Values go to the parent's
        /// zero-based row, and a nil parent (row index -1) is skipped.
        /// </summary>
        private void DecodeClassLayoutTable(ushort[] packingSizeTable, uint[] classSizeTable)
        {
            Table table = tableReader[TableType.ClassLayout];
            int count = table.Count;

            for (int index = 0; index < count; index++)
            {
                ushort packingSize = table.ReadUInt16();
                uint classSize = table.ReadUInt32();
                int parent = table.ReadToken(2);

                int rowIndex = (parent & 16777215) - 1;
                if (rowIndex != -1)
                {
                    packingSizeTable[rowIndex] = packingSize;
                    classSizeTable[rowIndex] = classSize;
                }
            }
            tableReader.Remove(TableType.ClassLayout);
        }

        /// <summary>
        /// Each row pairs a TypeDef with an interface coded token. The interface is resolved with
        /// the implementing type as generic context, so type parameters bind to it. A nil class row
        /// is ignored.
        /// </summary>
        private void DecodeInterfaceTable()
        {
            Table table = tableReader[TableType.InterfaceImpl];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int parent = table.ReadToken(2);                                // TypeDef
                int interfaceType = table.ReadCodedToken(CodedTokenType.TypeDefOrRef);    // TypeRef

                int rowIndex = (parent & 16777215) - 1;
                if (rowIndex >= 0)
                {
                    TypeDeclaration typeDeclaration = typeDeclarationTable[rowIndex];
                    ITypeReference interfaceReference = (ITypeReference) ReadTypeOrTypeReference(interfaceType, typeDeclaration, null);
                    typeDeclaration.AddInterfaceType(interfaceReference);
                }
            }
            tableReader.Remove(TableType.InterfaceImpl);
        }

        /// <summary>
        /// Each row links a nested TypeDef to its enclosing TypeDef in both directions. A row with
        /// an out-of-range index throws IndexOutOfRangeException, which is caught, so that row is
        /// ignored.
        /// </summary>
        private void DecodeNestedClassTable()
        {
            Table table = tableReader[TableType.NestedClass];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int nestedClass = table.ReadToken(2);
                int enclosingClass = table.ReadToken(2);

                try
                {
                    TypeDeclaration typeDeclaration = typeDeclarationTable[(nestedClass & 16777215) - 1];
                    TypeDeclaration declaringType = typeDeclarationTable[(enclosingClass & 16777215) - 1];
                    typeDeclaration.SetDeclaringType(declaringType);
                    declaringType.AddNestedType(typeDeclaration);
                }
                catch (IndexOutOfRangeException) { }
            }
            tableReader.Remove(TableType.NestedClass);
        }

        /// <summary>
        /// Each row binds a method to a property or event. For properties, semantics 2 sets the
        /// getter, 1 sets the setter and 4 is ignored. For events, 8 sets add, 0x10 sets remove and
        /// 0x20 sets invoke. Other semantics or association tables throw. Nothing is looked up when
        /// the target declaration table is empty.
        /// </summary>
        private void DecodeMethodSemanticsTable()
        {
            Table tableMethodSemantics = tableReader[TableType.MethodSemantics];
            int count = tableMethodSemantics.Count;

            for (int index = 0; index < count; index++)
            {
                ushort semantics = tableMethodSemantics.ReadUInt16();
                // ReadToken(6) reads a MethodDef index.
                int method = tableMethodSemantics.ReadToken(6);
                int association = tableMethodSemantics.ReadCodedToken(CodedTokenType.HasSemantics);   // HasSemantic

                MethodDeclaration methodDeclaration = methodDeclarationTable[(method & 16777215) - 1];
                // The high byte of the association is its table: 23 (0x17) is Property and 20
                // (0x14) is Event.
                switch (association >> 24)
                {
                    case 23:      // Property
                        if (propertyDeclarationTable.Length != 0)
                        {
                            PropertyDeclaration propertyDeclaration = propertyDeclarationTable[(association & 16777215) - 1];
                            switch (semantics)
                            {
                                case 0x0002:    // Getter
                                    propertyDeclaration.GetMethod = methodDeclaration;
                                    break;
                                case 0x0001:    // Setter
                                    propertyDeclaration.SetMethod = methodDeclaration;
                                    break;
                                case 0x0004:    // Other
                                    break;
                                default:
                                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "MethodSemantics->Semantics (Unknown table type): {0}", semantics.ToString(CultureInfo.InvariantCulture)));
                            }
                        }
                        break;
                    case 20:     // Event
                        if (eventDeclarationTable.Length != 0)
                        {
                            EventDeclaration eventDeclaration = eventDeclarationTable[(association & 16777215) - 1];
                            switch (semantics)
                            {
                                case 0x0008:    // AddOn
                                    eventDeclaration.SetAddMethod(methodDeclaration);
                                    break;

                                case 0x0010:    // RemoveOn
                                    eventDeclaration.SetRemoveMethod(methodDeclaration);
                                    break;

                                case 0x0020:    // Fire
                                    eventDeclaration.SetInvokeMethod(methodDeclaration);
                                    break;

                                default:
                                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "MethodSemantics->Semantics (Unknown table type): {0}", semantics.ToString(CultureInfo.InvariantCulture)));
                            }
                        }
                        break;

                    default:
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "MethodSemantics->Association (Unknown table type): {0}", association.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                }
            }

            tableReader.Remove(TableType.MethodSemantics);
        }

        /// <summary>
        /// Each Constant row holds an element type, a parent coded token and a value blob. The
        /// value is decoded by element type, and Class or Object constants become null. The literal
        /// becomes a field or property initializer, or a parameter default. Parents from other
        /// tables are read and dropped. An out-of-range read becomes InvalidOperationException
        /// naming the parent token.
        /// </summary>
        private void DecodeLiteralTable()
        {
            Table table = tableReader[TableType.Constant];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                ElementType constType = (ElementType) table.ReadUInt16();
                int parent = table.ReadCodedToken(CodedTokenType.HasConst);
                ByteArrayReader reader = AllocateByteArrayReader(table.ReadByteArray());
                object value = null;
                try
                {
                    switch (constType)
                    {
                        case ElementType.Boolean:
                            ReadElementTypeReference(constType);
                            value = reader.ReadBoolean();
                            break;
                        case ElementType.Char:
                        {
                            // A char constant stored in one byte is widened with a zero high byte.
                            // For example, blob {0x41} reads as char 0x0041.
                            if (reader.Length == 1)
                            {
                                byte[] temp = new byte[2];
                                temp[0] = reader.ReadByte();
                                ByteArrayReader r = new ByteArrayReader(temp);
                                this.ReadElementTypeReference(constType);
                                value = r.ReadChar();
                            }
                            else
                            {
                                ReadElementTypeReference(constType);
                                value = reader.ReadChar();
                            }
                            break;
                        }
                        case ElementType.SByte:
                            ReadElementTypeReference(constType);
                            value = reader.ReadSByte();
                            break;
                        case ElementType.Byte:
                            ReadElementTypeReference(constType);
                            value = reader.ReadByte();
                            break;
                        case ElementType.Int16:
                            ReadElementTypeReference(constType);
                            value = reader.ReadInt16();
                            break;
                        case ElementType.UInt16:
                            ReadElementTypeReference(constType);
                            value = reader.ReadUInt16();
                            break;
                        case ElementType.Int32:
                            ReadElementTypeReference(constType);
                            value = reader.ReadInt32();
                            break;
                        case ElementType.UInt32:
                            ReadElementTypeReference(constType);
                            value = reader.ReadUInt32();
                            break;
                        case ElementType.Int64:
                            ReadElementTypeReference(constType);
                            value = reader.ReadInt64();
                            break;
                        case ElementType.UInt64:
                            ReadElementTypeReference(constType);
                            value = reader.ReadUInt64();
                            break;
                        case ElementType.Single:
                            ReadElementTypeReference(constType);
                            value = reader.ReadSingle();
                            break;
                        case ElementType.Double:
                            ReadElementTypeReference(constType);
                            value = reader.ReadDouble();
                            break;
                        case ElementType.String:
                            ReadElementTypeReference(constType);
                            // The whole blob is read as UTF-16 with no length prefix, so an empty
                            // blob gives an empty string.
                            value = DecodeStringUtf16(reader.ReadBytes(reader.Length));
                            break;
                        case ElementType.Class:
                            value = null;
                            break;
                        case ElementType.Object:
                            value = null;
                            break;
                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Constant->Type (Unknown table type): {0}", constType.ToString()));
                    }
                }
                catch (IndexOutOfRangeException error)
                {
                    string message = String.Format(CultureInfo.InvariantCulture, "Constant->BlobIndex, value: {0}, {1}", parent.ToString(StringTable2.ReadSegment16448x4()), constType.ToString());
                    throw new InvalidOperationException(message, error);
                }

                switch (parent >> 24)
                {
                    case 0x04:     // Field
                    {
                        FieldDeclaration fieldDeclaration = fieldDeclarationTable[(parent & 16777215) - 1];
                        fieldDeclaration.Initializer = ReadLiteralExpression(value);
                        break;
                    }
                    case 0x08:     // Param
                    {
                        int rowIndex = (parent & 16777215) - 1;
                        IParameterDeclaration parameterDeclaration = (IParameterDeclaration) parameterDeclarationTable[rowIndex];
                        // Defaults are kept in a dictionary rather than on the parameter.
                        // Hashtable.Add throws if the same parameter gets two constants.
                        parameterDefaultValueTable.Add(parameterDeclaration, ReadLiteralExpression(value));
                        break;
                    }
                    case 0x17:     // Property
                    {
                        PropertyDeclaration propertyDeclaration = propertyDeclarationTable[(parent & 16777215) - 1];
                        propertyDeclaration.Initializer = ReadLiteralExpression(value);
                        break;
                    }
                }

                FreeByteArrayReader(reader);
            }
            tableReader.Remove(TableType.Constant);
        }

        /// <summary>
        /// Each row holds number, flags, owner and name. Table version 0x100 adds a 4-byte column
        /// and 0x101 a 2-byte column, both skipped. Each parameter is registered on its owning
        /// method (0x06) or type (0x02) at its position. Any other owner throws.
        /// </summary>
        private void DecodeGenericParameterTable()
        {
            Table table = this.tableReader[TableType.GenericParam];
            int count = table.Count;
            this.genericParameterTable = new GenericParameter[count];

            short version = this.tableReader.Version;

            for (int index = 0; index < count; index++)
            {
                ushort position = table.ReadUInt16();
                ushort flags = table.ReadUInt16();
                int owner = table.ReadCodedToken(CodedTokenType.TypeOrMethodDef);
                string name = this.GetString(table.ReadString());

                if (version == 0x100)
                    table.ReadUInt32();
                if (version == 0x101)
                    table.ReadUInt16();

                switch (owner >> 24)
                {
                    case 6:      // MethodDef
                    {
                        MethodDeclaration ownerDeclaration = methodDeclarationTable[(owner & 16777215) - 1];
                        this.genericParameterTable[index] = new GenericParameter(ownerDeclaration, position, flags, name);
                        ownerDeclaration.AddGenericParameter(position, this.genericParameterTable[index]);
                        break;
                    }

                    case 2:      // TypeDef
                        TypeDeclaration ownerDeclaration1 = this.typeDeclarationTable[(owner & 16777215) - 1];
                        this.genericParameterTable[index] = new GenericParameter(ownerDeclaration1, position, flags, name);
                        ownerDeclaration1.AddGenericParameter(position, this.genericParameterTable[index]);
                        break;

                    default:
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "GenericParam->Owner (Unknown table type): {0}", owner.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                }
            }
            this.tableReader.Remove(TableType.GenericParam);
        }

        /// <summary>
        /// ReadToken(42) reads a GenericParam index (42 is 0x2A). For a method's parameter, the
        /// declaring type is resolved too, so a constraint can refer to both type and method
        /// parameters.
        /// </summary>
        private void DecodeGenericParameterConstraintTable()
        {
            Table table = this.tableReader[TableType.GenericParamConstraint];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int owner = table.ReadToken(42);
                int constraint = table.ReadCodedToken(CodedTokenType.TypeDefOrRef);    // TypeDefOrRef

                GenericParameter genericParameter = this.genericParameterTable[(owner & 16777215) - 1];
                ITypeDeclaration typeDeclaration = genericParameter.Owner as ITypeDeclaration;
                IMethodDeclaration methodDeclaration = genericParameter.Owner as IMethodDeclaration;
                if (methodDeclaration != null)
                    typeDeclaration = ((ITypeReference) methodDeclaration.DeclaringType).Resolve();
                IType interfaceReference = this.ReadTypeOrTypeReference(constraint, typeDeclaration, methodDeclaration);
                genericParameter.AddConstraint(interfaceReference);
            }
            this.tableReader.Remove(TableType.GenericParamConstraint);
        }

        /// <summary>
        /// Each row holds a class, a body method and the method it implements. The body must
        /// resolve to a declaration of this module. The implemented method is read with the class
        /// and that body as generic context, then recorded as an override.
        /// </summary>
        private void DecodeMethodImplementationTable()
        {
            Table table = this.tableReader[TableType.MethodImpl];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int @class = table.ReadToken(2);                                    // TypeDef
                int methodBody = table.ReadCodedToken(CodedTokenType.MethodDefOrRef);     // MethodDef | MemberRef
                int methodDeclaration = table.ReadCodedToken(CodedTokenType.MethodDefOrRef);  // MethodDef | MemberRef

                TypeDeclaration typeDeclaration = this.typeDeclarationTable[(@class & 16777215) - 1];
                IMethodReference methodReference1 = (IMethodReference) this.ReadMethodOrMethodReference(methodBody, null, null);
                MethodDeclaration methodDeclaration1 = (MethodDeclaration) methodReference1.Resolve();
                IMethodReference methodReference = (IMethodReference) this.ReadMethodOrMethodReference(methodDeclaration, typeDeclaration, methodDeclaration1);
                methodDeclaration1.AddOverride(methodReference);
            }
            this.tableReader.Remove(TableType.MethodImpl);
        }

        /// <summary>
        /// Keeps only each StandAloneSig blob offset. GetLocalVariableSignatureOffset and ReadToken
        /// use them later.
        /// </summary>
        private void DecodeLocalVariableSignatureTable()
        {
            Table table = this.tableReader[TableType.StandAloneSig];
            this.localVariableSignatureTable = new int[table.Count];
            for (int index = 0; index < this.localVariableSignatureTable.Length; index++)
            {
                this.localVariableSignatureTable[index] = table.ReadByteArray();
            }
            this.tableReader.Remove(TableType.StandAloneSig);
        }

        /// <summary>
        /// Any EncLog row makes metadata decoding fail with NotSupportedException.
        /// </summary>
        private void DecodeEncodingLogTable()
        {
            Table table = this.tableReader[TableType.EncLog];

            if (table.Count > 0)
            {
                throw new NotSupportedException(".net 2.0 feature is not supported");
            }

            this.tableReader.Remove(TableType.EncLog);
        }

        /// <summary>
        /// Any EncMap row makes metadata decoding fail with NotSupportedException.
        /// </summary>
        private void DecodeEncodingMapTable()
        {
            Table table = this.tableReader[TableType.EncMap];

            if (table.Count > 0)
            {
                throw new NotSupportedException(".net 2.0 feature is not supported");
            }

            this.tableReader.Remove(TableType.EncMap);
        }

        /// <summary>
        /// Only forwarders are used: rows with flag 0x00200000, TypeDefId 0 and an AssemblyRef
        /// implementation within range. Each adds a TypeForwardedTo attribute with a typeof
        /// argument to the assembly. Other exported types are read and skipped.
        /// </summary>
        private void DecodeExportedTypeTable()
        {
            Table table = this.tableReader[TableType.ExportedType];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int flags = table.ReadInt32();
                int typeDefId = table.ReadInt32();
                int typeName = table.ReadString();
                int typeNamespace = table.ReadString();
                int implementation = table.ReadCodedToken(CodedTokenType.Implementation);

                if (((flags & 0x00200000) != 0) &&              // Forwarder
                    (typeDefId == 0) &&                         // TypeDefId
                    ((implementation >> 24) == 0x23) &&         // Implementation: AssemblyReference
                    (((implementation & 16777215) - 1) < this.assemblyReferenceTable.Count))
                {
                    IAssemblyReference assemblyReference = this.assemblyReferenceTable[(implementation & 16777215) - 1];
                    ITypeReference typeReference = new TypeReference(assemblyReference, this.GetString(typeNamespace), this.GetString(typeName));
                    ITypeOfExpression typeOfExpression = new Reflector.CodeModel.Memory.TypeOfExpression();
                    typeOfExpression.Type = typeReference;
                    ICustomAttribute customAttribute = new CustomAttribute(this.typeForwardedToConstructor, new IExpression[] { typeOfExpression });
                    this.assembly.AddCustomAttribute(customAttribute);
                }
            }
            this.tableReader.Remove(TableType.ExportedType);
        }

        /// <summary>
        /// The first of the three cumulative attribute passes. It attaches CustomAttribute rows
        /// whose parent is the module or the assembly, assembly-level permission sets, and type
        /// forwarders. The flag is set before any work, so a nested call returns at once. The
        /// CustomAttribute and security tables are left in place, because the type and member
        /// passes read them again.
        /// </summary>
        internal void DecodeAssemblyCustomAttributes()
        {
            if (assemblyCustomAttributes)
            {
                return;
            }

            assemblyCustomAttributes = true;

            Table table = tableReader[TableType.CustomAttribute];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int parent = table.ReadCodedToken(CodedTokenType.HasCustomAttribute);
                int type = table.ReadCodedToken(CodedTokenType.CustomAttributeType);
                int value = table.ReadByteArray();

                // Rows whose constructor token is exactly 0x03000001 are skipped in this pass.
                if (type != 0x03000001)
                {
                    int rowIndex = (parent & 16777215) - 1;
                    switch (parent >> 24)
                    {
                        // Parents handled by the type and member passes are passed over here.
                        case 0x01:
                        case 0x02:
                        case 0x04:
                        case 0x06:
                        case 0x08:
                        case 0x09:
                        case 0x0A:
                        case 0x14:
                        case 0x17:
                        case 0x1A:
                        case 0x23:
                        case 0x2A:
                            break;

                        case 0x00:      // Module
                            // A nil module parent is ignored. Only row 1 is valid, so any other
                            // row throws.
                            if (rowIndex == -1)
                                break;
                            if (rowIndex != 0)
                                throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan107502x88(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                            // A module attribute is read only when its MemberRef constructor row
                            // exists in the table.
                            if (IsValidToken(type))
                            {
                                CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                                AddCustomAttribute(customAttribute);
                            }
                            break;

                        case 0x20:      // Assembly
                            if (rowIndex == -1)
                                break;
                            if (rowIndex != 0)
                                throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan29418x92(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                            if (IsValidToken(type))
                            {
                                CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                                assembly.AddCustomAttribute(customAttribute);
                            }
                            break;

                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan105600x74(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                    }
                }
            }

            Table securityTable = tableReader[TableType.DeclarationSecurity];
            int securityCount = securityTable.Count;
            for (int index = 0; index < securityCount; index++)
            {
                ushort action = securityTable.ReadUInt16();
                int parent = securityTable.ReadCodedToken(CodedTokenType.HasDeclSecurity);
                int permissionSet = securityTable.ReadByteArray();

                // A nil parent is skipped. Only assembly rows are handled here, and TypeDef and
                // MethodDef rows are left for later passes.
                if (parent != 0)
                {
                    int rowIndex = (parent & 16777215) - 1;
                    switch (parent >> 24)
                    {
                        case 0x02:      // TypeDef
                        case 0x06:      // MethodDef
                            break;

                        case 0x20:      // Assembly
                            if (rowIndex == -1)
                                break;
                            if (rowIndex != 0)
                                throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan33024x100(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                            // A single permission set can expand to several attributes, each added
                            // to the assembly.
                            CustomAttribute[] attributes = ReadPermissionSet(action, permissionSet);
                            for (int index2 = 0; index2 < attributes.Length; index2++)
                            {
                                assembly.AddCustomAttribute(attributes[index2]);
                            }
                            break;

                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan108342x62(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                    }
                }
            }

            // Type forwarders are read last, after the constructor they use was built in
            // DecodeManifest.
            DecodeExportedTypeTable();
        }

        /// <summary>
        /// Runs the assembly pass first, then attaches attributes whose parent is a TypeRef,
        /// TypeDef or generic parameter, and type-level permission sets. ReadCustomAttribute makes
        /// sure metadata is decoded before the declaration tables are indexed.
        /// </summary>
        internal void DecodeTypeCustomAttributes()
        {
            if (typeCustomAttributes)
            {
                return;
            }

            typeCustomAttributes = true;
            DecodeAssemblyCustomAttributes();

            Table table = tableReader[TableType.CustomAttribute];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int parent = table.ReadCodedToken(CodedTokenType.HasCustomAttribute);
                int type = table.ReadCodedToken(CodedTokenType.CustomAttributeType);
                int value = table.ReadByteArray();

                int rowIndex = (parent & 16777215) - 1;
                switch (parent >> 24)
                {
                    case 0x00:
                    case 0x04:
                    case 0x06:
                    case 0x08:
                    case 0x09:
                    case 0x0A:
                    case 0x14:
                    case 0x17:
                    case 0x1A:
                    case 0x20:
                    case 0x23:
                        break;

                    case 0x01:      // TypeRef
                    {
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        typeReferenceTable[rowIndex].AddCustomAttribute(customAttribute);
                        break;
                    }

                    case 0x02:      // TypeDef
                    {
                        if (rowIndex == -1)
                            break;
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        typeDeclarationTable[rowIndex].AddCustomAttribute(customAttribute);
                        break;
                    }

                    case 0x2A:      // GenericParameter
                    {
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        genericParameterTable[rowIndex].AddCustomAttribute(customAttribute);
                        break;
                    }

                    default:
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan105600x74(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                }
            }

            Table securityTable = tableReader[TableType.DeclarationSecurity];
            int securityCount = securityTable.Count;
            for (int index = 0; index < securityCount; index++)
            {
                ushort action = securityTable.ReadUInt16();
                int parent = securityTable.ReadCodedToken(CodedTokenType.HasDeclSecurity);
                int permissionSet = securityTable.ReadByteArray();

                if (parent != 0)
                {
                    int rowIndex = (parent & 16777215) - 1;
                    switch (parent >> 24)
                    {
                        case 0x06:      // MethodDef
                        case 0x20:      // Assembly
                            break;

                        case 0x02:      // TypeDef
                            if (rowIndex == -1)
                                break;
                            // Each permission attribute built from the blob is added to the type.
                            CustomAttribute[] attributes = ReadPermissionSet(action, permissionSet);
                            for (int index2 = 0; index2 < attributes.Length; index2++)
                            {
                                typeDeclarationTable[rowIndex].AddCustomAttribute(attributes[index2]);
                            }
                            break;

                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan108342x62(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                    }
                }
            }

            // Generic parameters have been given their constraints and attributes, so the array is
            // released.
            genericParameterTable = null;
        }

        /// <summary>
        /// Runs the type pass first, then attaches attributes for properties, events, fields,
        /// methods and parameters. It also synthesizes DllImport, MarshalAs and FieldOffset
        /// attributes and method permission sets. Afterwards it removes all attribute-related
        /// tables and releases the parameter table. Parameter attributes are kept in
        /// customAttributeTable, keyed by parameter.
        /// </summary>
        internal void DecodeMemberCustomAttributes()
        {
            if (memberCustomAttributes)
            {
                return;
            }

            memberCustomAttributes = true;
            DecodeTypeCustomAttributes();

            Table table = tableReader[TableType.CustomAttribute];
            int count = table.Count;
            for (int index = 0; index < count; index++)
            {
                int parent = table.ReadCodedToken(CodedTokenType.HasCustomAttribute);
                int type = table.ReadCodedToken(CodedTokenType.CustomAttributeType);
                int value = table.ReadByteArray();

                int rowIndex = (parent & 16777215) - 1;
                switch (parent >> 24)
                {
                    case 0x00:
                    case 0x01:
                    case 0x02:
                    case 0x0A:
                    case 0x1A:
                    case 0x20:
                    case 0x23:
                    case 0x2A:
                        break;

                    case 0x17:      // Property
                    {
                        if (rowIndex == -1)
                            break;
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        // Attributes with a Property parent are still read, but are dropped when
                        // the module declares no properties.
                        if (propertyDeclarationTable.Length == 0)
                            break;
                        propertyDeclarationTable[rowIndex].AddCustomAttribute(customAttribute);
                        break;
                    }

                    case 0x14:      // Event
                    {
                        if (rowIndex == -1)
                            break;
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        eventDeclarationTable[rowIndex].AddCustomAttribute(customAttribute);
                        break;
                    }

                    case 0x04:      // Field
                    {
                        if (rowIndex == -1)
                            break;
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        fieldDeclarationTable[rowIndex].AddCustomAttribute(customAttribute);
                        break;
                    }

                    case 0x06:      // MethodDef
                    {
                        if (rowIndex == -1)
                            break;
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        methodDeclarationTable[rowIndex].AddCustomAttribute(customAttribute);
                        break;
                    }

                    case 0x08:      // Param
                    {
                        if (rowIndex == -1)
                            break;
                        CustomAttribute customAttribute = ReadCustomAttribute(type, value);
                        // A Param row maps either to a parameter, whose attributes go into the
                        // dictionary, or to a return type, which holds them itself. Anything else
                        // throws.
                        IParameterDeclaration parameterDeclaration = parameterDeclarationTable[rowIndex] as IParameterDeclaration;
                        if (parameterDeclaration != null)
                        {
                            AddCustomAttribute(parameterDeclaration, customAttribute);
                            break;
                        }
                        MethodReturnType methodReturnType = parameterDeclarationTable[rowIndex] as MethodReturnType;
                        if (methodReturnType != null)
                        {
                            methodReturnType.AddCustomAttribute(customAttribute);
                            break;
                        }
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan101240x100(), parent.ToString(StringTable2.DecodeSpan50286x4(), CultureInfo.InvariantCulture)));
                    }

                    case 0x09:      // InterfaceImpl
                        if (rowIndex == -1)
                            break;
                        // Attributes on interface implementations are read and discarded.
                        ReadCustomAttribute(type, value);
                        break;

                    default:
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan100168x74(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                }
            }

            Table securityTable = tableReader[TableType.DeclarationSecurity];
            int securityCount = securityTable.Count;
            for (int index = 0; index < securityCount; index++)
            {
                ushort action = securityTable.ReadUInt16();
                int parent = securityTable.ReadCodedToken(CodedTokenType.HasDeclSecurity);
                int permissionSet = securityTable.ReadByteArray();

                if (parent != 0)
                {
                    int rowIndex = (parent & 16777215) - 1;
                    switch (parent >> 24)
                    {
                        case 0x02:      // TypeDef
                        case 0x20:      // Assembly
                            break;

                        case 0x06:      // MethodDef
                            if (rowIndex == -1)
                                break;
                            CustomAttribute[] attributes = ReadPermissionSet(action, permissionSet);
                            for (int index2 = 0; index2 < attributes.Length; index2++)
                            {
                                methodDeclarationTable[rowIndex].AddCustomAttribute(attributes[index2]);
                            }
                            break;

                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan108342x62(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                    }
                }
            }

            Table implMapTable = tableReader[TableType.ImplMap];
            int implMapCount = implMapTable.Count;
            for (int index = 0; index < implMapCount; index++)
            {
                ushort flags = implMapTable.ReadUInt16();
                // Each ImplMap row holds flags, the forwarded member, the import name and a
                // ModuleRef. A nil member is skipped.
                int member = implMapTable.ReadCodedToken(CodedTokenType.MemberForwarded);
                int importName = implMapTable.ReadString();
                int importScope = implMapTable.ReadToken(TableType.ModuleRef);

                if (member != 0)
                {
                    int rowIndex = (member & 16777215) - 1;
                    switch (member >> 24)
                    {
                        case 0x04:      // Field
                        {
                            FieldDeclaration fieldDeclaration = fieldDeclarationTable[rowIndex];
                            CustomAttribute dllImportAttribute = ReadDllImportAttribute(fieldDeclaration, flags, importName, importScope, true);
                            fieldDeclaration.AddCustomAttribute(dllImportAttribute);
                            break;
                        }

                        case 0x06:      // MethodDef
                        {
                            MethodDeclaration methodDeclaration = methodDeclarationTable[rowIndex];
                            // The method's existing PreserveSig attribute decides whether
                            // DllImport gets an explicit false PreserveSig.
                            bool preserveSig = methodDeclaration.TranslatePreserveSigAttribute(preserveSigConstructor);
                            CustomAttribute dllImportAttribute = ReadDllImportAttribute(methodDeclaration, flags, importName, importScope, preserveSig);
                            methodDeclaration.AddCustomAttribute(dllImportAttribute);
                            break;
                        }

                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan102294x80(), member.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                    }
                }
            }

            Table fieldMarshalTable = tableReader[TableType.FieldMarshal];
            int fieldMarshalCount = fieldMarshalTable.Count;
            for (int index = 0; index < fieldMarshalCount; index++)
            {
                int parent = fieldMarshalTable.ReadCodedToken(CodedTokenType.HasFieldMarshal);
                int native = fieldMarshalTable.ReadByteArray();
                // The marshal blob is decoded before the parent is checked, so even a row with a
                // nil parent must hold a valid blob.
                CustomAttribute marshalAsAttribute = ReadMarshalAsAttribute(native);

                if (parent != 0)
                {
                    int rowIndex = (parent & 16777215) - 1;
                    switch (parent >> 24)
                    {
                        case 0x08:      // Param
                        {
                            IParameterDeclaration parameterDeclaration = parameterDeclarationTable[rowIndex] as IParameterDeclaration;
                            if (parameterDeclaration != null)
                            {
                                AddCustomAttribute(parameterDeclaration, marshalAsAttribute);
                                break;
                            }
                            MethodReturnType methodReturnType = parameterDeclarationTable[rowIndex] as MethodReturnType;
                            if (methodReturnType != null)
                            {
                                methodReturnType.AddCustomAttribute(marshalAsAttribute);
                                break;
                            }
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan103836x100(), rowIndex.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                        }

                        case 0x04:      // Field
                            fieldDeclarationTable[rowIndex].AddCustomAttribute(marshalAsAttribute);
                            break;

                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan104692x86(), parent.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                    }
                }
            }

            Table fieldLayoutTable = tableReader[TableType.FieldLayout];
            int fieldLayoutCount = fieldLayoutTable.Count;
            for (int index = 0; index < fieldLayoutCount; index++)
            {
                int offset = fieldLayoutTable.ReadInt32();
                int field = fieldLayoutTable.ReadToken(TableType.Field);

                // Each FieldLayout offset becomes a FieldOffset attribute with a literal argument
                // on its field.
                IExpression[] arguments = new IExpression[] { ReadLiteralExpression(offset) };
                CustomAttribute fieldOffsetAttribute = new CustomAttribute(fieldOffsetConstructor, arguments);
                FieldDeclaration fieldDeclaration = fieldDeclarationTable[(field & 16777215) - 1];
                fieldDeclaration.AddCustomAttribute(fieldOffsetAttribute);
            }

            // These tables are removed only after the last of the three passes, which is why the
            // earlier passes could read them again.
            tableReader.Remove(TableType.ImplMap);
            tableReader.Remove(TableType.FieldLayout);
            tableReader.Remove(TableType.FieldMarshal);
            tableReader.Remove(TableType.DeclarationSecurity);
            tableReader.Remove(TableType.CustomAttribute);

            // Parameter attributes now live in customAttributeTable and
            // parameterDefaultValueTable, so the row-indexed table is released.
            parameterDeclarationTable = null;
        }

        /// <summary>
        /// When this assembly is not one of the two names that GetKnownAssemblyReference uses for
        /// its Mscorlib entry, it returns the first TypeRef with the given namespace and name that
        /// is owned by a reference with one of those names. When this assembly has one of those
        /// names, it searches its own type declarations instead. Otherwise it returns null.
        /// </summary>
        internal ITypeReference GetCoreTypeReference(string namespaceName, string name)
        {
            if ((this.Assembly.Name != StringTable2.ReadFragment28214Len16()) && (this.Assembly.Name != StringTable2.DecodeAt44100Len16()))
            {
                for (int index = 0; index < typeReferenceTable.Length; index++)
                {
                    ITypeReference typeReference = typeReferenceTable[index];
                    if ((typeReference.Name == name) && (typeReference.Namespace == namespaceName))
                    {
                        IAssemblyReference assemblyReference = typeReference.Owner as IAssemblyReference;
                        if ((assemblyReference != null) &&
                            ((assemblyReference.Name == StringTable2.ReadFragment28214Len16()) || (assemblyReference.Name == StringTable2.DecodeAt44100Len16())))
                        {
                            return typeReference;
                        }
                    }
                }
                return null;
            }

            for (int index = 0; index < typeDeclarationTable.Length; index++)
            {
                ITypeDeclaration typeDeclaration = typeDeclarationTable[index];
                if ((typeDeclaration.Name == name) && (typeDeclaration.Namespace == namespaceName))
                {
                    return typeDeclaration;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the expression Type.Field for an enum member, with the field typed as the enum
        /// itself. Both expressions get IlOffset -2, the same value ReadLiteralExpression gives
        /// synthesized literals.
        /// </summary>
        private IExpression DecodeEnumerationElement(ITypeReference declaringType, string name)
        {
            ITypeReferenceExpression typeReferenceExpression = new Reflector.CodeModel.Memory.TypeReferenceExpression();
            typeReferenceExpression.Type = declaringType;
            typeReferenceExpression.IlOffset = -2;

            IFieldReferenceExpression fieldReferenceExpression = new Reflector.CodeModel.Memory.FieldReferenceExpression();
            fieldReferenceExpression.Field = CreateFieldReference(declaringType, name, declaringType);
            fieldReferenceExpression.Target = typeReferenceExpression;
            fieldReferenceExpression.IlOffset = -2;
            return fieldReferenceExpression;
        }

        private static IFieldReference CreateFieldReference(IType declaringType, string fieldName, IType fieldType)
        {
            IFieldReference fieldReference = new Reflector.CodeModel.Memory.FieldReference();
            fieldReference.DeclaringType = declaringType;
            fieldReference.FieldType = fieldType;
            fieldReference.Name = fieldName;
            return fieldReference;
        }

        /// <summary>
        /// Builds a standalone method reference with token -1 and one unnamed parameter per type,
        /// in order.
        /// </summary>
        private static IMethodReference CreateMethodReference(ITypeReference declaringType, string methodName, IType returnType, IType[] parameterTypes)
        {
            Reflector.CodeModel.Memory.MethodReference methodReference = new Reflector.CodeModel.Memory.MethodReference();
            methodReference.DeclaringType = declaringType;
            methodReference.Name = methodName;
            methodReference.ReturnType = new Reflector.CodeModel.Memory.MethodReturnType();
            methodReference.ReturnType.Type = returnType;
            methodReference.Token = -1;

            for (int index = 0; index < parameterTypes.Length; index++)
            {
                Reflector.CodeModel.Memory.ParameterDeclaration parameterDeclaration = new Reflector.CodeModel.Memory.ParameterDeclaration();
                parameterDeclaration.ParameterType = parameterTypes[index];
                methodReference.Parameters.Add(parameterDeclaration);
            }

            return methodReference;
        }

        private static IPropertyReference CreatePropertyReference(IType declaringType, string propertyName, IType propertyType)
        {
            IPropertyReference propertyReference = new Reflector.CodeModel.Memory.PropertyReference();
            propertyReference.DeclaringType = declaringType;
            propertyReference.Name = propertyName;
            propertyReference.PropertyType = propertyType;
            return propertyReference;
        }

        /// <summary>
        /// All synthesized constructors use the same method name constant that GetConstructor looks
        /// for.
        /// </summary>
        private static IMethodReference CreateConstructorReference(ITypeReference declaringType, IType returnType, IType[] parameterTypes)
        {
            return CreateMethodReference(declaringType, StringTable2.ReadFragment74750Len10(), returnType, parameterTypes);
        }

        /// <summary>
        /// Returns a constructor only when the resolved type has exactly one special-name,
        /// runtime-special-name method with the constructor name. If it has none, or several, or
        /// the type cannot be resolved, it returns null, and ReadPermissionSet then synthesizes
        /// one.
        /// </summary>
        private IMethodReference GetConstructor(ITypeReference declaringType)
        {
            IMethodReference constructor = null;
            ITypeDeclaration typeDeclaration = ResolveTypeDeclaration(declaringType);
            if (typeDeclaration != null)
            {
                IMethodDeclarationCollection methods = typeDeclaration.Methods;
                for (int index = 0; index < methods.Count; index++)
                {
                    IMethodDeclaration methodDeclaration = methods[index];
                    if (methodDeclaration.SpecialName && methodDeclaration.RuntimeSpecialName && (methodDeclaration.Name == StringTable2.ReadFragment74750Len10()))
                    {
                        if (constructor != null)
                        {
                            constructor = null;
                            break;
                        }

                        constructor = methodDeclaration;
                    }
                }
            }
            return constructor;
        }

        /// <summary>
        /// A nested reference resolves through its declaring type's nested types. A reference owned
        /// by an assembly reference is searched in every loaded assembly that is equal to it and
        /// has an empty status, by walking each module's Types, which may decode those modules.
        /// Anything else gives null.
        /// </summary>
        private ITypeDeclaration ResolveTypeDeclaration(ITypeReference typeReference)
        {
            ITypeReference ownerType = typeReference.Owner as ITypeReference;
            if (ownerType != null)
            {
                ITypeDeclaration ownerDeclaration = ResolveTypeDeclaration(ownerType);
                if (ownerDeclaration != null)
                {
                    ITypeDeclarationCollection nestedTypes = ownerDeclaration.NestedTypes;
                    for (int index = 0; index < nestedTypes.Count; index++)
                    {
                        if (typeReference.Equals(nestedTypes[index]))
                        {
                            return nestedTypes[index];
                        }
                    }
                }
            }

            IAssemblyReference assemblyReference = typeReference.Owner as IAssemblyReference;
            if ((assemblyReference != null) && (assemblyManager != null))
            {
                for (int index = 0; index < assemblyManager.Assemblies.Count; index++)
                {
                    if (((assemblyManager.Assemblies[index].Status == null) || (assemblyManager.Assemblies[index].Status.Length == 0)) &&
                        assemblyReference.Equals(assemblyManager.Assemblies[index]))
                    {
                        IAssembly candidate = assemblyManager.Assemblies[index];
                        if (candidate != null)
                        {
                            foreach (IModule module in candidate.Modules)
                            {
                                foreach (ITypeDeclaration typeDeclaration in module.Types)
                                {
                                    if (typeReference.Equals(typeDeclaration))
                                    {
                                        return typeDeclaration;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Metadata must be decoded before the constructor token can be resolved. A nil constructor
        /// throws. The argument blob offset is kept as is for CustomAttribute to decode.
        /// </summary>
        private CustomAttribute ReadCustomAttribute(int constructor, int value)
        {
            DecodeMetaData();
            IMethodReference methodReference = ReadMethodOrMethodReference(constructor, null, null);
            if (methodReference == null)
            {
                throw new NullReferenceException(StringTable2.DecodeSpan98902x126());
            }

            return new CustomAttribute(this, methodReference, value);
        }

        /// <summary>
        /// Any bits outside 0x10BF become one leading literal. The named bits 0x4, 0x8, 0x10, 0x20,
        /// 0x80 and 0x1000 each add a MethodImplOptions member, joined by bitwise or, and none at
        /// all gives the literal 0. A nonzero code type (options &amp; 3) adds a second, named
        /// argument. For example, 0x0108 gives the literal 256 or'ed with the member for 0x8.
        /// </summary>
        private ICustomAttribute ReadMethodImplAttribute(int options)
        {
            IExpression value = null;

            if ((options & ~0x10BF) != 0)
            {
                int otherOptions = options & ~0x10BF;
                value = AddBitwiseOrExpression(value, ReadLiteralExpression(otherOptions));
            }

            ITypeReference methodImplOptions = GetKnownTypeReference(KnownTypeReference.MethodImplOptions);

            if ((options & 0x0004) != 0)
                value = AddBitwiseOrExpression(value, DecodeEnumerationElement(methodImplOptions, StringTable2.ReadSegment67304x18()));
            if ((options & 0x0008) != 0)
                value = AddBitwiseOrExpression(value, DecodeEnumerationElement(methodImplOptions, StringTable2.ReadSegment135794x20()));
            if ((options & 0x0010) != 0)
                value = AddBitwiseOrExpression(value, DecodeEnumerationElement(methodImplOptions, StringTable2.ReadSegment134838x20()));
            if ((options & 0x0020) != 0)
                value = AddBitwiseOrExpression(value, DecodeEnumerationElement(methodImplOptions, StringTable2.ReadSegment136226x24()));
            if ((options & 0x0080) != 0)
                value = AddBitwiseOrExpression(value, DecodeEnumerationElement(methodImplOptions, StringTable2.ReadSegment91158x22()));
            if ((options & 0x1000) != 0)
                value = AddBitwiseOrExpression(value, DecodeEnumerationElement(methodImplOptions, StringTable2.ReadSegment78476x24()));

            if (value == null)
            {
                value = ReadLiteralExpression(0);
            }

            bool hasCodeType = (options & 3) != 0;
            IExpression[] arguments = new IExpression[1 + (hasCodeType ? 1 : 0)];
            arguments[0] = value;

            if (hasCodeType)
            {
                ITypeReference methodCodeType = GetKnownTypeReference(KnownTypeReference.MethodCodeType);
                IExpression codeType = null;
                switch (options & 3)
                {
                    case 1:
                        codeType = DecodeEnumerationElement(methodCodeType, StringTable2.TextAt133406Len12());
                        break;

                    case 2:
                        codeType = DecodeEnumerationElement(methodCodeType, StringTable2.ReadSegment133370x10());
                        break;

                    case 3:
                        codeType = DecodeEnumerationElement(methodCodeType, StringTable2.ReadSegment15620x14());
                        break;
                }

                arguments[1] = ReadMemberInitializerExpression(CreateFieldReference(methodImplConstructor.DeclaringType, StringTable2.ReadSegment133910x28(), methodCodeType), codeType);
            }

            return new CustomAttribute(methodImplConstructor, arguments);
        }

        /// <summary>
        /// Either side may be null and the other is returned as is. Otherwise the list grows to the
        /// left, so a, b and c become (a | b) | c.
        /// </summary>
        private IExpression AddBitwiseOrExpression(IExpression list, IExpression item)
        {
            if (list == null)
            {
                return item;
            }

            if (item == null)
            {
                return list;
            }

            IBinaryExpression binaryExpression = new Reflector.CodeModel.Memory.BinaryExpression();
            binaryExpression.Operator = BinaryOperator.BitwiseOr;
            binaryExpression.Left = list;
            binaryExpression.Right = item;
            return binaryExpression;
        }

        /// <summary>
        /// The layout kind is always the first argument. Char set ((flags &amp; 0x30000) &gt;&gt;
        /// 16), class size and packing size are added as named arguments only when nonzero. For
        /// example, flags 0x10008 with size 16 and packing 0 give three arguments.
        /// </summary>
        private ICustomAttribute ReadStructLayoutAttribute(uint flags, uint classSize, ushort packingSize)
        {
            int charSet = ((int) flags & 0x30000) >> 16;

            int count = 1 + ((charSet != 0) ? 1 : 0) + ((classSize != 0) ? 1 : 0) + ((packingSize != 0) ? 1 : 0);
            IExpression[] arguments = new IExpression[count];
            int index = 0;

            short layoutKind = (short) (flags & 0x18);
            arguments[index++] = ReadStructLayoutKindArgument(layoutKind);

            if (charSet != 0)
            {
                arguments[index++] = ReadMemberInitializerExpression(CreateFieldReference(structLayoutConstructor.DeclaringType, StringTable2.DecodeSpan82498x14(), GetKnownTypeReference(KnownTypeReference.CharSet)), ReadStructLayoutCharSetArgument(charSet));
            }

            if (classSize != 0)
            {
                arguments[index++] = ReadMemberInitializerExpression(CreateFieldReference(structLayoutConstructor.DeclaringType, StringTable2.DecodeSpan936x8(), ReadElementTypeReference(ElementType.Int32)), ReadLiteralExpression(classSize));
            }

            if (packingSize != 0)
            {
                arguments[index++] = ReadMemberInitializerExpression(CreateFieldReference(structLayoutConstructor.DeclaringType, StringTable2.DecodeSpan30490x8(), ReadElementTypeReference(ElementType.Int32)), ReadLiteralExpression(packingSize));
            }

            return new CustomAttribute(structLayoutConstructor, arguments);
        }

        /// <summary>
        /// Only 0x00, 0x08 and 0x10 map to LayoutKind members. 0x18 throws NotSupportedException.
        /// </summary>
        private IExpression ReadStructLayoutKindArgument(short layoutKind)
        {
            string name = null;
            switch (layoutKind)
            {
                case 0x10:
                    name = StringTable2.DecodeSpan150558x16();
                    break;

                case 0x08:
                    name = StringTable2.DecodeSpan138562x20();
                    break;

                case 0x00:
                    name = StringTable2.DecodeSpan13212x8();
                    break;

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan97360x100(), layoutKind));
            }

            ITypeReference layoutKindType = GetKnownTypeReference(KnownTypeReference.LayoutKind);
            return DecodeEnumerationElement(layoutKindType, name);
        }

        /// <summary>
        /// Char set values 0 to 2 map to CharSet members, and 3 throws.
        /// </summary>
        private IExpression ReadStructLayoutCharSetArgument(int charSet)
        {
            string name = null;
            switch (charSet)
            {
                case 0:
                    name = StringTable2.DecodeSpan60752x8();
                    break;

                case 1:
                    name = StringTable2.DecodeSpan60632x14();
                    break;

                case 2:
                    name = StringTable2.DecodeSpan13212x8();
                    break;

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan95364x94(), charSet));
            }

            ITypeReference charSetType = GetKnownTypeReference(KnownTypeReference.CharSet);
            return DecodeEnumerationElement(charSetType, name);
        }

        /// <summary>
        /// The module name from the ModuleRef row is the only positional argument. Named arguments
        /// follow: the entry point when the import name differs from the member name, the calling
        /// convention ((flags &amp; 0x700) &gt;&gt; 8) unless it is 1, the char set (flags &amp;
        /// 0x6) when nonzero, true values for bits 0x40 and 0x1, and false for PreserveSig when the
        /// method lacks it. For example, flags 0x0102 add only the char set.
        /// </summary>
        private CustomAttribute ReadDllImportAttribute(IMemberDeclaration memberDeclaration, ushort flags, int name, int module, bool preserveSig)
        {
            ArrayList arguments = new ArrayList(1);

            IModuleReference moduleReference = moduleReferenceTable[(module & 16777215) - 1];
            arguments.Add(ReadLiteralExpression(moduleReference.Name));

            string entryPoint = GetString(name);
            if (memberDeclaration.Name != entryPoint)
            {
                arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(dllImportConstructor.DeclaringType, StringTable2.DecodeSpan81676x20(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(entryPoint)));
            }

            int callingConvention = (flags & 0x0700) >> 8;
            if (callingConvention != 1)
            {
                arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(dllImportConstructor.DeclaringType, StringTable2.DecodeSpan16312x34(), GetKnownTypeReference(KnownTypeReference.CallingConvention)), ReadDllImportCallingConventionArgument(callingConvention)));
            }

            int charSet = flags & 0x0006;
            if (charSet != 0)
            {
                arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(dllImportConstructor.DeclaringType, StringTable2.DecodeSpan82498x14(), GetKnownTypeReference(KnownTypeReference.CharSet)), ReadDllImportCharSetArgument(charSet)));
            }

            if ((flags & 0x0040) != 0)
            {
                arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(dllImportConstructor.DeclaringType, StringTable2.DecodeSpan17008x24(), ReadElementTypeReference(ElementType.Boolean)), ReadLiteralExpression(true)));
            }

            if ((flags & 0x0001) != 0)
            {
                arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(dllImportConstructor.DeclaringType, StringTable2.DecodeSpan83144x26(), ReadElementTypeReference(ElementType.Boolean)), ReadLiteralExpression(true)));
            }

            if (!preserveSig)
            {
                arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(dllImportConstructor.DeclaringType, StringTable2.ReadSegment91158x22(), ReadElementTypeReference(ElementType.Boolean)), ReadLiteralExpression(false)));
            }

            IExpression[] expressions = new IExpression[arguments.Count];
            arguments.CopyTo(expressions, 0);
            return new CustomAttribute(dllImportConstructor, expressions);
        }

        /// <summary>
        /// Values 1 to 5 map to enum members. Anything else becomes a plain integer literal. The
        /// DllImport path never passes 1, because it omits that value.
        /// </summary>
        private IExpression ReadDllImportCallingConventionArgument(int callingConvention)
        {
            string name = null;
            switch (callingConvention)
            {
                case 1:
                    name = StringTable2.DecodeSpan16024x12();
                    break;

                case 2:
                    name = StringTable2.DecodeSpan15808x10();
                    break;

                case 3:
                    name = StringTable2.DecodeSpan80842x14();
                    break;

                case 4:
                    name = StringTable2.DecodeSpan15530x16();
                    break;

                case 5:
                    name = StringTable2.DecodeSpan15386x16();
                    break;
            }

            if (name != null)
            {
                ITypeReference callingConventionType = GetKnownTypeReference(KnownTypeReference.CallingConvention);
                return DecodeEnumerationElement(callingConventionType, name);
            }

            ILiteralExpression literalExpression = new Reflector.CodeModel.Memory.LiteralExpression();
            literalExpression.Value = callingConvention;
            return literalExpression;
        }

        /// <summary>
        /// The caller masks with 0x6, so only 0, 2, 4 and 6 reach here. Each maps to a CharSet
        /// member, and any other value throws.
        /// </summary>
        private IExpression ReadDllImportCharSetArgument(int charSet)
        {
            string name = null;
            switch (charSet)
            {
                case 0:
                    name = StringTable2.CharSetNotSpecifiedName();
                    break;

                case 2:
                    name = StringTable2.DecodeSpan60752x8();
                    break;

                case 4:
                    name = StringTable2.DecodeSpan60632x14();
                    break;

                case 6:
                    name = StringTable2.DecodeSpan13212x8();
                    break;

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan93980x116(), charSet));
            }

            ITypeReference charSetType = GetKnownTypeReference(KnownTypeReference.CharSet);
            return DecodeEnumerationElement(charSetType, name);
        }

        /// <summary>
        /// The first blob byte is the unmanaged type, which is always the first argument. Some
        /// types carry more data: 42 an optional subtype and sizes, 44 custom marshaler strings, 23
        /// and 30 a size constant, 25 and 28 an optional count, 29 a subtype byte. Any byte left
        /// unread afterwards throws InvalidOperationException, so unlisted types that carry data
        /// fail.
        /// </summary>
        private CustomAttribute ReadMarshalAsAttribute(int native)
        {
            ByteArrayReader reader = new ByteArrayReader(GetByteArray(native));
            short unmanagedType = reader.ReadByte();

            ArrayList arguments = new ArrayList(1);
            arguments.Add(ReadMarshalAsUnmanagedTypeArgument(unmanagedType));

            switch (unmanagedType)
            {
                case 42:    // LPArray
                {
                    short arraySubType = reader.ReadByte();
                    // A subtype of 80 is treated as absent and produces no argument.
                    if (arraySubType != 80)
                    {
                        arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan74234x24(), GetKnownTypeReference(KnownTypeReference.UnmanagedType)), ReadLiteralExpression(arraySubType)));
                    }

                    if (arraySubType == 44)
                    {
                        arguments.AddRange(ReadCustomMarshalAttribute(reader));
                    }

                    if (reader.Position < reader.Length)
                    {
                        int sizeParamIndex = reader.ReadCompressedInt32();
                        arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan75778x28(), ReadElementTypeReference(ElementType.Int16)), ReadLiteralExpression(sizeParamIndex)));

                        if (reader.Position < reader.Length)
                        {
                            int sizeConst = reader.ReadCompressedInt32();
                            arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan75458x18(), ReadElementTypeReference(ElementType.Int32)), ReadLiteralExpression(sizeConst)));

                            if (reader.Position < reader.Length)
                            {
                                // A third compressed value is consumed but not turned into an
                                // argument.
                                reader.ReadCompressedInt32();
                            }
                        }
                    }
                    break;
                }

                case 44:    // CustomMarshaler
                    arguments.AddRange(ReadCustomMarshalAttribute(reader));
                    break;

                case 23:    // ByValTStr
                    arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan75458x18(), ReadElementTypeReference(ElementType.Int32)), ReadLiteralExpression(reader.ReadCompressedInt32())));
                    break;

                case 25:
                case 28:
                    if (reader.Position < reader.Length)
                    {
                        arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan92574x34(), ReadElementTypeReference(ElementType.Int32)), ReadLiteralExpression(reader.ReadCompressedInt32())));
                    }
                    break;

                case 29:    // SafeArray
                    if (reader.Position < reader.Length)
                    {
                        arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan74226x32(), GetKnownTypeReference(KnownTypeReference.VarEnum)), ReadLiteralExpression(reader.ReadByte())));
                        // Everything after the subtype byte is skipped, so the final length check
                        // passes.
                        reader.SkipBytes(reader.Length - reader.Position);
                    }
                    break;

                case 30:    // ByValArray
                    arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan75458x18(), ReadElementTypeReference(ElementType.Int32)), ReadLiteralExpression(reader.ReadCompressedInt32())));
                    if (reader.Position < reader.Length)
                    {
                        int arraySubType = reader.ReadCompressedInt32();
                        if (arraySubType != 80)
                        {
                            arguments.Add(ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan74234x24(), GetKnownTypeReference(KnownTypeReference.UnmanagedType)), ReadLiteralExpression(arraySubType)));
                        }
                    }
                    break;

                case 24:
                case 26:
                case 27:
                case 43:
                    break;
            }

            if (reader.Position != reader.Length)
            {
                throw new InvalidOperationException();
            }

            IExpression[] expressions = new IExpression[arguments.Count];
            arguments.CopyTo(expressions, 0);
            return new CustomAttribute(marshalAsConstructor, expressions);
        }

        /// <summary>
        /// Reads four length-prefixed strings. The first is discarded. The second becomes a string
        /// argument. The third is parsed as a type name for a typeof argument, and the fourth is a
        /// string cookie. The result always has three expressions.
        /// </summary>
        private ICollection ReadCustomMarshalAttribute(ByteArrayReader reader)
        {
            IExpression[] arguments = new IExpression[3];
            int index = 0;

            reader.ReadString(reader.ReadCompressedInt32());

            ILiteralExpression marshalType = new Reflector.CodeModel.Memory.LiteralExpression();
            marshalType.Value = reader.ReadString(reader.ReadCompressedInt32());
            arguments[index++] = ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan73054x22(), ReadElementTypeReference(ElementType.String)), marshalType);

            Reflector.CodeModel.Memory.TypeOfExpression marshalTypeRef = new Reflector.CodeModel.Memory.TypeOfExpression();
            marshalTypeRef.Type = ReadTypeFullyQualifiedName(reader);
            arguments[index++] = ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan73600x28(), ReadElementTypeReference(ElementType.Type)), marshalTypeRef);

            ILiteralExpression marshalCookie = new Reflector.CodeModel.Memory.LiteralExpression();
            marshalCookie.Value = reader.ReadString(reader.ReadCompressedInt32());
            arguments[index++] = ReadMemberInitializerExpression(CreateFieldReference(marshalAsConstructor.DeclaringType, StringTable2.DecodeSpan92274x26(), ReadElementTypeReference(ElementType.String)), marshalCookie);

            return arguments;
        }

        /// <summary>
        /// Known unmanaged type codes map to UnmanagedType members. Any other code becomes a
        /// literal of its numeric value.
        /// </summary>
        private IExpression ReadMarshalAsUnmanagedTypeArgument(short unmanagedType)
        {
            string name = null;
            switch (unmanagedType)
            {
                case 2: name = StringTable2.DecodeSpan35520x8(); break;
                case 3: name = StringTable2.DecodeSpan117016x4(); break;
                case 4: name = StringTable2.DecodeSpan116968x4(); break;
                case 5: name = StringTable2.DecodeSpan241396x4(); break;
                case 6: name = StringTable2.DecodeSpan116550x4(); break;
                case 7: name = StringTable2.DecodeSpan116522x4(); break;
                case 8: name = StringTable2.DecodeSpan58726x4(); break;
                case 9: name = StringTable2.DecodeSpan116488x4(); break;
                case 10: name = StringTable2.DecodeSpan116446x4(); break;
                case 11: name = StringTable2.DecodeSpan57754x4(); break;
                case 12: name = StringTable2.DecodeSpan57652x4(); break;
                case 15: name = StringTable2.DecodeSpan115858x16(); break;
                case 19: name = StringTable2.DecodeSpan113016x8(); break;
                case 20: name = StringTable2.DecodeSpan111792x10(); break;
                case 21: name = StringTable2.DecodeSpan115704x12(); break;
                case 22: name = StringTable2.DecodeSpan115604x12(); break;
                case 23: name = StringTable2.DecodeSpan115160x18(); break;
                case 25: name = StringTable2.DecodeSpan114848x16(); break;
                case 26: name = StringTable2.DecodeSpan114786x18(); break;
                case 27: name = StringTable2.DecodeSpan20682x12(); break;
                case 28: name = StringTable2.DecodeSpan81744x18(); break;
                case 29: name = StringTable2.DecodeSpan74226x18(); break;
                case 30: name = StringTable2.DecodeSpan114232x20(); break;
                case 31: name = StringTable2.DecodeSpan113998x12(); break;
                case 32: name = StringTable2.DecodeSpan54466x14(); break;
                case 34: name = StringTable2.DecodeSpan113628x20(); break;
                case 35: name = StringTable2.DecodeSpan113168x16(); break;
                case 36: name = StringTable2.DecodeSpan113014x10(); break;
                case 37: name = StringTable2.DecodeSpan112886x22(); break;
                case 38: name = StringTable2.DecodeSpan112348x22(); break;
                case 40: name = StringTable2.DecodeSpan52930x10(); break;
                case 42: name = StringTable2.DecodeSpan111938x14(); break;
                case 43: name = StringTable2.DecodeSpan111792x16(); break;
                case 44: name = StringTable2.DecodeSpan111622x30(); break;
                case 45: name = StringTable2.StringSegment201(); break;
            }

            if (name != null)
            {
                ITypeReference unmanagedTypeReference = GetKnownTypeReference(KnownTypeReference.UnmanagedType);
                return DecodeEnumerationElement(unmanagedTypeReference, name);
            }

            ILiteralExpression literalExpression = new Reflector.CodeModel.Memory.LiteralExpression();
            literalExpression.Value = unmanagedType;
            return literalExpression;
        }

        /// <summary>
        /// A blob starting with '.' is the binary form: a count, then per attribute a type name and
        /// a property blob. Anything else is read as UTF-16 XML. The XML becomes one attribute, one
        /// attribute per child permission, or, as a fallback, one attribute carrying the whole XML.
        /// An empty blob or empty XML gives an empty array.
        /// </summary>
        private CustomAttribute[] ReadPermissionSet(ushort action, int data)
        {
            byte[] bytes = GetByteArray(data);
            if (bytes.Length != 0)
            {
                if (bytes[0] == 46)     // '.'
                {
                    ByteArrayReader reader = new ByteArrayReader(bytes);
                    reader.ReadByte();
                    int count = reader.ReadCompressedInt32();
                    // The count must be non-negative and no larger than the blob, or the set is
                    // rejected.
                    if ((count < 0) || (count > bytes.Length))
                    {
                        throw new InvalidOperationException();
                    }
                    CustomAttribute[] customAttributes = new CustomAttribute[count];
                    for (int index = 0; index < count; index++)
                    {
                        ITypeReference typeReference = (ITypeReference) ReadTypeFullyQualifiedName(reader);
                        byte[] blob = reader.ReadBytes(reader.ReadCompressedInt32());

                        IMethodReference constructor = null;
                        if ((blob != null) && (blob.Length != 0))
                        {
                            if ((blob.Length != 1) || (blob[0] != 0))
                            {
                                // The type's real constructor is used unless the property blob is
                                // empty, is a single zero byte, or starts with a count of at most
                                // 16 followed by tag 0x53 or 0x54, the field and property markers
                                // of named arguments. In those cases a constructor taking
                                // SecurityAction is synthesized.
                                if ((blob.Length < 2) || (blob[0] > 16) || ((blob[1] != 83) && (blob[1] != 84)))
                                {
                                    constructor = GetConstructor(typeReference);
                                }
                            }
                        }

                        if (constructor == null)
                        {
                            constructor = CreateConstructorReference(typeReference, ReadElementTypeReference(ElementType.Void), new IType[] { GetKnownTypeReference(KnownTypeReference.SecurityAction) });
                        }

                        IExpression actionArgument = ReadPermissionActionArgument(action);
                        customAttributes[index] = new CustomAttribute(this, constructor, new IExpression[] { actionArgument }, blob);
                    }
                    return customAttributes;
                }

                string xml = DecodeStringUtf16(bytes);
                if (xml.Length != 0)
                {
                    XmlElement element = XmlParser.Load(xml);
                    // The XML root must have the expected element name, or decoding throws.
                    if (element.Name != StringTable2.DecodeSpan10830x26())
                    {
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan90008x62(), element.Name));
                    }

                    IExpression actionArgument = ReadPermissionActionArgument(action);

                    XmlAttribute classAttribute = element.Attributes[StringTable2.DecodeAt210Len10()];
                    if (classAttribute.Value.StartsWith(StringTable2.DecodeSpan91472x58()))
                    {
                        // A matching class with no children and no text becomes one PermissionSet
                        // attribute, with an extra true property when unrestrictedAttribute holds
                        // the expected value.
                        if ((element.Elements.Count == 0) && (element.Value == null))
                        {
                            XmlAttribute unrestrictedAttribute = element.Attributes[StringTable2.DecodeSpan90570x24()];
                            bool unrestricted = (unrestrictedAttribute != null) && (unrestrictedAttribute.Value == StringTable2.TextAt11400Len8());
                            IExpression[] arguments = new IExpression[1 + (unrestricted ? 1 : 0)];
                            arguments[0] = actionArgument;
                            if (unrestricted)
                            {
                                arguments[1] = ReadMemberInitializerExpression(CreatePropertyReference(permissionSetConstructor.DeclaringType, StringTable2.DecodeSpan90570x24(), ReadElementTypeReference(ElementType.Boolean)), ReadLiteralExpression(true));
                            }

                            return new CustomAttribute[] { new CustomAttribute(permissionSetConstructor, arguments) };
                        }

                        // With children, no text and exactly two attributes, each child is
                        // converted by ReadPermission. If any child returns null, the per-child
                        // result is abandoned for the XML fallback.
                        if ((element.Elements.Count != 0) && (element.Value == null) && (element.Attributes.Count == 2))
                        {
                            CustomAttribute[] permissions = new CustomAttribute[element.Elements.Count];
                            for (int index = 0; index < element.Elements.Count; index++)
                            {
                                permissions[index] = ReadPermission(actionArgument, element.Elements[index]);
                                if (permissions[index] == null)
                                {
                                    permissions = null;
                                    break;
                                }
                            }

                            if (permissions != null)
                            {
                                return permissions;
                            }
                        }
                    }

                    IExpression xmlArgument = ReadMemberInitializerExpression(CreatePropertyReference(permissionSetConstructor.DeclaringType, StringTable2.DecodeSpan22486x6(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(xml));
                    return new CustomAttribute[] { new CustomAttribute(permissionSetConstructor, new IExpression[] { actionArgument, xmlArgument }) };
                }
            }

            return new CustomAttribute[0];
        }

        /// <summary>
        /// Known action codes map to SecurityAction members, with 2 and 13 mapping to the same
        /// member. Unknown codes become a numeric literal.
        /// </summary>
        private IExpression ReadPermissionActionArgument(ushort action)
        {
            string name = null;
            switch (action)
            {
                case 2: name = StringTable2.DecodeSpan5286x12(); break;
                case 3: name = StringTable2.DecodeSpan89278x12(); break;
                case 4: name = StringTable2.DecodeSpan89104x8(); break;
                case 5: name = StringTable2.DecodeSpan88850x20(); break;
                case 6: name = StringTable2.DecodeSpan86254x20(); break;
                case 7: name = StringTable2.DecodeSpan85638x34(); break;
                case 8: name = StringTable2.DecodeSpan3766x28(); break;
                case 9: name = StringTable2.DecodeSpan87064x30(); break;
                case 10: name = StringTable2.DecodeSpan86650x26(); break;
                case 13: name = StringTable2.DecodeSpan5286x12(); break;
                case 16: name = StringTable2.DecodeSpan86254x32(); break;
                case 17: name = StringTable2.DecodeSpan85638x46(); break;
                case 18: name = StringTable2.DecodeSpan84896x24(); break;
            }

            if (name != null)
            {
                ITypeReference securityAction = GetKnownTypeReference(KnownTypeReference.SecurityAction);
                return DecodeEnumerationElement(securityAction, name);
            }

            return ReadLiteralExpression(action);
        }

        /// <summary>
        /// Accepts one of two element names and reads the class name before the first comma of the
        /// class attribute. Recognized classes pick a security attribute type in the permission
        /// namespace and copy selected XML attributes into named properties. An unrestricted
        /// element gives only the action and that flag. Unrecognized input returns null, which
        /// makes ReadPermissionSet use its XML fallback.
        /// </summary>
        private CustomAttribute ReadPermission(IExpression actionArgument, XmlElement element)
        {
            if ((element.Name == StringTable2.DecodeSpan84488x22()) || (element.Name == StringTable2.DecodeSpan10830x20()))
            {
                XmlAttribute classAttribute = element.Attributes[StringTable2.DecodeAt210Len10()];
                if (classAttribute != null)
                {
                    string[] parts = classAttribute.Value.Split(new char[] { ',' });
                    string className = parts[0].Trim();

                    IMethodReference constructor = null;
                    ArrayList arguments = new ArrayList(0);

                    if ((element.Name == StringTable2.DecodeSpan84488x22()) && (className != null))
                    {
                        string permissionNamespace = StringTable2.DecodeSpan69738x54();

                        if (className == StringTable2.DecodeSpan83910x92())
                        {
                            constructor = ReadSecurityAttributeConstructor(permissionNamespace, StringTable2.DecodeSpan67600x54());
                            arguments.AddRange(ReadPermssionAttribute(constructor, element, StringTable2.DecodeSpan33616x10()));
                        }
                        else if (className == StringTable2.DecodeSpan247734x104())
                        {
                            constructor = ReadSecurityAttributeConstructor(permissionNamespace, StringTable2.DecodeSpan65474x46());
                            arguments.AddRange(ReadPermssionAttribute(constructor, element, StringTable2.DecodeSpan54158x18()));
                        }
                        else if (className == StringTable2.DecodeSpan81058x96())
                        {
                            constructor = ReadSecurityAttributeConstructor(permissionNamespace, StringTable2.DecodeSpan138344x58());
                            arguments.AddRange(ReadPermssionAttribute(constructor, element, StringTable2.DecodeSpan33616x10()));
                        }
                        else if (className == StringTable2.DecodeSpan79572x88())
                        {
                            XmlAttribute unrestrictedAttribute = element.Attributes[StringTable2.DecodeSpan90570x24()];
                            if ((unrestrictedAttribute != null) && (unrestrictedAttribute.Value == StringTable2.TextAt11400Len8()))
                            {
                                // For this class a constructor is chosen only when
                                // unrestrictedAttribute holds the expected value. Otherwise the
                                // element is unrecognized.
                                constructor = ReadSecurityAttributeConstructor(permissionNamespace, StringTable2.DecodeSpan64536x50());
                            }
                        }
                        else if (className == StringTable2.DecodeSpan78500x112())
                        {
                            constructor = ReadSecurityAttributeConstructor(permissionNamespace, StringTable2.DecodeSpan136522x74());

                            XmlAttribute attribute = element.Attributes[StringTable2.ReadFragment2572Len8()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.ReadFragment2572Len8(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }

                            attribute = element.Attributes[StringTable2.DecodeSpan25552x30()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.ReadFragment13988Len14(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }

                            attribute = element.Attributes[StringTable2.DecodeSpan73858x26()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan23674x18(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }
                        }
                        else if (className == StringTable2.DecodeSpan76934x98())
                        {
                            constructor = ReadSecurityAttributeConstructor(permissionNamespace, StringTable2.DecodeSpan135814x60());

                            XmlAttribute attribute = element.Attributes[StringTable2.DecodeSpan2044x8()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan2044x8(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }

                            attribute = element.Attributes[StringTable2.DecodeSpan64726x10()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan64726x10(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }
                        }
                        else if (className == StringTable2.DecodeSpan75842x92())
                        {
                            constructor = ReadSecurityAttributeConstructor(permissionNamespace, StringTable2.DecodeSpan134938x54());

                            XmlAttribute attribute = element.Attributes[StringTable2.DecodeSpan2044x8()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan2044x8(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }

                            attribute = element.Attributes[StringTable2.DecodeSpan64726x10()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan64726x10(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }

                            attribute = element.Attributes[StringTable2.DecodeAt15654Len12()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeAt15654Len12(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }
                        }
                    }

                    if (element.Name == StringTable2.DecodeSpan10830x20())
                    {
                        // The second element form is recognized only for one class name with
                        // exactly one child of the expected name, whose attributes supply the
                        // properties.
                        if ((className != null) && (className == StringTable2.DecodeSpan237702x94()) && (element.Elements.Count == 1) && (element.Elements[0].Name == StringTable2.DecodeSpan78576x16()))
                        {
                            constructor = ReadSecurityAttributeConstructor(StringTable2.DecodeSpan69738x54(), StringTable2.DecodeSpan133938x56());
                            XmlElement childElement = element.Elements[0];

                            XmlAttribute attribute = childElement.Attributes[StringTable2.DecodeSpan71396x26()];
                            // A missing attribute is treated the same as the expected value, so
                            // the Boolean property is set to true in both cases.
                            if ((attribute == null) || (attribute.Value == StringTable2.StringSegment206()))
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan71396x26(), ReadElementTypeReference(ElementType.Boolean)), ReadLiteralExpression(true)));
                            }

                            attribute = childElement.Attributes[StringTable2.ReadFragment2572Len8()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.ReadFragment2572Len8(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }

                            attribute = childElement.Attributes[StringTable2.DecodeSpan235758x8()];
                            if (attribute != null)
                            {
                                arguments.Add(ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan235758x8(), ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(attribute.Value)));
                            }
                        }
                    }

                    if (constructor != null)
                    {
                        XmlAttribute unrestrictedAttribute = element.Attributes[StringTable2.DecodeSpan90570x24()];
                        if ((unrestrictedAttribute != null) && (unrestrictedAttribute.Value == StringTable2.TextAt11400Len8()))
                        {
                            IExpression unrestricted = ReadMemberInitializerExpression(CreatePropertyReference(constructor.DeclaringType, StringTable2.DecodeSpan90570x24(), ReadElementTypeReference(ElementType.Boolean)), ReadLiteralExpression(true));
                            return new CustomAttribute(constructor, new IExpression[] { actionArgument, unrestricted });
                        }

                        IExpression[] expressions = new IExpression[arguments.Count + 1];
                        expressions[0] = actionArgument;
                        arguments.CopyTo(expressions, 1);
                        return new CustomAttribute(constructor, expressions);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Splits a comma-separated attribute value into Boolean properties set to true. For
        /// example, "A, B" gives A = true and B = true. A missing attribute gives an empty array.
        /// </summary>
        private ICollection ReadPermssionAttribute(IMethodReference constructor, XmlElement element, string attributeName)
        {
            XmlAttribute attribute = element.Attributes[attributeName];
            if (attribute != null)
            {
                string[] names = attribute.Value.Split(new char[] { ',' });
                IExpression[] expressions = new IExpression[names.Length];
                for (int index = 0; index < names.Length; index++)
                {
                    string name = names[index].Trim();
                    IPropertyReference propertyReference = CreatePropertyReference(constructor.DeclaringType, name, ReadElementTypeReference(ElementType.Boolean));
                    expressions[index] = ReadMemberInitializerExpression(propertyReference, ReadLiteralExpression(true));
                }
                return expressions;
            }

            return new IExpression[0];
        }

        /// <summary>
        /// The attribute type is placed in the Mscorlib known assembly, and its constructor takes a
        /// single SecurityAction.
        /// </summary>
        private IMethodReference ReadSecurityAttributeConstructor(string namespaceName, string name)
        {
            IAssemblyReference assemblyReference = GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);
            TypeReference typeReference = new TypeReference(assemblyReference, namespaceName, name);
            return CreateConstructorReference(typeReference, ReadElementTypeReference(ElementType.Void), new IType[] { GetKnownTypeReference(KnownTypeReference.SecurityAction) });
        }

        /// <summary>
        /// Token 0 gives null. TypeSpec tokens are parsed from their signature with the given
        /// generic context. TypeRef and TypeDef tokens return the shared table entry, or null past
        /// the end. Other tables throw.
        /// </summary>
        internal IType ReadTypeOrTypeReference(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            if (token == 0)
            {
                return null;
            }

            switch (token >> 24)
            {
                case 0x1B:      // TypeSpec
                    return ReadTypeSpecification(token, genericType, genericMethod);

                case 0x01:      // TypeRef
                {
                    int rowIndex = (token & 16777215) - 1;
                    if (rowIndex >= typeReferenceTable.Length)
                        return null;
                    return typeReferenceTable[rowIndex];
                }

                case 0x02:      // TypeDef
                {
                    int rowIndex = (token & 16777215) - 1;
                    if (rowIndex >= typeDeclarationTable.Length)
                        return null;
                    return typeDeclarationTable[rowIndex];
                }

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan70866x50(), token.ToString(StringTable2.DecodeSpan50286x4(), CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Token 0 gives null. MethodSpec and MemberRef tokens are decoded with the generic
        /// context, while MethodDef tokens index the declaration table without a range check. Other
        /// tables throw.
        /// </summary>
        private IMethodReference ReadMethodOrMethodReference(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            if (token == 0)
            {
                return null;
            }

            switch (token >> 24)
            {
                case 0x2B:      // MethodSpec
                    return ReadMethodSpecification(token, genericType, genericMethod);

                case 0x0A:      // MemberRef
                    return (IMethodReference) ReadMemberReference(token, genericType, genericMethod);

                case 0x06:      // MethodDef
                    return methodDeclarationTable[(token & 16777215) - 1];

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan70028x74(), token.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// MemberRef tokens are decoded without a generic context. Field tokens index the
        /// declaration table, with null past the end. Other tables throw.
        /// </summary>
        private IFieldReference ReadFieldOrFieldReference(int token)
        {
            if (token == 0)
            {
                return null;
            }

            switch (token >> 24)
            {
                case 0x0A:      // MemberRef
                    return (IFieldReference) ReadMemberReference(token, null, null);

                case 0x04:      // Field
                {
                    int rowIndex = (token & 16777215) - 1;
                    if (rowIndex >= fieldDeclarationTable.Length)
                        return null;
                    return fieldDeclarationTable[rowIndex];
                }

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan68490x72(), token.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Parses the stored signature through a pooled reader and hands it back afterwards.
        /// </summary>
        private IType ReadTypeSpecification(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int rowIndex = (token & 16777215) - 1;
            int signature = typeSpecificationTable[rowIndex];
            ByteArrayReader reader = AllocateByteArrayReader(signature);
            IType type = ReadTypeSignature(reader, genericType, genericMethod);
            FreeByteArrayReader(reader);
            return type;
        }

        private IAssemblyReference GetKnownAssemblyReference(KnownAssemblyReference value)
        {
            string name = string.Empty;
            string alternateName = string.Empty;
            switch (value)
            {
                case KnownAssemblyReference.Mscorlib:
                    name = StringTable2.ReadFragment28214Len16();
                    alternateName = StringTable2.DecodeAt44100Len16();
                    break;

                case KnownAssemblyReference.System:
                    name = StringTable2.TextAt448Len12();
                    break;
            }

            int index = (int) value;

            if ((knownAssemblyReferenceTable[index] == null) && (AssemblyReference != null))
            {
                if ((AssemblyReference.Name == name) || (AssemblyReference.Name == alternateName))
                {
                    knownAssemblyReferenceTable[index] = this.Assembly;
                }
            }

            if (knownAssemblyReferenceTable[index] == null)
            {
                for (int index2 = 0; index2 < AssemblyReferences.Count; index2++)
                {
                    if ((AssemblyReferences[index2].Name == name) || (AssemblyReferences[index2].Name == alternateName))
                    {
                        knownAssemblyReferenceTable[index] = AssemblyReferences[index2];
                    }
                }
            }

            if (knownAssemblyReferenceTable[index] == null)
            {
                IAssemblyReference assemblyReference = new Reflector.CodeModel.Memory.AssemblyReference();
                assemblyReference.Context = this;
                assemblyReference.Name = name;
                assemblyReference.Version = new Version(0, 0, 0, 0);
                assemblyReference.Culture = string.Empty;
                assemblyReference.PublicKeyToken = new byte[] { 183, 122, 92, 86, 25, 52, 224, 137 };
                knownAssemblyReferenceTable[index] = assemblyReference;
            }

            return knownAssemblyReferenceTable[index];
        }

        /// <summary>
        /// All entries are built on the first call, in the Mscorlib known assembly's System
        /// namespace. Object and TaggedObject share the same type name. Element types that are not
        /// listed return null.
        /// </summary>
        private ITypeReference ReadElementTypeReference(ElementType elementType)
        {
            if (elementTypeReferenceTable == null)
            {
                IAssemblyReference assemblyReference = GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);
                string systemNamespace = StringTable2.TextAt448Len12();
                elementTypeReferenceTable = new ITypeReference[85];
                elementTypeReferenceTable[(int) ElementType.Void] = new TypeReference(assemblyReference, systemNamespace, StringTable2.TextAt77900Len8());
                elementTypeReferenceTable[(int) ElementType.Boolean] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment115686Len14());
                elementTypeReferenceTable[(int) ElementType.Char] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment60404Len8());
                elementTypeReferenceTable[(int) ElementType.SByte] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment196868Len10());
                elementTypeReferenceTable[(int) ElementType.Byte] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment93486Len8());
                elementTypeReferenceTable[(int) ElementType.Int16] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment69712Len10());
                elementTypeReferenceTable[(int) ElementType.UInt16] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment126238Len12());
                elementTypeReferenceTable[(int) ElementType.Int32] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment90410Len10());
                elementTypeReferenceTable[(int) ElementType.UInt32] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment176982Len12());
                elementTypeReferenceTable[(int) ElementType.Int64] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment30592Len10());
                elementTypeReferenceTable[(int) ElementType.UInt64] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment176354Len12());
                elementTypeReferenceTable[(int) ElementType.Single] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment63132Len12());
                elementTypeReferenceTable[(int) ElementType.Double] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment92012Len12());
                elementTypeReferenceTable[(int) ElementType.String] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment22370Len12());
                elementTypeReferenceTable[(int) ElementType.TypedReference] = new TypeReference(assemblyReference, systemNamespace, StringTable2.TextAt78446Len28(), true);
                elementTypeReferenceTable[(int) ElementType.IntPtr] = new TypeReference(assemblyReference, systemNamespace, StringTable2.TextAt80446Len12());
                elementTypeReferenceTable[(int) ElementType.UIntPtr] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadSegment80444x14());
                elementTypeReferenceTable[(int) ElementType.Object] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment30712Len12());
                elementTypeReferenceTable[(int) ElementType.Type] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadSegment10284x8());
                elementTypeReferenceTable[(int) ElementType.TaggedObject] = new TypeReference(assemblyReference, systemNamespace, StringTable2.ReadFragment30712Len12());
            }

            return elementTypeReferenceTable[(int) elementType];
        }

        /// <summary>
        /// All ten entries are built on the first call in the Mscorlib known assembly, each with
        /// the extra true argument.
        /// </summary>
        private ITypeReference GetKnownTypeReference(KnownTypeReference value)
        {
            if (knownTypeReferenceTable == null)
            {
                IAssemblyReference assemblyReference = GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);
                string interopServicesNamespace = StringTable2.DecodeAt72980Len60();
                string compilerServicesNamespace = StringTable2.ReadSegment80902x62();
                knownTypeReferenceTable = new ITypeReference[10];
                knownTypeReferenceTable[(int) KnownTypeReference.UnmanagedType] = new TypeReference(assemblyReference, interopServicesNamespace, StringTable2.DecodeSpan67304x26(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.LayoutKind] = new TypeReference(assemblyReference, interopServicesNamespace, StringTable2.DecodeSpan138242x20(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.MethodImplOptions] = new TypeReference(assemblyReference, compilerServicesNamespace, StringTable2.DecodeSpan67012x34(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.MethodCodeType] = new TypeReference(assemblyReference, compilerServicesNamespace, StringTable2.ReadSegment133910x28(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.SecurityAction] = new TypeReference(assemblyReference, StringTable2.DecodeSpan69738x54(), StringTable2.DecodeSpan66198x28(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.AssemblyHashAlgorigthm] = new TypeReference(assemblyReference, StringTable2.DecodeSpan65534x62(), StringTable2.DecodeSpan64438x44(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.AssemblyReferenceFlags] = new TypeReference(assemblyReference, StringTable2.ReadSegment159476x34(), StringTable2.DecodeSpan230910x34(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.CallingConvention] = new TypeReference(assemblyReference, interopServicesNamespace, StringTable2.DecodeSpan16312x34(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.CharSet] = new TypeReference(assemblyReference, interopServicesNamespace, StringTable2.DecodeSpan82498x14(), true);
                knownTypeReferenceTable[(int) KnownTypeReference.VarEnum] = new TypeReference(assemblyReference, interopServicesNamespace, StringTable2.DecodeSpan64772x14(), true);
            }

            return knownTypeReferenceTable[(int) value];
        }

        /// <summary>
        /// Only MemberRef tokens are checked, against the row count. For example, with 5 rows,
        /// 0x0A000006 (row index 5) is invalid. Other tables are always treated as valid.
        /// </summary>
        private bool IsValidToken(int token)
        {
            int rowIndex = (token & 16777215) - 1;
            int tableType = token >> 24;
            if (tableType == 0x0A)      // MemberRef
            {
                return rowIndex < tableReader[TableType.MemberRef].Count;
            }

            return true;
        }

        /// <summary>
        /// Token 0 means this assembly. Module means this module. ModuleRef and AssemblyRef rows
        /// come from the manifest collections, with null when out of range. A TypeRef returns the
        /// shared entry and reports its row in dependsOnItem, so DecodeTypeReferenceTable can order
        /// initialization. Other tables throw.
        /// </summary>
        private object ReadResolutionScope(int token, out int dependsOnItem)
        {
            dependsOnItem = -1;

            if (token == 0)
            {
                return this.Assembly;
            }

            int rowIndex = (token & 16777215) - 1;
            switch (token >> 24)
            {
                case 0x1A:      // ModuleRef
                {
                    IModuleReferenceCollection moduleReferences = ModuleReferences;
                    if ((rowIndex >= 0) && (rowIndex < moduleReferences.Count))
                        return moduleReferences[rowIndex];
                    return null;
                }

                case 0x00:      // Module
                    return this;

                case 0x01:      // TypeRef
                    if ((rowIndex >= 0) && (rowIndex < typeReferenceTable.Length))
                    {
                        dependsOnItem = rowIndex;
                        return typeReferenceTable[rowIndex];
                    }
                    return null;

                case 0x23:      // AssemblyRef
                {
                    IAssemblyReferenceCollection assemblyReferences = AssemblyReferences;
                    if ((rowIndex >= 0) && (rowIndex < assemblyReferences.Count))
                        return assemblyReferences[rowIndex];
                    return null;
                }

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan62176x74(), token.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Dispatches any token by table to the matching reader. A StandAloneSig token is read as a
        /// function-pointer signature. Tables not listed throw.
        /// </summary>
        internal object ReadToken(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            switch (token >> 24)
            {
                case 0x01:      // TypeRef
                case 0x02:      // TypeDef
                case 0x1B:      // TypeSpec
                    return ReadTypeOrTypeReference(token, genericType, genericMethod);

                case 0x06:      // MethodDef
                case 0x2B:      // MethodSpec
                    return ReadMethodOrMethodReference(token, genericType, genericMethod);

                case 0x0A:      // MemberRef
                    return ReadMemberReference(token, genericType, genericMethod);

                case 0x04:      // Field
                    return ReadFieldOrFieldReference(token);

                case 0x11:      // StandAloneSig
                {
                    ByteArrayReader reader = AllocateByteArrayReader(localVariableSignatureTable[(token & 16777215) - 1]);
                    IType functionPointer = ReadFunctionPointer(reader, genericType, genericMethod);
                    FreeByteArrayReader(reader);
                    return functionPointer;
                }

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan61208x62(), token.ToString(StringTable2.DecodeSpan50286x4(), CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Results are cached only when no generic context is given. A Field parent returns the
        /// field itself. A MethodDef parent yields a reference on that method's type. Otherwise the
        /// signature's low nibble picks field (6) or method (0 or 5), and anything else throws.
        /// With both contexts present, a context-free form may be cached instead. Lookups with
        /// exactly one context are not cached.
        /// </summary>
        internal IMemberReference ReadMemberReference(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int rowIndex = (token & 16777215) - 1;
            if ((genericMethod == null) && (genericType == null) && (memberReferenceTable[rowIndex] != null))
            {
                return memberReferenceTable[rowIndex];
            }

            Table table = tableReader[TableType.MemberRef];
            table.Position = rowIndex;
            int parent = table.ReadCodedToken(CodedTokenType.MemberRefParent);
            int nameIndex = table.ReadString();
            int signature = table.ReadByteArray();
            string name = GetString(nameIndex);

            switch (parent >> 24)
            {
                case 0x04:      // Field
                {
                    int fieldRowIndex = (parent & 16777215) - 1;
                    if (fieldRowIndex < fieldDeclarationTable.Length)
                        return fieldDeclarationTable[fieldRowIndex];
                    // A parent row beyond the declaration table falls back to TypeDef row 1 as the
                    // declaring type.
                    parent = 0x02000001;
                    break;
                }

                case 0x06:      // MethodDef
                {
                    int methodRowIndex = (parent & 16777215) - 1;
                    if (methodRowIndex < methodDeclarationTable.Length)
                    {
                        IMethodDeclaration methodDeclaration = methodDeclarationTable[methodRowIndex];
                        IMethodReference methodReference = new MethodReference(this, token, methodDeclaration.DeclaringType, name, signature, genericType, genericMethod);
                        return methodReference;
                    }
                    parent = 0x02000001;
                    break;
                }
            }

            byte callingConvention = ByteBlockReader.ReadSignature(blobHeap, signature);
            IMemberReference memberReference = null;

            switch (callingConvention & 15)
            {
                case 6:     // Field
                {
                    IType declaringType = ReadTypeOrTypeReference(parent, genericType, genericMethod);
                    memberReference = new FieldReference(this, token, declaringType, name, signature, genericType, genericMethod);
                    if ((genericMethod != null) && (genericType != null))
                    {
                        ITypeReference typeReference = declaringType as ITypeReference;
                        if (typeReference != null)
                        {
                            // For a member of a generic instance, the cache holds a reference on
                            // the generic type definition with no context, so later context-free
                            // lookups do not see this instantiation.
                            if (typeReference.GenericType != null)
                                memberReferenceTable[rowIndex] = new FieldReference(this, token, typeReference.GenericType, name, signature, null, null);
                            else
                                memberReferenceTable[rowIndex] = memberReference;
                        }
                    }
                    break;
                }

                case 0:
                case 5:     // Method
                {
                    IType declaringType = ReadTypeOrTypeReference(parent, genericType, genericMethod);
                    memberReference = ReadMethodReference(declaringType, token, name, signature, genericType, genericMethod);
                    if ((genericMethod != null) && (genericType != null))
                    {
                        ITypeReference typeReference = declaringType as ITypeReference;
                        if (typeReference != null)
                        {
                            if (typeReference.GenericType != null)
                                memberReferenceTable[rowIndex] = new MethodReference(this, token, typeReference.GenericType, name, signature, null, null);
                            else
                                memberReferenceTable[rowIndex] = memberReference;
                        }
                    }
                    break;
                }

                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan60524x82(), callingConvention.ToString(StringTable2.ReadFragment89100Len4(), CultureInfo.InvariantCulture)));
            }

            if ((genericMethod == null) && (genericType == null))
            {
                memberReferenceTable[rowIndex] = memberReference;
            }

            return memberReference;
        }

        /// <summary>
        /// A parameterless constructor-named method whose declaring type matches one
        /// namespace-and-name pair gets a Type parameter added.
        /// </summary>
        private IMethodReference ReadMethodReference(IType declaringType, int token, string name, int signature, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            MethodReference methodReference = new MethodReference(this, token, declaringType, name, signature, genericType, genericMethod);
            if ((methodReference.Name == StringTable2.ReadFragment74750Len10()) && (methodReference.Parameters.Count == 0))
            {
                ITypeReference typeReference = methodReference.DeclaringType as ITypeReference;
                if ((typeReference != null) && (typeReference.Namespace == StringTable2.ReadSegment80902x62()) && (typeReference.Name == StringTable2.DecodeSpan59222x52()))
                {
                    methodReference.AddParameter(ReadElementTypeReference(ElementType.Type));
                }
            }

            return methodReference;
        }

        /// <summary>
        /// The instantiation blob must start with 0x0A, or NotSupportedException is thrown. The
        /// instance points at the underlying generic method (or the method itself when it has none)
        /// and carries the type arguments listed in the blob.
        /// </summary>
        private IMethodReference ReadMethodSpecification(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int rowIndex = (token & 16777215) - 1;
            ByteArrayReader reader = AllocateByteArrayReader(methodSpecificationInstantiationTable[rowIndex]);

            byte callingConvention = reader.ReadByte();
            if (callingConvention != 0x0A)
            {
                throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan227050x90(), callingConvention.ToString(CultureInfo.InvariantCulture)));
            }

            IMethodReference methodReference = ReadMethodOrMethodReference(methodSpecificationMethodTable[rowIndex], genericType, genericMethod);
            IMethodReference genericMethodReference = methodReference.GenericMethod;
            if (genericMethodReference == null)
            {
                genericMethodReference = methodReference;
            }

            IMethodReference methodInstanceReference = new Reflector.CodeModel.Memory.MethodInstanceReference();
            methodInstanceReference.DeclaringType = methodReference.DeclaringType;
            methodInstanceReference.GenericMethod = genericMethodReference;
            methodInstanceReference.GenericArguments.AddRange(ReadTypeSignatureList(reader, genericType, genericMethod));

            FreeByteArrayReader(reader);
            return methodInstanceReference;
        }

        /// <summary>
        /// Only TypeRef tokens can match. The name and namespace are read straight from the TypeRef
        /// table, so this works before DecodeMetaData has built the type references.
        /// </summary>
        private bool IsEnumerationType(int token)
        {
            int tableType = token >> 24;
            int rowIndex = (token & 16777215) - 1;
            if (tableType == 0x01)      // TypeRef
            {
                Table table = tableReader[TableType.TypeRef];
                table.Position = rowIndex;
                table.ReadCodedToken(CodedTokenType.ResolutionScope);
                string name = GetString(table.ReadString());
                string @namespace = GetString(table.ReadString());
                if ((name == StringTable2.DecodeAt842Len8()) && (@namespace == StringTable2.TextAt448Len12()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds an enum's underlying type by reading TypeDef rows directly. The type's fields run
        /// up to the next row's FieldList, or to the end of the Field table for the last type. It
        /// returns a fresh reader positioned after the calling convention of the named field's
        /// signature, or null when the type does not derive from the recognized base or has no such
        /// field.
        /// </summary>
        private ByteArrayReader GetUnderlyingEnumerationTypeSignature(int token)
        {
            int rowIndex = (token & 16777215) - 1;

            Table typeDefinitionTable = tableReader[TableType.TypeDef];
            typeDefinitionTable.Position = rowIndex;
            typeDefinitionTable.ReadUInt32();
            GetString(typeDefinitionTable.ReadString());
            typeDefinitionTable.ReadString();
            int extends = typeDefinitionTable.ReadCodedToken(CodedTokenType.TypeDefOrRef);
            int fieldStart = (typeDefinitionTable.ReadToken(TableType.Field) & 16777215) - 1;
            typeDefinitionTable.ReadToken(TableType.MethodDef);

            if (IsEnumerationType(extends))
            {
                Table fieldTable = tableReader[TableType.Field];
                int fieldEnd = fieldTable.Count;

                if (rowIndex < typeDefinitionTable.Count - 1)
                {
                    typeDefinitionTable.ReadUInt32();
                    typeDefinitionTable.ReadString();
                    typeDefinitionTable.ReadString();
                    typeDefinitionTable.ReadCodedToken(CodedTokenType.TypeDefOrRef);
                    fieldEnd = (typeDefinitionTable.ReadToken(TableType.Field) & 16777215) - 1;
                    typeDefinitionTable.ReadToken(TableType.MethodDef);
                }

                for (int index = fieldStart; index < fieldEnd; index++)
                {
                    fieldTable.Position = index;
                    fieldTable.ReadUInt16();
                    string name = GetString(fieldTable.ReadString());
                    int signature = fieldTable.ReadByteArray();
                    if (name == StringTable2.ReadTextAt33208Len14())
                    {
                        ByteArrayReader reader = new ByteArrayReader(GetByteArray(signature));
                        if ((reader.ReadCompressedInt32() & 15) == 6)      // SigCallingConvField
                        {
                            return reader;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns byte sizes for primitive types and 0 for strings. A ValueType or Class defined
        /// here uses its explicit ClassLayout size, or otherwise its enum underlying type.
        /// Modifiers are skipped before recursing. Anything unresolved returns 0.
        /// </summary>
        private int ReadElementTypeSize(ByteArrayReader reader, int[] classSizeTable)
        {
            switch ((ElementType) reader.ReadCompressedInt32())
            {
                case ElementType.SByte:
                case ElementType.Byte:
                    return 1;

                case ElementType.Char:
                case ElementType.Int16:
                case ElementType.UInt16:
                    return 2;

                case ElementType.Int32:
                case ElementType.UInt32:
                case ElementType.Single:
                    return 4;

                case ElementType.Int64:
                case ElementType.UInt64:
                case ElementType.Double:
                    return 8;

                case ElementType.String:
                    return 0;

                case ElementType.ValueType:
                case ElementType.Class:
                {
                    int codedToken = reader.ReadCompressedInt32();
                    if (codedToken != 0)
                    {
                        int[] codedTokenList = TableType.GetCodedTokenList(CodedTokenType.TypeDefOrRef);
                        // The low two bits pick the table and the rest is the one-based row. For
                        // example, coded 0x0D gives tag 1 and row index (0x0D >> 2) - 1 = 2.
                        int tableType = codedTokenList[codedToken & 3];
                        int rowIndex = (codedToken >> 2) - 1;
                        if (tableType == TableType.TypeDef)
                        {
                            int classSize = classSizeTable[rowIndex];
                            if (classSize != 0)
                            {
                                return classSize;
                            }

                            ByteArrayReader enumerationReader = GetUnderlyingEnumerationTypeSignature(0x02000000 | (rowIndex + 1));
                            if (enumerationReader != null)
                            {
                                return ReadElementTypeSize(enumerationReader, classSizeTable);
                            }
                        }
                    }
                    break;
                }

                case ElementType.RequiredModifier:
                case ElementType.OptionalModifier:
                    reader.ReadCompressedInt32();
                    return ReadElementTypeSize(reader, classSizeTable);
            }

            return 0;
        }

        /// <summary>
        /// For signatures where pinned is not allowed: a pinned marker anywhere throws
        /// NotSupportedException.
        /// </summary>
        internal IType ReadTypeSignature(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            bool pinned = false;
            IType type = ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
            if (pinned)
            {
                throw new NotSupportedException(StringTable2.DecodeSpan56908x84());
            }

            return type;
        }

        /// <summary>
        /// Reads one element type and recurses for wrappers. Primitives return shared element
        /// references. Sentinel returns null. End and unknown values throw. Pinned only sets the
        /// flag and continues.
        /// </summary>
        internal IType ReadTypeSignature(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod, ref bool pinned)
        {
            ElementType elementType = (ElementType) reader.ReadCompressedInt32();
            switch (elementType)
            {
                case ElementType.Void:
                case ElementType.Boolean:
                case ElementType.Char:
                case ElementType.SByte:
                case ElementType.Byte:
                case ElementType.Int16:
                case ElementType.UInt16:
                case ElementType.Int32:
                case ElementType.UInt32:
                case ElementType.Int64:
                case ElementType.UInt64:
                case ElementType.Single:
                case ElementType.Double:
                case ElementType.String:
                case ElementType.TypedReference:
                case ElementType.IntPtr:
                case ElementType.UIntPtr:
                case ElementType.Object:
                case ElementType.Type:
                case ElementType.TaggedObject:
                    return ReadElementTypeReference(elementType);

                case ElementType.Sentinel:
                    return null;

                case ElementType.End:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan223892x70()));

                case ElementType.Pointer:
                {
                    IPointerType pointerType = new Reflector.CodeModel.Memory.PointerType();
                    pointerType.ElementType = ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return pointerType;
                }

                case ElementType.ByReference:
                {
                    IReferenceType referenceType = new Reflector.CodeModel.Memory.ReferenceType();
                    referenceType.ElementType = ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return referenceType;
                }

                case ElementType.ValueType:
                {
                    // ValueType is set on the object ReadTypeOrTypeReference returns, which for
                    // TypeRef and TypeDef tokens is the shared table entry.
                    ITypeReference typeReference = DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    typeReference.ValueType = true;
                    return typeReference;
                }

                case ElementType.Class:
                {
                    ITypeReference typeReference = DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    typeReference.ValueType = false;
                    return typeReference;
                }

                case ElementType.TypeParameter:
                {
                    IGenericArgument genericArgument = new Reflector.CodeModel.Memory.GenericArgument();
                    // Type parameters take the generic type as owner. MethodParameter below takes
                    // the generic method. Only the position is read from the signature.
                    genericArgument.Owner = genericType;
                    genericArgument.Position = reader.ReadCompressedInt32();
                    return genericArgument;
                }

                case ElementType.Array:
                    return ReadArrayType(reader, genericType, genericMethod);

                case ElementType.GenericTypeInstance:
                    return ReadTypeInstanceReference(reader, genericType, genericMethod);

                case ElementType.FunctionPointer:
                    return ReadFunctionPointer(reader, genericType, genericMethod);

                case ElementType.SzArray:
                    return new ArrayType(ReadTypeSignature(reader, genericType, genericMethod, ref pinned));

                case ElementType.MethodParameter:
                {
                    IGenericArgument genericArgument = new Reflector.CodeModel.Memory.GenericArgument();
                    genericArgument.Owner = genericMethod;
                    genericArgument.Position = reader.ReadCompressedInt32();
                    return genericArgument;
                }

                case ElementType.RequiredModifier:
                {
                    IRequiredModifier requiredModifier = new Reflector.CodeModel.Memory.RequiredModifier();
                    requiredModifier.Modifier = DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    requiredModifier.ElementType = ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return requiredModifier;
                }

                case ElementType.OptionalModifier:
                {
                    IOptionalModifier optionalModifier = new Reflector.CodeModel.Memory.OptionalModifier();
                    optionalModifier.Modifier = DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    optionalModifier.ElementType = ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return optionalModifier;
                }

                case ElementType.Enumeration:
                    return ReadTypeFullyQualifiedName(reader);

                case ElementType.Pinned:
                    pinned = true;
                    return ReadTypeSignature(reader, genericType, genericMethod, ref pinned);

                default:
                    throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan54542x74(), elementType.ToString()));
            }
        }

        /// <summary>
        /// Rejects counts that are negative or larger than the whole blob heap, because no valid
        /// signature can list more items than the heap has bytes.
        /// </summary>
        private int ReadSignatureCount(ByteArrayReader reader)
        {
            int count = reader.ReadCompressedInt32();
            if ((count < 0) || (blobHeap == null) || (count > blobHeap.Length))
            {
                throw new InvalidOperationException();
            }
            return count;
        }

        private IType[] ReadTypeSignatureList(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int count = ReadSignatureCount(reader);
            IType[] types = new IType[count];
            for (int index = 0; index < count; index++)
            {
                types[index] = ReadTypeSignature(reader, genericType, genericMethod);
            }
            return types;
        }

        private IType ReadTypeInstanceReference(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            ITypeReference typeInstanceReference = new Reflector.CodeModel.Memory.TypeInstanceReference();
            typeInstanceReference.GenericType = (ITypeReference) ReadTypeSignature(reader, genericType, genericMethod);
            typeInstanceReference.GenericArguments.AddRange(ReadTypeSignatureList(reader, genericType, genericMethod));
            return typeInstanceReference;
        }

        /// <summary>
        /// The name is length-prefixed and any trailing NUL characters are removed. A negative
        /// length gives null.
        /// </summary>
        internal IType ReadTypeFullyQualifiedName(ByteArrayReader reader)
        {
            int length = reader.ReadCompressedInt32();
            if (length >= 0)
            {
                string fullyQualifiedName = reader.ReadString(length);
                fullyQualifiedName = fullyQualifiedName.TrimEnd('\0');
                return ReadTypeFullyQualifiedName(fullyQualifiedName);
            }

            return null;
        }

        internal IType ReadTypeFullyQualifiedName(string fullyQualifiedName)
        {
            string typeName = fullyQualifiedName;
            string assemblyReference = null;

            if (typeName == null)
            {
                return null;
            }

            int index = IndexOfCharOutsideBrackets(fullyQualifiedName, ',');
            if (index > 0)
            {
                int skip = 1;
                while ((index + skip < fullyQualifiedName.Length) && (fullyQualifiedName[index + skip] == ' '))
                {
                    skip++;
                }

                typeName = fullyQualifiedName.Substring(0, index);
                assemblyReference = fullyQualifiedName.Substring(index + skip);
            }

            return ReadTypeFullyQualifiedName(typeName, assemblyReference);
        }

        /// <summary>
        /// Returns the last '[' found at depth zero, counting both bracket kinds and angle
        /// brackets. For example, "List`1[[Int32]][]" has top-level brackets at 6 and 15 and
        /// returns 15. It returns -1 when there are none.
        /// </summary>
        private int LastTopBracketinRange(string item, int start, int count)
        {
            int lastTopBracket = -1;
            int depth = 0;
            while (count > 0)
            {
                switch (item[start])
                {
                    case '[':
                        if (depth == 0)
                            lastTopBracket = start;
                        depth++;
                        break;

                    case ']':
                        depth--;
                        break;

                    case '<':
                        depth++;
                        break;

                    case '>':
                        depth--;
                        break;
                }

                count--;
                start++;
            }

            return lastTopBracket;
        }

        /// <summary>
        /// Peels off the last top-level bracket group. The part before it is read recursively, and
        /// the group is read by ReadTypeFullyQualifiedNameBracket. For "List`1[[Int32]][]" the
        /// inner call builds List`1 of Int32 from "[Int32]]", and the outer call turns "]" into an
        /// array of that. When the split point is not '[', InvalidOperationException is thrown.
        /// </summary>
        internal IType ReadTypeFullyQualifiedName(string typeName, string assemblyReference)
        {
            int length = typeName.Length;
            int index = LastTopBracketinRange(typeName, 0, length);
            if (index == -1)
            {
                index = typeName.IndexOf(',', 0, length);
                if (index == -1)
                {
                    index = length;
                }
            }

            IType type = (index == length) ? ReadTypeFullyQualifiedNameIntern(typeName, assemblyReference) : ReadTypeFullyQualifiedName(typeName.Substring(0, index), assemblyReference);
            if ((type != null) && (index < typeName.Length))
            {
                if (typeName[index] != '[')
                {
                    throw new InvalidOperationException();
                }

                return ReadTypeFullyQualifiedNameBracket(typeName.Substring(index + 1, typeName.Length - 1 - index), type);
            }

            return type;
        }

        /// <summary>
        /// Pointer and reference suffixes are stripped and wrapped. A '+' splits off a nested name.
        /// A trailing arity after '`' or '!' is parsed, and a failed parse keeps the whole name.
        /// The namespace ends at the last '.'. For example, "System.Collections.Generic.List`1"
        /// gives name List, arity 1 and full name List`1.
        /// </summary>
        internal IType ReadTypeFullyQualifiedNameIntern(string typeName, string assemblyReference)
        {
            if (typeName.EndsWith(StringTable2.ReadFragment84Len2()))
            {
                IPointerType pointerType = new Reflector.CodeModel.Memory.PointerType();
                pointerType.ElementType = ReadTypeFullyQualifiedName(typeName.Substring(0, typeName.Length - 1), assemblyReference);
                return pointerType;
            }

            if (typeName.EndsWith(StringTable2.ReadFragment14344Len2()))
            {
                IReferenceType referenceType = new Reflector.CodeModel.Memory.ReferenceType();
                referenceType.ElementType = ReadTypeFullyQualifiedName(typeName.Substring(0, typeName.Length - 1), assemblyReference);
                return referenceType;
            }

            int nestedIndex = typeName.LastIndexOf('+');
            if (nestedIndex > 0)
            {
                string nestedName = typeName.Substring(nestedIndex + 1);
                typeName = typeName.Substring(0, nestedIndex);
                ITypeReference declaringType = (ITypeReference) ReadTypeFullyQualifiedName(typeName, assemblyReference);
                return new TypeReference(declaringType, string.Empty, nestedName);
            }

            int genericCount = 0;
            int genericIndex = typeName.LastIndexOf('`');
            if (genericIndex == -1)
            {
                genericIndex = typeName.LastIndexOf('!');
            }

            if (genericIndex != -1)
            {
                try
                {
                    genericCount = int.Parse(typeName.Substring(genericIndex + 1), CultureInfo.InvariantCulture);
                    typeName = typeName.Substring(0, genericIndex);
                }
                catch (FormatException)
                {
                }
            }

            string namespaceName;
            string name;
            string fullName;
            int namespaceIndex = typeName.LastIndexOf('.');
            if (namespaceIndex > 0)
            {
                namespaceName = typeName.Substring(0, namespaceIndex);
                name = typeName.Substring(namespaceIndex + 1);
            }
            else
            {
                namespaceName = string.Empty;
                name = typeName;
            }

            fullName = (genericCount == 0) ? name : name + '`' + genericCount.ToString(CultureInfo.InvariantCulture);

            // Without an assembly, the name is looked up in this module's top-level types by name,
            // namespace and arity, then as a core type reference, and otherwise becomes a new
            // reference in the Mscorlib known assembly.
            if (assemblyReference == null)
            {
                ITypeDeclarationCollection typeDeclarations = Types;
                for (int index = 0; index < typeDeclarations.Count; index++)
                {
                    ITypeDeclaration typeDeclaration = typeDeclarations[index];
                    if ((name == typeDeclaration.Name) && (namespaceName == typeDeclaration.Namespace) && (genericCount == typeDeclaration.GenericArguments.Count))
                    {
                        return typeDeclaration;
                    }
                }

                ITypeReference coreTypeReference = GetCoreTypeReference(namespaceName, name);
                if (coreTypeReference != null)
                {
                    return coreTypeReference;
                }

                return new TypeReference(GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), namespaceName, fullName);
            }

            // With an assembly, a reference matching by ToString or Name is used, and an existing
            // TypeRef owned by it is preferred. An unknown assembly string is parsed into a new
            // reference.
            IAssemblyReferenceCollection assemblyReferences = AssemblyReferences;
            for (int index = 0; index < assemblyReferences.Count; index++)
            {
                DecodeMetaData();
                IAssemblyReference candidate = assemblyReferences[index];
                if ((assemblyReference == candidate.ToString()) || (assemblyReference == candidate.Name))
                {
                    for (int index2 = 0; index2 < typeReferenceTable.Length; index2++)
                    {
                        ITypeReference typeReference = typeReferenceTable[index2];
                        if ((typeReference.Owner == candidate) && (typeReference.Name == name) && (typeReference.Namespace == namespaceName) && (genericCount == typeReference.GenericArguments.Count))
                        {
                            return typeReference;
                        }
                    }

                    return new TypeReference(candidate, namespaceName, fullName);
                }
            }

            return new TypeReference(ParseAssemblyReference(assemblyReference), namespaceName, fullName);
        }

        /// <summary>
        /// Reads what follows '['. A lone ']' makes an array, and '][' makes an array and
        /// continues. Forms starting with '*' or ',' throw. Anything else is a generic argument
        /// list split at top-level commas, each argument optionally bracketed. For example,
        /// "Int32,String]" gives arguments Int32 and String.
        /// </summary>
        private IType ReadTypeFullyQualifiedNameBracket(string typeName, IType rootType)
        {
            if (typeName.Length == 0)
            {
                throw new ArgumentException(StringTable2.DecodeSpan53646x32(), StringTable2.DecodeSpan53062x16());
            }

            if (typeName[0] == ']')
            {
                if (typeName.Length == 1)
                {
                    return new ArrayType(rootType);
                }

                if ((typeName[1] == '[') && (typeName.Length > 2))
                {
                    return ReadTypeFullyQualifiedNameBracket(typeName.Substring(2), new ArrayType(rootType));
                }

                throw new InvalidOperationException();
            }

            if (typeName[0] == '*')
            {
                if ((typeName.Length > 1) && (typeName[1] == ']'))
                {
                    if (typeName.Length == 2)
                    {
                        throw new NotSupportedException();
                    }

                    if ((typeName[2] == '[') && (typeName.Length > 3))
                    {
                        throw new NotSupportedException();
                    }
                }

                throw new InvalidOperationException();
            }

            if (typeName[0] == ',')
            {
                int index = 1;
                while ((index < typeName.Length) && (typeName[index] == ','))
                {
                    index++;
                }

                if ((index < typeName.Length) && (typeName[index] == ']'))
                {
                    if (typeName.Length == index + 1)
                    {
                        throw new InvalidOperationException();
                    }

                    if ((typeName[index + 1] == '[') && (typeName.Length > index + 2))
                    {
                        throw new NotSupportedException();
                    }
                }

                throw new InvalidOperationException();
            }

            int start = (typeName[0] == '[') ? 1 : 0;
            ArrayList genericArguments = new ArrayList();
            int separator = IndexOfCharOutsideBrackets(typeName, ',');
            // A separator at index 0 or 1 ends the loop, so the remaining text is read as the last
            // argument.
            while (separator > 1)
            {
                genericArguments.Add(ReadTypeFullyQualifiedName(typeName.Substring(start, separator - start)));
                typeName = typeName.Substring(separator + 1);
                start = (typeName[0] == '[') ? 1 : 0;
                separator = IndexOfCharOutsideBrackets(typeName, ',');
            }

            // Drops the closing ']', and for a bracketed argument also its own brackets.
            genericArguments.Add(ReadTypeFullyQualifiedName(typeName.Substring(start, typeName.Length - 1 - start * 2)));

            ITypeReference typeInstanceReference = new Reflector.CodeModel.Memory.TypeInstanceReference();
            typeInstanceReference.GenericType = (ITypeReference) rootType;
            typeInstanceReference.GenericArguments.AddRange(genericArguments);
            return typeInstanceReference;
        }

        /// <summary>
        /// Splits the string at commas into key and value parts. A part without a key is the name.
        /// Known keys set version, culture, public key token, public key and retargetable, compared
        /// in lower case. Any other key throws NotSupportedException.
        /// </summary>
        private IAssemblyReference ParseAssemblyReference(string value)
        {
            IAssemblyReference assemblyReference = new Reflector.CodeModel.Memory.AssemblyReference();
            assemblyReference.Context = this;

            string[] parts = value.Split(new char[] { ',' });
            for (int index = 0; index < parts.Length; index++)
            {
                string part = parts[index].Trim();
                string key = string.Empty;
                string itemValue = part;

                int separator = part.IndexOf(StringTable2.DecodeSpan1002x2());
                if (separator != -1)
                {
                    key = part.Substring(0, separator);
                    itemValue = part.Substring(separator + 1);
                }

                string lowerKey = key.ToLower(CultureInfo.InvariantCulture);
                if (lowerKey.Length == 0)
                {
                    assemblyReference.Name = itemValue;
                }
                else if (lowerKey == StringTable2.TextAt1706Len14())
                {
                    assemblyReference.Version = new Version(itemValue);
                }
                else if (lowerKey == StringTable2.ReadTextAt201592Len14())
                {
                    assemblyReference.Culture = (itemValue == StringTable2.ReadFragment23656Len14()) ? string.Empty : itemValue;
                }
                else if (lowerKey == StringTable2.DecodeSpan109042x28())
                {
                    if ((itemValue != null) && !itemValue.StartsWith(StringTable2.ReadTextAt25474Len8()))
                    {
                        assemblyReference.PublicKeyToken = ParseByteArray(itemValue);
                    }
                }
                else if (lowerKey == StringTable2.DecodeSpan52488x18())
                {
                    if ((itemValue != null) && (itemValue != StringTable2.ReadTextAt25474Len8()))
                    {
                        assemblyReference.PublicKey = ParseByteArray(itemValue);
                    }
                }
                else if (lowerKey == StringTable2.DecodeSpan52230x24())
                {
                    if (itemValue.ToLower(CultureInfo.InvariantCulture) == StringTable2.DecodeSpan51952x6())
                    {
                        assemblyReference.Retargetable = true;
                    }
                }
                else
                {
                    throw new NotSupportedException(string.Format(StringTable2.DecodeSpan51814x126(), key, name, value));
                }
            }

            return assemblyReference;
        }

        /// <summary>
        /// Reads pairs of hex digits. For example, "0a1f" gives {0x0A, 0x1F}. An odd trailing digit
        /// is ignored, and non-hex text throws FormatException from byte.Parse.
        /// </summary>
        private static byte[] ParseByteArray(string value)
        {
            int position = 0;
            byte[] bytes = new byte[value.Length / 2];
            for (int index = 0; index < bytes.Length; index++)
            {
                string hex = new string(new char[] { value[position++], value[position++] }, 0, 2);
                bytes[index] = byte.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }

        /// <summary>
        /// Returns the first position of the character outside square and angle brackets. For
        /// example, it finds the comma before the assembly name in "Dictionary`2[[K],[V]],Asm". It
        /// returns -1 when the string is null or has no such character.
        /// </summary>
        private int IndexOfCharOutsideBrackets(string fullyQualifiedName, char value)
        {
            int squareDepth = 0;
            int angleDepth = 0;
            int length = (fullyQualifiedName == null) ? 0 : fullyQualifiedName.Length;
            for (int index = 0; index < length; index++)
            {
                char character = fullyQualifiedName[index];
                if (character == '[')
                    squareDepth++;
                else if (character == ']')
                    squareDepth--;
                else if (character == '<')
                    angleDepth++;
                else if (character == '>')
                    angleDepth--;
                else if ((character == value) && (squareDepth <= 0) && (angleDepth <= 0))
                    return index;
            }
            return -1;
        }

        /// <summary>
        /// Reads an array shape: element type, rank, a list of sizes and a list of lower bounds. A
        /// missing lower bound is -1. The upper bound is lower plus size when a lower bound is
        /// given, otherwise the size, and one is subtracted in both cases. For example, lower 0 and
        /// size 10 give bounds 0 to 9.
        /// </summary>
        private IType ReadArrayType(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            IType elementType = ReadTypeSignature(reader, genericType, genericMethod);
            int rank = ReadSignatureCount(reader);

            int[] sizes = new int[ReadSignatureCount(reader)];
            for (int index = 0; index < sizes.Length; index++)
            {
                sizes[index] = reader.ReadCompressedInt32();
            }

            int lowerBoundCount = ReadSignatureCount(reader);
            int[] lowerBounds = new int[lowerBoundCount];
            for (int index = 0; index < lowerBoundCount; index++)
            {
                int lowerBound = reader.ReadCompressedInt32();
                // A lower bound is halved and negated when its low bit is set. For example, 5
                // becomes -2.
                lowerBounds[index] = lowerBound >> 1;
                if ((lowerBound & 1) != 0)
                {
                    lowerBounds[index] = -lowerBounds[index];
                }
            }

            IArrayDimension[] dimensions = new IArrayDimension[rank];
            for (int index = 0; index < rank; index++)
            {
                int lowerBound = (index < lowerBoundCount) ? lowerBounds[index] : -1;
                int upperBound = 0;
                if (index < sizes.Length)
                {
                    upperBound = (lowerBound != -1) ? (lowerBound + sizes[index]) : sizes[index];
                }

                IArrayDimension dimension = new Reflector.CodeModel.Memory.ArrayDimension();
                dimension.LowerBound = lowerBound;
                dimension.UpperBound = upperBound - 1;
                dimensions[index] = dimension;
            }

            return new ArrayType(elementType, dimensions);
        }

        /// <summary>
        /// Calling conventions above 5 in the low nibble throw. Bits 0x20 and 0x40 set HasThis and
        /// ExplicitThis. The return type and then each parameter type follow in order.
        /// </summary>
        private IType ReadFunctionPointer(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            IFunctionPointer functionPointer = new Reflector.CodeModel.Memory.FunctionPointer();

            int callingConvention = reader.ReadCompressedInt32();
            if ((callingConvention & 15) > 5)
            {
                throw new NotSupportedException(StringTable2.DecodeSpan217980x74());
            }

            functionPointer.HasThis = (callingConvention & 0x20) != 0;
            functionPointer.ExplicitThis = (callingConvention & 0x40) != 0;
            functionPointer.CallingConvention = (MethodCallingConvention) (callingConvention & 15);

            int parameterCount = ReadSignatureCount(reader);
            functionPointer.ReturnType = new MethodReturnType(ReadTypeSignature(reader, genericType, genericMethod));

            IParameterDeclaration[] parameters = new IParameterDeclaration[parameterCount];
            for (int index = 0; index < parameterCount; index++)
            {
                parameters[index] = new Reflector.CodeModel.Memory.ParameterDeclaration();
                parameters[index].ParameterType = ReadTypeSignature(reader, genericType, genericMethod);
            }

            functionPointer.Parameters.AddRange(parameters);
            return functionPointer;
        }

        /// <summary>
        /// Expands a compressed TypeDefOrRef token. The low two bits select the table placed in the
        /// high byte, and the rest is kept as the one-based row. For example, 0x09 gives tag 1 and
        /// row 2. Zero gives null.
        /// </summary>
        private ITypeReference DecodeTypeOrTypeReference(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int codedToken = reader.ReadCompressedInt32();
            if (codedToken != 0)
            {
                int[] codedTokenList = TableType.GetCodedTokenList(CodedTokenType.TypeDefOrRef);
                int tableType = codedTokenList[codedToken & 3] << 24;
                int rowIndex = codedToken >> 2;
                return (ITypeReference) ReadTypeOrTypeReference(tableType | rowIndex, genericType, genericMethod);
            }

            return null;
        }

        /// <summary>
        /// With debugTokenEncoding off, tokens pass through unchanged. With it on, Field,
        /// MethodDef, Param, Property and Event list tokens are replaced by the pointer table entry
        /// at their row when that table is non-empty. Token -1 or row 0 gives -1, and other tables
        /// throw.
        /// </summary>
        private int DecodeToken(int token)
        {
            if (!debugTokenEncoding)
            {
                return token;
            }

            int rowIndex = (token & 16777215) - 1;
            if ((token != -1) && (rowIndex != -1))
            {
                switch (token >> 24)
                {
                    case 0x17:      // Property
                        return (propertyPointer.Length != 0) ? propertyPointer[rowIndex] : token;

                    case 0x14:      // Event
                        return (eventPointer.Length != 0) ? eventPointer[rowIndex] : token;

                    case 0x04:      // Field
                        return (fieldPointer.Length != 0) ? fieldPointer[rowIndex] : token;

                    case 0x06:      // MethodDef
                        return (methodPointer.Length != 0) ? methodPointer[rowIndex] : token;

                    case 0x08:      // Param
                        return (parameterPointer.Length != 0) ? parameterPointer[rowIndex] : token;

                    default:
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan49144x54(), token.ToString(StringTable2.ReadSegment16448x4(), CultureInfo.InvariantCulture)));
                }
            }

            return -1;
        }

        /// <summary>
        /// True only when flags 0x1000 and 0x0800 are both set and the name equals the constant.
        /// DecodeMethodBodyTable skips such methods.
        /// </summary>
        private bool IsDeleted(int flags, int name)
        {
            if (((flags & 0x1000) != 0) && ((flags & 0x0800) != 0) && (GetString(name) == StringTable2.ReadTextAt48390Len16()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the PE headers from the start of the stream. Characteristic bit 0x2000 marks a
        /// library. Otherwise subsystem 3 means a console application. The 0x020B signature sets
        /// pe32Plus and machine 0x0200 sets itanium. It also keeps the section table and the CLI
        /// header and resource directory addresses.
        /// </summary>
        private void LoadPortableExecutableHeader(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            CoffHeader coffHeader = new CoffHeader(reader);

            FileAlignment = coffHeader.FileAlignment;

            if ((coffHeader.Characteristics & 0x2000) != 0)
            {
                type = AssemblyType.Library;
            }
            else
            {
                type = (coffHeader.SubSystem == 3) ? AssemblyType.Console : AssemblyType.Application;
            }

            sectionHeaderTable = new SectionHeaderTable(reader, (int) coffHeader.NumberOfSections);
            cliHeaderAddress = coffHeader.CliHeaderTable.Address;
            resourceTableAddress = coffHeader.ResourceTable.Address;
            pe32Plus = coffHeader.Signature == 0x020B;
            itanium = coffHeader.Machine == 0x0200;
        }

        /// <summary>
        /// Reads the CLI header, the strong-name signature, the entry point token, the metadata
        /// header, heaps and tables, and the location of the CLI resources. A metadata size of 0
        /// leaves tableReader null.
        /// </summary>
        private void LoadMetaData(Stream stream)
        {
            stream.Position = sectionHeaderTable.GetVirtualAddress(cliHeaderAddress);
            BinaryReader reader = new BinaryReader(stream);
            CliHeader cliHeader = new CliHeader(reader);

            if (cliHeader.StrongNameSignature.Size > 0)
            {
                stream.Position = sectionHeaderTable.GetVirtualAddress(cliHeader.StrongNameSignature.Address);
                // The signature is read only when it fits in the rest of the file, and it is kept
                // only when at least one byte is non-zero.
                if (cliHeader.StrongNameSignature.Size <= stream.Length - stream.Position)
                {
                    byte[] signature = new byte[cliHeader.StrongNameSignature.Size];
                    stream.Read(signature, 0, signature.Length);

                    hashValue = new byte[0];
                    for (int index = 0; index < signature.Length; index++)
                    {
                        if (signature[index] != 0)
                        {
                            hashValue = signature;
                            break;
                        }
                    }
                }
            }

            entryPoint = cliHeader.EntryPointToken;

            if (cliHeader.MetaData.Size > 0)
            {
                metaDataOffset = sectionHeaderTable.GetVirtualAddress(cliHeader.MetaData.Address);
                stream.Position = metaDataOffset;

                MetaDataHeader metaDataHeader = new MetaDataHeader(reader);
                targetRuntimeVersion = metaDataHeader.TargetRuntimeVersion;

                MetaDataReader metaDataReader = new MetaDataReader(reader, metaDataOffset);
                debugTokenEncoding = metaDataReader.DebugTokenEncoding;
                tableReader = metaDataReader.TableReader;
                stringHeap = metaDataReader.StringHeap;
                userStringHeap = metaDataReader.UserStringHeap;
                guidHeap = metaDataReader.GuidHeap;
                blobHeap = metaDataReader.BlobHeap;

                // Three readers over the blob heap fill the pool used by AllocateByteArrayReader.
                blobHeapReader1 = new ByteArrayReader(metaDataReader.BlobHeap);
                blobHeapReader2 = new ByteArrayReader(metaDataReader.BlobHeap);
                blobHeapReader3 = new ByteArrayReader(metaDataReader.BlobHeap);
            }

            if (cliHeader.Resources.Address > 0)
            {
                resourceOffset = sectionHeaderTable.GetVirtualAddress(cliHeader.Resources.Address);
                resourceSize = cliHeader.Resources.Size;
            }

            required32Bit = cliHeader.Required32Bit;
        }

        /// <summary>
        /// Resolves only MethodDef entry points (table 6), decoding metadata first. A zero token or
        /// a token from another table gives null.
        /// </summary>
        internal IMethodDeclaration EntryPoint
        {
            get
            {
                if (this.entryPoint != 0)
                {
                    int tableType = this.entryPoint >> 24;
                    int rowIndex = (this.entryPoint & 16777215) - 1;
                    if (tableType == 6)
                    {
                        this.DecodeMetaData();
                        return this.methodDeclarationTable[rowIndex];
                    }
                }
                return null;
            }
        }

        public bool Required32Bit
        {
            get { return required32Bit; }
            set { required32Bit = value; }
        }

        public bool Pe32Plus
        {
            get { return pe32Plus; }
            set { pe32Plus = value; }
        }

        public bool Itanium
        {
            get { return itanium; }
            set { itanium = value; }
        }

        /// <summary>
        /// Takes the first free pooled reader, positions it at the blob and sets Length from the
        /// blob's compressed length prefix. When all three are in use, a new reader over the heap
        /// at that offset is returned instead. Callers should pass the reader back to
        /// FreeByteArrayReader.
        /// </summary>
        internal ByteArrayReader AllocateByteArrayReader(int offset)
        {
            lock (m_Lock)
            {
                ByteArrayReader reader = null;
                if (blobHeapReader1 != null)
                {
                    reader = blobHeapReader1;
                    blobHeapReader1 = null;
                }
                else if (blobHeapReader2 != null)
                {
                    reader = blobHeapReader2;
                    blobHeapReader2 = null;
                }
                else if (blobHeapReader3 != null)
                {
                    reader = blobHeapReader3;
                    blobHeapReader3 = null;
                }

                if (reader != null)
                {
                    reader.Position = offset;
                    reader.Length = reader.ReadCompressedInt32();
                    return reader;
                }
                else
                {
                    return new ByteArrayReader(blobHeap, offset);
                }
            }
        }

        /// <summary>
        /// Puts the reader into the first empty slot. When all three slots are full, the reader is
        /// simply not kept.
        /// </summary>
        internal void FreeByteArrayReader(ByteArrayReader reader)
        {
            if (blobHeapReader1 == null)
            {
                blobHeapReader1 = reader;
            }
            else if (blobHeapReader2 == null)
            {
                blobHeapReader2 = reader;
            }
            else if (blobHeapReader3 == null)
            {
                blobHeapReader3 = reader;
            }
        }

        /// <summary>
        /// GUID indexes are one-based over 16-byte entries, so index 2 reads bytes 16 to 31. Index
        /// 0 gives Guid.Empty.
        /// </summary>
        internal Guid GetGuid(int index)
        {
            if (index != 0)
            {
                index--;
                byte[] value = ByteBlockReader.ReadBytes(this.guidHeap, index << 4, 16);
                return new Guid(value);
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Offset 0 gives an empty array rather than reading the heap.
        /// </summary>
        internal byte[] GetByteArray(int offset)
        {
            if (offset != 0)
            {
                return ByteBlockReader.ReadBytes(this.blobHeap, offset);
            }
            return new byte[0];
        }

        /// <summary>
        /// An offset past the heap gives null. An empty entry gives an empty string, and any other
        /// entry is decoded as UTF-16.
        /// </summary>
        internal string GetUserString(int offset)
        {
            if (offset >= this.userStringHeap.Length)
            {
                return null;
            }
            byte[] value = ByteBlockReader.ReadBytes(this.userStringHeap, offset);
            if ((value != null) && (value.Length != 0))
            {
                return DecodeStringUtf16(value);
            }
            return String.Empty;
        }

        /// <summary>
        /// Offsets past the heap give an empty string instead of failing.
        /// </summary>
        internal string GetString(int offset)
        {
            return (offset < this.stringHeap.Length) ? ByteBlockReader.ReadString(this.stringHeap, offset) : String.Empty;
        }

        /// <summary>
        /// Created on first use and then shared by every caller.
        /// </summary>
        internal IMethodReturnType ReadVoidMethodReturnType()
        {
            if (this.voidMethodReturnType == null)
                this.voidMethodReturnType = new MethodReturnType(this.ReadElementTypeReference(ElementType.Void));
            return this.voidMethodReturnType;
        }

        /// <summary>
        /// Returns the attributes collected from the CustomAttribute and FieldMarshal tables, or
        /// null when the parameter has none.
        /// </summary>
        internal ICustomAttribute[] ReadParameterCustomAttributeList(IParameterDeclaration value)
        {
            if (customAttributeTable.Contains(value))
                return (ICustomAttribute[]) customAttributeTable[value];
            return null;
        }

        /// <summary>
        /// Synthesizes In, Out and Optional attributes for flag bits 1, 2 and 4, in that order, and
        /// adds a default-value attribute last when a constant was recorded. For example, flags
        /// 0x13 keep bits 3, giving In and Out, plus a default when one exists. It returns null
        /// when there is nothing to add.
        /// </summary>
        internal ICustomAttribute[] ReadParameterCustomAttributeList(IParameterDeclaration value, int flags)
        {
            int count = 0;

            IExpression expression = null;
            if (value != null)
            {
                if (parameterDefaultValueTable.Contains(value))
                {
                    expression = (IExpression) parameterDefaultValueTable[value];
                    count++;
                }
            }

            flags = flags & 7;
            if (flags != 0)
            {
                switch (flags)
                {
                    case 1:
                    case 2:
                    case 4:
                        {
                            count++;
                            break;
                        }

                    case 3:
                    case 5:
                    case 6:
                        {
                            count += 2;
                            break;
                        }

                    case 7:
                        {
                            count += 3;
                            break;
                        }
                }
            }

            if (count > 0)
            {
                ICustomAttribute[] customAttributes = new ICustomAttribute[count];
                int index = 0;
                if ((flags & 1) != 0)
                    customAttributes[index++] = new CustomAttribute(this.inConstructor, null);
                if ((flags & 2) != 0)
                    customAttributes[index++] = new CustomAttribute(this.outConstructor, null);
                if ((flags & 4) != 0)
                    customAttributes[index++] = new CustomAttribute(this.optionalConstructor, null);

                if (expression != null)
                    customAttributes[index++] = new CustomAttribute(this.defaultParameterValueConstructor, new IExpression[] { expression });

                return customAttributes;
            }
            return null;
        }

        /// <summary>
        /// Appends by copying into an array one longer, so the order of discovery is kept.
        /// </summary>
        private void AddCustomAttribute(IParameterDeclaration parameterDeclaration, ICustomAttribute customAttribute)
        {
            if (customAttributeTable.Contains(parameterDeclaration))
            {
                ICustomAttribute[] customAttributes = (ICustomAttribute[]) customAttributeTable[parameterDeclaration];
                ICustomAttribute[] newCustomAttributes = new ICustomAttribute[customAttributes.Length + 1];
                customAttributes.CopyTo(newCustomAttributes, 0);
                newCustomAttributes[customAttributes.Length] = customAttribute;
                customAttributeTable[parameterDeclaration] = newCustomAttributes;
            }
            else
            {
                customAttributeTable.Add(parameterDeclaration, new ICustomAttribute[] { customAttribute });
            }
        }

        /// <summary>
        /// Decodes little-endian UTF-16 pairs. An odd trailing byte is ignored, so {0x41, 0x00,
        /// 0x42, 0x00} gives "AB".
        /// </summary>
        private static string DecodeStringUtf16(byte[] value)
        {
            int length = value.Length / 2;
            if (length != 0)
            {
                char[] chars = new char[length];

                int index2 = 0;
                for (int index = 0; index < length; ++index)
                {
                    chars[index] = (char) (value[index2++] | (value[index2++] << 8));
                }

                return new string(chars, 0, length);
            }
            return String.Empty;
        }

        /// <summary>
        /// Every synthesized literal gets IlOffset -2.
        /// </summary>
        private static ILiteralExpression ReadLiteralExpression(object value)
        {
            ILiteralExpression literalExpression = new Reflector.CodeModel.Memory.LiteralExpression();
            literalExpression.Value = value;
            literalExpression.IlOffset = -2;
            return literalExpression;
        }

        private static IMemberInitializerExpression ReadMemberInitializerExpression(IMemberReference member, IExpression value)
        {
            IMemberInitializerExpression memberInitializerExpression = new Reflector.CodeModel.Memory.MemberInitializerExpression();
            memberInitializerExpression.Member = member;
            memberInitializerExpression.Value = value;
            return memberInitializerExpression;
        }

        /// <summary>
        /// Built once from Types under the process-wide StaticLock, which can trigger full metadata
        /// decoding on first access.
        /// </summary>
        public INamespaceCollection Namespaces
        {
            get
            {
                lock (StaticLock)
                {
                    if (this.m_Namespaces == null)
                        this.m_Namespaces = NamespaceCollectionFactory.CreateNamespaceCollection(this.Types);

                    return this.m_Namespaces;
                }
            }
        }

        /// <summary>
        /// A TypeRef row whose scope is a later TypeRef row. It holds everything needed to
        /// initialize the row once the row named by dependsOn is no longer pending.
        /// </summary>
        private class DelayedInitializer
        {
            public int index;
            public TypeReference typeReference;
            public object scopeItem;
            public string nameSpace;
            public string name;
            public int dependsOn;
            public int token;

            public DelayedInitializer(int index, int dependsOn, TypeReference typeReference, object scopeItem, string nameSpace, string name, int token)
            {
                this.index = index;
                this.typeReference = typeReference;
                this.scopeItem = scopeItem;
                this.nameSpace = nameSpace;
                this.name = name;
                this.token = token;
                this.dependsOn = dependsOn;
            }
        }

        /// <summary>
        /// One File table row: its name, whether it carries metadata, and its hash blob.
        /// </summary>
        private class ManifestFile
        {
            private string name;
            private bool hasMetaData;
            private byte[] hashValue;

            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            public bool HasMetaData
            {
                get { return hasMetaData; }
                set { hasMetaData = value; }
            }

            public byte[] HashValue
            {
                get { return hashValue; }
                set { hashValue = value; }
            }
        }

        /// <summary>
        /// Values index knownAssemblyReferenceTable, which has exactly two slots.
        /// </summary>
        private enum KnownAssemblyReference
        {
            Mscorlib = 0,
            System = 1,
        }

        /// <summary>
        /// Values index knownTypeReferenceTable, which has exactly ten slots.
        /// </summary>
        private enum KnownTypeReference
        {
            UnmanagedType = 0,
            LayoutKind = 1,
            MethodImplOptions = 2,
            MethodCodeType = 3,
            SecurityAction = 4,
            AssemblyHashAlgorigthm = 5,
            AssemblyReferenceFlags = 6,
            CallingConvention = 7,
            CharSet = 8,
            VarEnum = 9,
        }
    }
}
