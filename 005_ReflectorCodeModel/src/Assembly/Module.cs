/*
 * Reads a managed executable or library from disk and turns its PE headers and CLI metadata tables
 * into an in-memory code model of types, members, references, resources and custom attributes. The
 * constructor does all work that needs the raw file: PE and CLI headers, the Assembly and Module
 * rows and, when an owning assembly is given, the manifest tables, method bodies and field initial
 * data. Declarations are decoded later by DecodeMetaData, the first time Types, EntryPoint or an
 * attribute read asks for them. Custom attributes are decoded in three stages (assembly, type,
 * member), and each stage first runs the stage before it. Every decoder removes its table from
 * tableReader when done, so the order of calls matters and each table is read once. Blob
 * signatures are parsed through a small pool of readers handed out by AllocateByteArrayReader and
 * returned by FreeByteArrayReader.
 */
using Reflector.CodeModel.Memory;
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Assembly
{
	/// <summary>
	/// Module definition backed by one file; it also serves as its own module reference and as the
	/// owner of module-level custom attributes.
	/// </summary>
	internal class Module : IModule, IModuleReference, IComparable, ICustomAttributeProvider
    {
        /// <summary>
        /// Path as given by the caller, possibly containing environment variables; it is expanded
        /// only when the file is opened, and Name falls back to it when the Module row gave no
        /// name.
        /// </summary>
        private string location;
        private Assembly assembly;
        private IAssemblyManager assemblyManager;
        private IAssemblyReference assemblyReference;
        /// <summary>
        /// Top-level type declarations, built once by the Types getter from typeDeclarationTable;
        /// stays null until then, or for good when the file has no metadata.
        /// </summary>
        private ITypeDeclaration[] types;
        /// <summary>
        /// Module-level custom attributes, filled during the assembly attribute stage and grown one
        /// element at a time by AddCustomAttribute.
        /// </summary>
        private ICustomAttribute[] customAttributes;
        /// <summary>
        /// One entry per Method row, holding either a byte array (empty for absent or unsupported
        /// bodies, raw bytes for tiny bodies) or a MethodBodyReader. Filled by
        /// DecodeMethodBodyTable while the file is open, handed to MethodDeclaration objects in
        /// DecodeTypeDeclarationTable, then set to null.
        /// </summary>
        private object[] methodBodyTable;
        /// <summary>
        /// Initial bytes for fields that have an RVA row, indexed by Field row; entries stay null
        /// where no bytes could be read. Released after DecodeTypeDeclarationTable has copied them
        /// into field initializers.
        /// </summary>
        private byte[][] fieldInitialDataTable;

        /// <summary>
        /// Library, console or application, chosen from the PE header characteristics and subsystem
        /// in LoadPortableExecutableHeader.
        /// </summary>
        private AssemblyType type;
        private string name;
        /// <summary>
        /// Values of the single Module row, read in the constructor: generation number and three
        /// GUID heap entries.
        /// </summary>
        private ushort generation;
        private Guid version;
        private Guid encoding;
        private Guid encodingBase;
        private string targetRuntimeVersion;
        private int fileAlignment;
        /// <summary>
        /// Lazily created by the AssemblyReferences getter; DecodeAssemblyReferenceTable clears and
        /// refills it, and resource and exported-type decoding index into it by AssemblyRef row.
        /// </summary>
        private IAssemblyReferenceCollection assemblyReferenceTable;
        /// <summary>
        /// Lazily created by ModuleReferences; ReadDllImportAttribute indexes this field directly,
        /// so it must already hold the ModuleRef rows by then.
        /// </summary>
        private IModuleReferenceCollection moduleReferenceTable;
        /// <summary>
        /// Native resources read from the PE resource directory in the constructor; created on
        /// first access to UnmanagedResources.
        /// </summary>
        private IUnmanagedResourceCollection unmanagedResources;
        
        /// <summary>
        /// One decoded row of the manifest File table: the file name, whether the file carries
        /// metadata (its flags word is zero), and its hash blob.
        /// </summary>
        private class ManifestFile
        {
            private string name;
            private bool hasMetaData;
            private byte[] hashValue;

            public string Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            public bool HasMetaData
            {
                get { return this.hasMetaData; }
                set { this.hasMetaData = value; }
            }

            public byte[] HashValue
            {
                get { return this.hashValue; }
                set { this.hashValue = value; }
            }
        }
        /// <summary>
        /// Decoded File rows in table order; a File implementation token in a resource row indexes
        /// it, and GetModules reads it.
        /// </summary>
        private ManifestFile[] fileTable;
        /// <summary>
        /// One resource per ManifestResource row, built by DecodeResourceTable; GetResources hands
        /// out this array itself.
        /// </summary>
        private IResource[] resourceTable;

        /// <summary>
        /// Pointer-table indirections read by DecodeToken when debugTokenEncoding is on. Each holds
        /// one token per row and is an empty array when its table has no rows, which DecodeToken
        /// treats as "no indirection".
        /// </summary>
        private int[] fieldPointer;
        private int[] methodPointer;
        private int[] propertyPointer;
        private int[] eventPointer;
        private int[] parameterPointer;
        /// <summary>
        /// Declaration tables indexed by metadata row minus one, created by
        /// DecodeTypeDeclarationTable; token lookups such as ReadTypeOrTypeReference and the
        /// attribute stages read them by that index.
        /// </summary>
        private TypeDeclaration[] typeDeclarationTable;
        private MethodDeclaration[] methodDeclarationTable;
        private FieldDeclaration[] fieldDeclarationTable;
        private PropertyDeclaration[] propertyDeclarationTable;
        private EventDeclaration[] eventDeclarationTable;
        private TypeReference[] typeReferenceTable;
        /// <summary>
        /// Cache of resolved MemberRef rows, filled by ReadMemberReference for lookups made without
        /// a generic context.
        /// </summary>
        private IMemberReference[] memberReferenceTable;
        /// <summary>
        /// One slot per Param row holding either a parameter declaration or the method's return
        /// type (sequence 0); read by the literal and member attribute stages, then set to null at
        /// the end of DecodeMemberCustomAttributes.
        /// </summary>
        private object[] parameterDeclarationTable;
        /// <summary>
        /// GenericParam rows by index; constraints and type-stage attributes attach to these, and
        /// the field is set to null once type attributes are decoded.
        /// </summary>
        private GenericParameter[] genericParameterTable;
        /// <summary>
        /// Shared void return type created once by ReadVoidMethodReturnType.
        /// </summary>
        private IMethodReturnType voidMethodReturnType;

        /// <summary>
        /// Each value is used as an index into knownAssemblyReferenceTable, which has two slots, so
        /// the values must stay 0 and 1.
        /// </summary>
        private enum KnownAssemblyReference
        {
            Mscorlib,
            System
        }

        /// <summary>
        /// The ordinal of each value is the slot GetKnownTypeReference fills for it, so the order
        /// here must match the ten assignments there.
        /// </summary>
        private enum KnownTypeReference
        {
            UnmanagedType,
            LayoutKind,
            MethodImplOptions,
            MethodCodeType,
            SecurityAction,
            AssemblyHashAlgorigthm,
            AssemblyReferenceFlags,
            CallingConvention,
            CharSet,
            VarEnum
        }

        /// <summary>
        /// Element-type references indexed by the numeric ElementType value; built on first use by
        /// ReadElementTypeReference, with unset slots left null.
        /// </summary>
        private ITypeReference[] elementTypeReferenceTable;
        private ITypeReference[] knownTypeReferenceTable;
        
        /// <summary>
        /// Blob heap offset of each TypeSpec row; the signature is parsed on demand by
        /// ReadTypeSpecification.
        /// </summary>
        private int[] typeSpecificationTable;
        /// <summary>
        /// MethodSpec rows split into two parallel arrays: the generic method token and the blob
        /// offset of its instantiation.
        /// </summary>
        private int[] methodSpecificationMethodTable;
        private int[] methodSpecificationInstantiationTable;
        /// <summary>
        /// Blob offset of each StandAloneSig row, used for local variable signatures and by
        /// ReadToken for standalone signatures.
        /// </summary>
        private int[] localVariableSignatureTable;
        /// <summary>
        /// Starts as SHA1 and is overwritten by the first column of the Assembly row, when there is
        /// one.
        /// </summary>
        private HashAlgorithm hashAlgorithm = HashAlgorithm.SHA1;
        /// <summary>
        /// Cache for GetKnownAssemblyReference, one slot per KnownAssemblyReference value.
        /// </summary>
        private IAssemblyReference[] knownAssemblyReferenceTable = new IAssemblyReference[2];
        /// <summary>
        /// Maps a parameter declaration to the literal default from the Constant table; read when
        /// building that parameter's pseudo-attributes in ReadParameterCustomAttributeList.
        /// </summary>
        private IDictionary parameterDefaultValueTable = new Hashtable();
        /// <summary>
        /// Maps a parameter declaration to the custom attributes decoded for it in the member
        /// attribute stage, as an array that grows by copying.
        /// </summary>
        private IDictionary customAttributeTable = new Hashtable();
        /// <summary>
        /// Constructor references for synthesized attributes; all of them are assigned only in
        /// DecodeManifest, which the constructor runs only when an owning assembly was given.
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
        /// Offsets start at -1 to mean "not present"; LoadMetaData sets them from the CLI header.
        /// </summary>
        private int metaDataOffset = -1;
        private int resourceOffset = -1;
        private int entryPoint = -1;
        /// <summary>
        /// Strong-name signature bytes; stays empty unless LoadMetaData finds a signature with at
        /// least one nonzero byte.
        /// </summary>
        private byte[] hashValue = new byte[0];

        /// <summary>
        /// Set at the start of each attribute stage so that each stage runs at most once, even when
        /// a later stage calls an earlier one again.
        /// </summary>
        private bool assemblyCustomAttributes;
        private bool typeCustomAttributes;
        private bool memberCustomAttributes;

        /// <summary>
        /// Maps RVAs to file offsets; every seek into the file goes through it.
        /// </summary>
        private SectionHeaderTable sectionHeaderTable;
        /// <summary>
        /// RVA of the CLI header; zero means the file has no managed metadata, which is what
        /// HasMetaData tests.
        /// </summary>
        private uint cliHeaderAddress;
        private uint resourceTableAddress;
        /// <summary>
        /// Size of the managed resource area from the CLI header; zero makes DecodeResourceTable
        /// bound embedded resources by the file length instead.
        /// </summary>
        private int resourceSize;

        private byte[] stringHeap;
        private byte[] userStringHeap;
        private byte[] guidHeap;
        private byte[] blobHeap;
        /// <summary>
        /// Three readers over the blob heap, handed out and taken back by AllocateByteArrayReader
        /// and FreeByteArrayReader; a null field means that reader is lent out.
        /// </summary>
        private ByteArrayReader blobHeapReader1;
        private ByteArrayReader blobHeapReader2;
        private ByteArrayReader blobHeapReader3;
        private TableReader tableReader;
        /// <summary>
        /// Taken from the metadata reader; when set, DecodeToken routes Field, Method, Property,
        /// Event and Param tokens through the pointer tables.
        /// </summary>
        private bool debugTokenEncoding;
        /// <summary>
        /// Guards the reader pool in AllocateByteArrayReader.
        /// </summary>
        private object m_Lock = new object();
        private bool pe32Plus;
        private bool itanium;
        private bool required32Bit;


        /// <summary>
        /// Opens the file and reads everything that needs its raw bytes: PE headers, metadata heaps
        /// and tables, the Assembly and Module rows and, with an owning assembly, the manifest,
        /// resources, method bodies and field data.
        /// </summary>
        public Module(IAssemblyManager assemblyManager, Assembly assembly, string location)
        {
            this.location = location;
            this.assembly = assembly;
            this.assemblyManager = assemblyManager;
            
            this.assemblyReference = null;
            this.types = null;
            this.customAttributes = null;

            // The stream is disposed when this block ends, so every decoder that reads raw file
            // bytes rather than metadata tables has to run inside it.
            using (FileStream stream = new FileStream(EnvironmentVariable.ExpandEnvironmentVariables(location), FileMode.Open, FileAccess.Read))
            {
                // Must run first: it sets cliHeaderAddress, which HasMetaData tests, and builds
                // the section table that all later seeks use.
                this.LoadPortableExecutableHeader(stream);

                if (this.HasMetaData)
                {
                    stream.Position = 0;
                    this.LoadMetaData(stream);

                    Table assemblyTable = this.tableReader[TableType.Assembly];
                    Table assemblyProcessorTable = this.tableReader[TableType.AssemblyProcessor];
                    Table assemblyOSTable = this.tableReader[TableType.AssemblyOS];

                    // More than one AssemblyProcessor or AssemblyOS row is rejected with the same
                    // message as a duplicate assembly definition.
                    if (assemblyProcessorTable.Count > 1 || assemblyOSTable.Count > 1)
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Module '{0}' contains multiple assembly definitions.", location));

                    if (assemblyTable.Count > 0)
                    {
                        // The reads follow the Assembly row column order, because each Read call
                        // consumes the next column: hash algorithm, four version parts, flags
                        // (skipped), public key, name, culture.
                        this.hashAlgorithm = (HashAlgorithm)assemblyTable.ReadUInt32();

                        IAssemblyReference reference = new Reflector.CodeModel.Memory.AssemblyReference();
                        reference.Context = this;
                        reference.Version = new Version(assemblyTable.ReadUInt16(), assemblyTable.ReadUInt16(), assemblyTable.ReadUInt16(), assemblyTable.ReadUInt16());
                        assemblyTable.ReadUInt32();
                        reference.PublicKey = this.GetByteArray(assemblyTable.ReadByteArray());
                        reference.Name = this.GetString(assemblyTable.ReadString());
                        reference.Culture = this.GetString(assemblyTable.ReadString());
                        // The hash value comes from the strong-name signature read by
                        // LoadMetaData, not from the table row.
                        reference.HashValue = this.hashValue;
                        this.assemblyReference = reference;
                    }

                    Table moduleTable = this.tableReader[TableType.Module];

                    // Exactly one Module row is required; zero or several rows throw.
                    if (moduleTable.Count == 1)
                    {
                        this.generation = moduleTable.ReadUInt16();
                        this.name = this.GetString(moduleTable.ReadString());
                        this.version = this.GetGuid(moduleTable.ReadGuid());
                        this.encoding = this.GetGuid(moduleTable.ReadGuid());
                        this.encodingBase = this.GetGuid(moduleTable.ReadGuid());
                        // The Module row is fully read here, so its table is dropped at once.
                        this.tableReader.Remove(TableType.Module);
                    }
                    else
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Module '{0}' contains zero or multiple module definitions.", location));
                    }

                    // Manifest decoding needs the owning assembly because it adds synthesized
                    // attributes to it; a module built without one keeps only the Assembly and
                    // Module data read above.
                    if (this.Assembly != null)
                    {
                        stream.Position = 0;
                        ByteArrayReader reader = new ByteArrayReader(stream);
                        this.DecodeManifest(reader);

                        // The PE resource directory RVA is converted to a file offset; a directory
                        // that maps past the end of the file is skipped and leaves the collection
                        // empty.
                        if (this.resourceTableAddress > 0)
                        {
                            this.UnmanagedResources.Clear();
                            int address = sectionHeaderTable.GetVirtualAddress(this.resourceTableAddress);
                            if (address < reader.Length)
                            {
                                reader.Position = address;
                                UnmanagedResourceTable unmanagedResourceTable = new UnmanagedResourceTable(reader, sectionHeaderTable);
                                this.UnmanagedResources.AddRange(unmanagedResourceTable.UnmanagedResources);
                            }
                        }
                    }

                    // These tables are never decoded, so they are removed right away.
                    this.tableReader.Remove(TableType.AssemblyProcessor);
                    this.tableReader.Remove(TableType.AssemblyOS);
                    this.tableReader.Remove(TableType.AssemblyRefProcessor);
                    this.tableReader.Remove(TableType.AssemblyRefOS);
                }
            }
        }

        /// <summary>
        /// Two modules are equal when their names are equal, whatever their location; GetHashCode
        /// hashes the same Name, so the two stay consistent.
        /// </summary>
        public override bool Equals(object value)
        {
            IModuleReference moduleReference = value as IModuleReference;
            return moduleReference != null && this.Name.Equals(moduleReference.Name);
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Orders by Name with ordinal-insensitive string comparison rules of string.CompareTo;
        /// anything that is not a module reference, null included, throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            IModuleReference moduleReference = obj as IModuleReference;

            if (moduleReference != null)
                return this.Name.CompareTo(moduleReference.Name);

            throw new ArgumentException("Argument must be module name", "obj");
        }

        public override string ToString()
        {
            return this.Name;
        }

        internal HashAlgorithm HashAlgorithm
        {
            get { return this.hashAlgorithm; }
        }

        internal IAssemblyReference AssemblyReference
        {
            get { return this.assemblyReference; }
        }

        /// <summary>
        /// True when the PE header names a CLI header at a nonzero RVA.
        /// </summary>
        internal bool HasMetaData
        {
            get { return this.cliHeaderAddress != 0; }
        }

        internal string GetDocumentation(object value)
        {
            return this.assembly.GetDocumentation(value);
        }

        /// <summary>
        /// The low 24 bits of a StandAloneSig token are a 1-based row, so token 0x11000003 reads
        /// slot 2. The table is filled by DecodeMetaData, which has to have run first.
        /// </summary>
        internal int GetLocalVariableSignatureOffset(int token)
        {
            int index = (token & 0xFFFFFF) - 1;
            return this.localVariableSignatureTable[index];
        }

        /// <summary>
        /// Reading this runs the assembly attribute stage, which is also where module-level
        /// attributes are collected into customAttributes; each call wraps the current array in a
        /// new collection.
        /// </summary>
        public ICustomAttributeCollection Attributes
        {
            get
            {
                if (HasMetaData)
                {
                    this.DecodeAssemblyCustomAttributes();
                }

                if (customAttributes == null)
                    return CustomAttributeCollection.Empty;

                return new CustomAttributeCollection(customAttributes);
            }
        }

        /// <summary>
        /// A module definition resolves to itself.
        /// </summary>
        public IModule Resolve()
        {
            return this;
        }
        
        public string Location
        {
            get { return this.location; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Returns the Module row name when one was read; otherwise the file name without
        /// extension, so a location ending in "\\lib\\Tools.dll" gives "Tools".
        /// </summary>
        public string Name
        {
            get
            {
                if (name != null)
                    return this.name;

                return System.IO.Path.GetFileNameWithoutExtension(this.location);
            }
            set
            {
                this.name = value;
            }
        }

        public IAssembly Assembly
        {
            get { return this.assembly; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// A module definition has no enclosing module context, so this is always null and cannot
        /// be set.
        /// </summary>
        public IModule Context
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public Guid Version
        {
            get { return this.version; }
            set { this.version = value; }
        }

        public string TargetRuntimeVersion
        {
            get { return this.targetRuntimeVersion; }
            set { this.targetRuntimeVersion = value; }
        }

        public int FileAlignment
        {
            get { return this.fileAlignment; }
            set { this.fileAlignment = value; }
        }

        public IUnmanagedResourceCollection UnmanagedResources
        {
            get
            {
                if (unmanagedResources == null)
                    unmanagedResources = new Reflector.CodeModel.Memory.UnmanagedResourceCollection();

                return unmanagedResources;
            }
        }

        public IAssemblyReferenceCollection AssemblyReferences
        {
            get
            {
                if (assemblyReferenceTable == null)
                    assemblyReferenceTable = new Reflector.CodeModel.Memory.AssemblyReferenceCollection();

                return this.assemblyReferenceTable;
            }
        }

        public IModuleReferenceCollection ModuleReferences
        {
            get
            {
                if (moduleReferenceTable == null)
                    moduleReferenceTable = new Reflector.CodeModel.Memory.ModuleReferenceCollection();
                    
                return this.moduleReferenceTable;
            }
        }

        /// <summary>
        /// The first call on a file with metadata decodes all declarations, then keeps only those
        /// whose Owner is a module, using a counting pass to size the array and a second pass to
        /// fill it. Each call returns a new collection, which is empty for a file without metadata.
        /// </summary>
        public ITypeDeclarationCollection Types
        {
            get
            {
                if (types == null && this.HasMetaData)
                {
                    this.DecodeMetaData();
                    
                    int count = 0;
                    
                    for (int index = 0; index < typeDeclarationTable.Length; index++)
                    {
                        if (this.typeDeclarationTable[index].Owner is IModule)
                            count++;
                    }

                    types = new ITypeDeclaration[count];

                    int lIndex = 0;
                    for (int index = 0; index < typeDeclarationTable.Length; index++)
                    {
                        if (this.typeDeclarationTable[index].Owner is IModule)
                            types[lIndex++] = typeDeclarationTable[index];
                    }
                }

                ITypeDeclarationCollection collection = new Reflector.CodeModel.Memory.TypeDeclarationCollection();
                
				if (types != null)
					collection.AddRange(types);

                return collection;
            }
        }

        /// <summary>
        /// Grows the array by one and copies the old items, so attributes keep the order in which
        /// they were decoded.
        /// </summary>
        private void AddCustomAttribute(ICustomAttribute customAttribute)
        {
            if (this.customAttributes == null)
            {
                this.customAttributes = new ICustomAttribute[1];
                this.customAttributes[0] = customAttribute;
            }
            else
            {
                ICustomAttribute[] temp = this.customAttributes;
                this.customAttributes = new ICustomAttribute[temp.Length + 1];
                temp.CopyTo(this.customAttributes, 0);
                this.customAttributes[temp.Length] = customAttribute;
            }
        }

        internal AssemblyType Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Returns, in table order, the names of File rows marked as containing metadata; counts
        /// first, then fills. Without a decoded manifest the result is an empty array.
        /// </summary>
        internal string[] GetModules()
        {
            if (this.fileTable != null)
            {
                int count = 0;

                for (int index = 0; index < this.fileTable.Length; index++)
                {
                    if (this.fileTable[index].HasMetaData)
                        count++;
                }

                string[] values = new string[count];
                int lIndex = 0;

                for (int index = 0; index < this.fileTable.Length; index++)
                {
                    if (this.fileTable[index].HasMetaData)
                        values[lIndex++] = this.fileTable[index].Name;
                }

                return values;
            }

            return new string[0];
        }

        /// <summary>
        /// Null when the manifest was not decoded.
        /// </summary>
        internal IResource[] GetResources()
        {
            return this.resourceTable;
        }


        /// <summary>
        /// The order matters. AssemblyRef and File rows must be decoded before resources, which
        /// index them. AssemblyRef must also come before any call to GetKnownAssemblyReference,
        /// which searches those references. Method bodies and field data need the raw file reader,
        /// which exists only during construction. The last part builds the constructor references
        /// that later stages use to synthesize pseudo-attributes.
        /// </summary>
        private void DecodeManifest(ByteArrayReader reader)
        {
            this.DecodeAssemblyReferenceTable();
            this.DecodeModuleReferenceTable();
            this.DecodeFileTable();
            this.DecodeResourceTable(reader);
            this.DecodeAssemblyTable();
            this.DecodeMethodBodyTable(reader);
            this.DecodeFieldInitialDataTable(reader);
            
            IAssemblyReference mscorlibReference = this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);

            // Each constructor is a method reference named ".ctor" on a type in the core library,
            // with a void return, the listed parameter types and token -1; DllImport takes the
            // library name as a string.
            this.dllImportConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "DllImportAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.ReadElementTypeReference(ElementType.String)});
            this.fieldOffsetConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "FieldOffsetAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.ReadElementTypeReference(ElementType.Int32)});
            this.inConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "InAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[0]);
            this.outConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "OutAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[0]);
            this.optionalConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "OptionalAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[0]);
            this.comImportConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "ComImportAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[0]);
            this.preserveSigConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "PreserveSigAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[0]);
            this.serializableConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System", "SerializableAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[0]);
            this.nonSerializedConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System", "NonSerializedAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[0]);
            // MarshalAs, StructLayout, MethodImpl and PermissionSet take a single enum argument,
            // whose type comes from the known-type table.
            this.marshalAsConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "MarshalAsAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.UnmanagedType)});
            this.structLayoutConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.InteropServices", "StructLayoutAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.LayoutKind)});
            this.methodImplConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.CompilerServices", "MethodImplAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.MethodImplOptions)});
            this.permissionSetConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Security.Permissions", "PermissionSetAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.SecurityAction)});
            this.typeForwardedToConstructor = Module.CreateConstructorReference(new TypeReference(mscorlibReference, "System.Runtime.CompilerServices", "TypeForwardedToAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.ReadElementTypeReference(ElementType.Type)});

            IAssemblyReference systemReference = this.GetKnownAssemblyReference(KnownAssemblyReference.System);
            // This constructor is resolved against the System assembly rather than the core
            // library, unlike all the others.
            this.defaultParameterValueConstructor = Module.CreateConstructorReference(new TypeReference(systemReference, "System.Runtime.InteropServices", "DefaultParameterValueAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.ReadElementTypeReference(ElementType.Object)});
		}

        /// <summary>
        /// Rebuilds AssemblyReferences from the AssemblyRef table. Flag bit 0x1 means the blob
        /// holds a full public key, otherwise a token; bit 0x100 marks the reference retargetable.
        /// Reads follow the column order.
        /// </summary>
        private void DecodeAssemblyReferenceTable()
        {
            this.AssemblyReferences.Clear();

            Table assemblyRefTable = this.tableReader[TableType.AssemblyRef];

            for (int count = assemblyRefTable.Count, i = 0; i < count; i++)
            {
                IAssemblyReference reference = new Reflector.CodeModel.Memory.AssemblyReference();
                reference.Context = this;
                reference.Version = new Version(assemblyRefTable.ReadUInt16(), assemblyRefTable.ReadUInt16(), assemblyRefTable.ReadUInt16(), assemblyRefTable.ReadUInt16());
                uint flags = assemblyRefTable.ReadUInt32();
                if ((flags & 1) != 0)
                    reference.PublicKey = this.GetByteArray(assemblyRefTable.ReadByteArray());
                else
                    reference.PublicKeyToken = this.GetByteArray(assemblyRefTable.ReadByteArray());
                 
                reference.Retargetable = (flags & 0x100) != 0x0;
                
                reference.Name = this.GetString(assemblyRefTable.ReadString());
                reference.Culture = this.GetString(assemblyRefTable.ReadString());
                reference.HashValue = this.GetByteArray(assemblyRefTable.ReadByteArray());
                this.AssemblyReferences.Add(reference);
            }

            this.tableReader.Remove(TableType.AssemblyRef);
        }

        /// <summary>
        /// Rebuilds ModuleReferences from ModuleRef rows, which hold only a name;
        /// ReadResolutionScope and ReadDllImportAttribute index them by row.
        /// </summary>
        private void DecodeModuleReferenceTable()
        {
            this.ModuleReferences.Clear();

            Table moduleRefTable = this.tableReader[TableType.ModuleRef];

            for (int count = moduleRefTable.Count, i = 0; i < count; i++)
            {
                Reflector.CodeModel.Memory.ModuleReference reference = new Reflector.CodeModel.Memory.ModuleReference();
                reference.Context = this;
                reference.Name = this.GetString(moduleRefTable.ReadString());
                this.ModuleReferences.Add(reference);
            }

            this.tableReader.Remove(TableType.ModuleRef);
        }

        /// <summary>
        /// Each File row has a flags word, name and hash; a flags value of zero is taken to mean
        /// the file contains metadata.
        /// </summary>
        private void DecodeFileTable()
        {
            Table fileTable = this.tableReader[TableType.File];
            this.fileTable = new ManifestFile[fileTable.Count];

            for (int index = 0; index < this.fileTable.Length; index++)
            {
                ManifestFile file = new ManifestFile();
                file.HasMetaData = (fileTable.ReadUInt32() == 0);
                file.Name = this.GetString(fileTable.ReadString());
                file.HashValue = this.GetByteArray(fileTable.ReadByteArray());
                this.fileTable[index] = file;
            }

            this.tableReader.Remove(TableType.File);
        }

        /// <summary>
        /// Builds one resource per ManifestResource row. An implementation token of 0 means the
        /// data is embedded in this file, a File token means it lives in another file, and an
        /// AssemblyRef token is not supported and throws. A row that resolves to nothing also
        /// throws, so a single unreadable row fails the whole manifest.
        /// </summary>
        private void DecodeResourceTable(ByteArrayReader reader)
        {
            Table manifestResourceTable = this.tableReader[TableType.ManifestResource];
            this.resourceTable = new IResource[manifestResourceTable.Count];
            for (int index = 0; index < this.resourceTable.Length; index++)
            {
                long offset = manifestResourceTable.ReadUInt32();
                uint flags = manifestResourceTable.ReadUInt32();
                string name = this.GetString(manifestResourceTable.ReadString());
                int implementationToken = manifestResourceTable.ReadCodedToken(80); // Implementation
                this.resourceTable[index] = null;

                // ECMA 335 - Section II.22.24
                // ECMA 335 - Section II.23.1.9
                // Implementation == Null
                if (implementationToken == 0)
                {
                    IEmbeddedResource resource = new Reflector.CodeModel.Memory.EmbeddedResource();
                    resource.Module = this;
                    resource.Name = name;
                    // The low three flag bits equal to 1 mean public; any other value is treated
                    // as private.
                    resource.Visibility = ((flags & 0x7) == 0x1) ? ResourceVisibility.Public : ResourceVisibility.Private;
                    resource.Value = null;

                    // Embedded data sits at resourceOffset plus the row offset and starts with a
                    // 4-byte length. Example: offset 0x10 and length 200 in a 512-byte resource
                    // area gives 16 + 200 = 216 ≤ 512, so 200 bytes are read. When a check fails,
                    // Value stays null but the resource is still recorded.
                    if (resourceOffset != -1 && offset < reader.Length)
                    {
                        reader.Position = resourceOffset + (int)offset;
                        long size = reader.ReadUInt32();
                        if (size < int.MaxValue)
                        {
                            if (resourceSize != 0)
                            {
                                if ((offset + size) <= resourceSize)
                                    resource.Value = reader.ReadBytes((int)size);
                            }
                            else if (reader.Position + size < reader.Length)
                            {
                                resource.Value = reader.ReadBytes((int)size);
                            }
                        }
                    }

                    this.resourceTable[index] = resource;
                }

                // Implementation == File
                else if ((implementationToken >> 24) == TableType.File)
                {
                    // The low 24 bits of the File token are a 1-based row into fileTable.
                    int fileIndex = (implementationToken & 0xFFFFFF) - 1;
                    Reflector.CodeModel.Memory.FileResource resource = new Reflector.CodeModel.Memory.FileResource();
                    resource.Module = this;
                    resource.Name = name;
                    resource.Visibility = ((flags & 0x7) == 0x1) ? ResourceVisibility.Public : ResourceVisibility.Private;
                    resource.Offset = (int)offset;
                    resource.Location = this.fileTable[fileIndex].Name;
                    resource.HashValue = this.fileTable[fileIndex].HashValue;
                    this.resourceTable[index] = resource;
                }

                // Implementation == AssemblyRef
                else if ((implementationToken >> 24) == TableType.AssemblyRef)
                {
                    int assemblyRefIndex = (implementationToken & 0xFFFFFF) - 1;
                    IAssemblyReference reference = (IAssemblyReference)this.assemblyReferenceTable[assemblyRefIndex];
                    this.resourceTable[index] = null;
                    throw new NotSupportedException("Assembly reference resource.");
                }

                // Resource was not found!
                if (this.resourceTable[index] == null)
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unabled to read resource '{0}'.", name));
            }

            tableReader.Remove(TableType.ManifestResource);
        }

        private void DecodeAssemblyTable()
        {
            Table assemblyRefTable = this.tableReader[TableType.Assembly];
            if (assemblyRefTable.Count == 1)
            {
                uint hashAlgorithm = assemblyRefTable.ReadUInt32();
                Version version = new Version(assemblyRefTable.ReadUInt16(), assemblyRefTable.ReadUInt16(), assemblyRefTable.ReadUInt16(), assemblyRefTable.ReadUInt16());
                uint flags = assemblyRefTable.ReadUInt32();

                IMethodReference constructor = Module.CreateConstructorReference(new TypeReference(this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), "System.Reflection", "AssemblyVersionAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.ReadElementTypeReference(ElementType.String)});
                this.assembly.AddCustomAttribute(new CustomAttribute(constructor, new IExpression[]{this.ReadLiteralExpression(version.ToString())}));
				
                if (hashAlgorithm != 0x8004)
                {
                    IMethodReference constructor2 = Module.CreateConstructorReference(new TypeReference(this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), "System.Reflection", "AssemblyAlgorithmIdAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.AssemblyHashAlgorigthm)});
                    this.assembly.AddCustomAttribute(new CustomAttribute(constructor2, new IExpression[]{this.ReadLiteralExpression((object)hashAlgorithm)}));
                }

                if ((flags & 0xFFFFFFFE) != 0)
                {
                    IMethodReference constructor3 = Module.CreateConstructorReference(new TypeReference(this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), "System.Reflection", "AssemblyFlagsAttribute"), this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.AssemblyReferenceFlags)});
                    this.assembly.AddCustomAttribute(new CustomAttribute(constructor3, new IExpression[]{this.ReadLiteralExpression((object)flags)}));
                }
            }

            this.tableReader.Remove(TableType.Assembly);
        }

        /// <summary>
        /// Reads the initial bytes of fields that have an RVA. Their byte sizes are worked out from
        /// ClassLayout class sizes and from each field signature, then each FieldRVA row's bytes
        /// are copied from the file. This runs during construction, while TypeDef, TypeRef and
        /// Field tables are all still present.
        /// </summary>
        private void DecodeFieldInitialDataTable(ByteArrayReader reader)
        {
            Table classLayoutTable = this.tableReader[TableType.ClassLayout];
            int classLayoutCount = classLayoutTable.Count;
            int[] classSizeTable = new int[this.tableReader[TableType.TypeDef].Count];
            // Class sizes are indexed by TypeDef row; rows whose parent token comes back as -1 are
            // skipped.
            for (int classLayoutIndex = 0; classLayoutIndex < classLayoutCount; classLayoutIndex++)
            {
                classLayoutTable.ReadUInt16();
                int classSize = (int)classLayoutTable.ReadUInt32();
                int parent = classLayoutTable.ReadToken(TableType.TypeDef);
                if (parent != -1)
                {
                    int index = (parent & 0xFFFFFF) - 1;
                    classSizeTable[index] = classSize;
                }
            }

            Table fieldTable = this.tableReader[TableType.Field];
            int fieldCount = fieldTable.Count;
            int[] declarationSizeTable = new int[fieldCount];
            for (int index = 0; index < fieldCount; index++)
            {
                // Rows are read by position, so the cursor is set to each row before its columns
                // are read.
                fieldTable.Position = index;
                ushort fieldFlags = fieldTable.ReadUInt16();
                fieldTable.ReadString();
                int signatureOffset = fieldTable.ReadByteArray();
                // Only fields with flag bit 0x100 get a size. The signature's first compressed
                // value must have low nibble 6, the same value ReadMemberReference treats as a
                // field signature.
                if ((fieldFlags & 0x100) != 0)
                {
                    ByteArrayReader fieldReader = this.AllocateByteArrayReader(signatureOffset);
                    if ((fieldReader.ReadCompressedInt32() & 0xf) == 0x6)
                        declarationSizeTable[index] = this.ReadElementTypeSize(fieldReader, classSizeTable);
                    this.FreeByteArrayReader(fieldReader);
                }
            }

            Table fieldRvaTable = this.tableReader[TableType.FieldRVA];
            int fieldRvaCount = fieldRvaTable.Count;
            uint[] rvaTable = new uint[fieldRvaCount];
            int[] tokenTable = new int[fieldRvaCount];
            this.fieldInitialDataTable = new byte[fieldCount][];

            // All FieldRVA rows are read first and then applied in a second pass, which moves the
            // file reader.
            for (int index = 0; index < fieldRvaCount; index++)
            {
                rvaTable[index] = fieldRvaTable.ReadUInt32();
                tokenTable[index] = fieldRvaTable.ReadToken(TableType.Field);
            }

            for (int index = 0; index < fieldRvaCount; index++)
            {
                uint rva = rvaTable[index];
                int fIndex = (tokenTable[index] & 0xFFFFFF) - 1;
                if (rva != 0)
                {
                    int fieldSize = declarationSizeTable[fIndex];
                    // The first and last byte must both lie in a section: for RVA 0x2050 and size
                    // 16 the code checks 0x2050 and 0x205F. A field of unknown size (0) gets no
                    // useful range, and null entries stay null.
                    if (sectionHeaderTable.IsVirtualAddress(rva) && sectionHeaderTable.IsVirtualAddress((uint)((long)rva + fieldSize - 1)))
                    {
                        reader.Position = sectionHeaderTable.GetVirtualAddress(rva);
                        this.fieldInitialDataTable[fIndex] = reader.ReadBytes(fieldSize);
                    }
                }
            }

            this.tableReader.Remove(TableType.FieldRVA);
        }

        /// <summary>
        /// Captures method bodies while the file is open. Rows with RVA 0 are skipped, as are rows
        /// whose impl flags have low bits equal to 1 (the code type ReadMethodImplAttribute calls
        /// Native) and rows that IsDeleted matches. flagsTable here holds each row's name offset,
        /// which IsDeleted needs.
        /// </summary>
        private void DecodeMethodBodyTable(ByteArrayReader reader)
        {
            Table methodDeclarationTable = this.tableReader[TableType.Method];
            int methodDeclarationCount = methodDeclarationTable.Count;
            this.methodBodyTable = new object[methodDeclarationCount];
            uint[] rvaTable = new uint[methodDeclarationCount];
            int[] flagsTable = new int[methodDeclarationCount];
            ushort[] implFlagsTable = new ushort[methodDeclarationCount];
            ushort[] flagsFlagsTable = new ushort[methodDeclarationCount];

            for (int index = 0; index < methodDeclarationCount; index++)
            {
                rvaTable[index] = methodDeclarationTable.ReadUInt32();
                implFlagsTable[index] = methodDeclarationTable.ReadUInt16();
                flagsFlagsTable[index] = methodDeclarationTable.ReadUInt16();
                flagsTable[index] = methodDeclarationTable.ReadString();
                methodDeclarationTable.ReadByteArray();
                methodDeclarationTable.ReadToken(TableType.Param);
            }

            for (int methodIndex = 0; methodIndex < methodDeclarationCount; methodIndex++)
            {
                uint rva = rvaTable[methodIndex];
                if (rva != 0 && !((implFlagsTable[methodIndex] & 0x3) == 0x1) && !this.IsDeleted(flagsFlagsTable[methodIndex], flagsTable[methodIndex]))
                {
                    reader.Position = this.sectionHeaderTable.GetVirtualAddress(rva);
                    // The low two bits of the first header byte choose the format. Values 0 and 1
                    // give an empty body. Value 2 is a tiny header whose upper six bits are the
                    // code size, so 0x2E gives 11 bytes. Value 3 is a fat header.
                    byte mhdrType = reader.ReadByte();

                    switch (mhdrType & 0x3)
                    {
                        case 0x0:
                        case 0x1:
                            this.methodBodyTable[methodIndex] = new byte[0];
                            break;
                        case 0x2:
                            this.methodBodyTable[methodIndex] = reader.ReadBytes(mhdrType >> 2);
                            break;
                        case 0x3:
                            {
                                int mhdrFlags = reader.ReadByte();
                                int mhdrFlagsSize = (mhdrFlags >> 4) & 0xf;
                                // A fat header is accepted only when its size nibble is 3 and the
                                // low nibble of its second byte is zero. Only then is the body
                                // parsed by MethodBodyReader; otherwise it is stored as empty.
                                int mhdrFlagsFlags = (mhdrType | ((mhdrFlags & 0xf) << 8));
                                if (mhdrFlagsSize == 0x3 && (mhdrFlagsFlags & ~0xFF) == 0)
                                    this.methodBodyTable[methodIndex] = new MethodBodyReader(reader, mhdrFlagsFlags);
                                else
                                    this.methodBodyTable[methodIndex] = new byte[0];
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs once, guarded by typeDeclarationTable being null. Pointer tables come first because
        /// DecodeToken needs them, TypeRef precedes the tables that resolve type tokens, TypeDef
        /// precedes everything attached to declarations, and generic parameters precede their
        /// constraints. typeDeclarationTable is assigned early inside DecodeTypeDeclarationTable,
        /// so if a later step throws, the rest is not retried.
        /// </summary>
        private void DecodeMetaData()
        {
            if (this.typeDeclarationTable == null)
            {
                this.DecodeFieldPointerTable();
                this.DecodeMethodPointerTable();
                this.DecodePropertyPointerTable();
                this.DecodeEventPointerTable();
                this.DecodeParameterPointerTable();
                this.DecodeTypeSpecificationTable();
                this.DecodeMethodSpecificationTable();
                this.DecodeTypeReferenceTable();
                this.DecodeTypeDeclarationTable();
                this.DecodeInterfaceTable();
                this.DecodeNestedClassTable();
                this.DecodeMethodSemanticsTable();
                this.DecodeLiteralTable();
                this.DecodeGenericParameterTable();
                this.DecodeGenericParameterConstraintTable();
                this.DecodeMethodImplementationTable();
                this.DecodeLocalVariableSignatureTable();
                this.DecodeEncodingLogTable();
                this.DecodeEncodingMapTable();
            }
        }

        /// <summary>
        /// Reads one token per FieldPointer row for DecodeToken; with no rows the array is empty
        /// and field tokens are used as they are. The four methods below do the same for the other
        /// pointer tables.
        /// </summary>
        private void DecodeFieldPointerTable()
        {
            Table fieldPointerTable = this.tableReader[TableType.FieldPointer];
            int fieldPointerCount = fieldPointerTable.Count;
            this.fieldPointer = new int[fieldPointerCount];
            for (int index = 0; index < fieldPointerCount; index++)
            {
                this.fieldPointer[index] = fieldPointerTable.ReadToken(TableType.FieldPointer);
            }

            this.tableReader.Remove(TableType.FieldPointer);
        }

        private void DecodeMethodPointerTable()
        {
            Table methodPointerTable = this.tableReader[TableType.MethodPointer];
            int methodPointerCount = methodPointerTable.Count;
            this.methodPointer = new int[methodPointerCount];
            for (int index = 0; index < methodPointerCount; index++)
            {
                this.methodPointer[index] = methodPointerTable.ReadToken(TableType.MethodPointer);
            }

            this.tableReader.Remove(TableType.MethodPointer);
        }

        private void DecodePropertyPointerTable()
        {
            Table propertyPointerTable = this.tableReader[TableType.PropertyPointer];
            int propertyPointerCount = propertyPointerTable.Count;
            this.propertyPointer = new int[propertyPointerCount];
            for (int index = 0; index < propertyPointerCount; index++)
            {
                this.propertyPointer[index] = propertyPointerTable.ReadToken(TableType.PropertyPointer);
            }

            this.tableReader.Remove(TableType.PropertyPointer);
        }

        
        private void DecodeEventPointerTable()
        {
            Table eventPointerTable = this.tableReader[TableType.EventPointer];
            int eventPointerCount = eventPointerTable.Count;
            this.eventPointer = new int[eventPointerCount];
            for (int index = 0; index < eventPointerCount; index++)
            {
                this.eventPointer[index] = eventPointerTable.ReadToken(TableType.EventPointer);
            }

            this.tableReader.Remove(TableType.EventPointer);
        }

        private void DecodeParameterPointerTable()
        {
            Table paramPointerTable = this.tableReader[TableType.ParamPointer];
            int paramPointerCount = paramPointerTable.Count;
            this.parameterPointer = new int[paramPointerCount];
            for (int index = 0; index < paramPointerCount; index++)
            {
                this.parameterPointer[index] = paramPointerTable.ReadToken(TableType.ParamPointer);
            }

            this.tableReader.Remove(TableType.ParamPointer);
        }

        /// <summary>
        /// Only blob offsets are kept; ReadTypeSpecification parses the signature each time a
        /// TypeSpec token is resolved.
        /// </summary>
        private void DecodeTypeSpecificationTable()
        {
            Table typeSpecTable = this.tableReader[TableType.TypeSpec];
            this.typeSpecificationTable = new int[typeSpecTable.Count];

            for (int index = 0; index < this.typeSpecificationTable.Length; index++)
            {
                this.typeSpecificationTable[index] = typeSpecTable.ReadByteArray();
            }

            this.tableReader.Remove(TableType.TypeSpec);
        }

        /// <summary>
        /// The method column is a MethodDefOrRef coded token; the instantiation blob is parsed
        /// later by ReadMethodSpecification.
        /// </summary>
        private void DecodeMethodSpecificationTable()
        {
            Table methodSpecTable = this.tableReader[TableType.MethodSpec];
            this.methodSpecificationMethodTable = new int[methodSpecTable.Count];
            this.methodSpecificationInstantiationTable = new int[methodSpecTable.Count];

            for (int index = 0; index < this.methodSpecificationMethodTable.Length; index++)
            {
                this.methodSpecificationMethodTable[index] = methodSpecTable.ReadCodedToken(72); // MethodDefOrRef
                this.methodSpecificationInstantiationTable[index] = methodSpecTable.ReadByteArray();
            }

            this.tableReader.Remove(TableType.MethodSpec);
        }

        /// <summary>
        /// The references are created in a first pass so that a resolution scope naming another
        /// TypeRef row, even a later one, finds an object to point at. Row 0 gets token 0x01000001.
        /// </summary>
        private void DecodeTypeReferenceTable()
        {
            Table typeRefTable = this.tableReader[TableType.TypeRef];
            this.typeReferenceTable = new TypeReference[typeRefTable.Count];
            for (int index = 0; index < this.typeReferenceTable.Length; index++)
            {
                this.typeReferenceTable[index] = new TypeReference();
            }
            for (int index = 0; index < this.typeReferenceTable.Length; index++)
            {
                // Columns are read in row order: resolution scope, then name, then namespace.
                int resolutionScope = typeRefTable.ReadCodedToken(68); // ResolutionScope
                string name = (string)this.GetString(typeRefTable.ReadString());
                string namespaceName = (string)this.GetString(typeRefTable.ReadString());
                TypeReference typeReference = (TypeReference)this.typeReferenceTable[index];
                typeReference.Initialize(this.ReadResolutionScope(resolutionScope), namespaceName, name, 0x01000000 | (index + 1));
            }

            this.tableReader.Remove(TableType.TypeRef);
        }

        /// <summary>
        /// Builds declarations for every TypeDef, Field, Method, Property, Event and Param row and
        /// links them together. Fields, methods, properties, events and parameters are each given
        /// as runs: a row names the first member of its run, and the run ends where the next row's
        /// run starts.
        /// </summary>
        private void DecodeTypeDeclarationTable()
        {
            Table typeDefTable = this.tableReader[TableType.TypeDef];
            int typeDeclarationCount = typeDefTable.Count;
            Table fieldTable = this.tableReader[TableType.Field];
            int fieldDeclarationCount = fieldTable.Count;
            Table methodDeclarationTable = this.tableReader[TableType.Method];
            int methodDeclarationCount = methodDeclarationTable.Count;
            Table propertyDeclarationTable = this.tableReader[TableType.Property];
            int propertyDeclarationCount = propertyDeclarationTable.Count;
            Table eventDeclarationTable = this.tableReader[TableType.Event];
            int eventDeclarationCount = eventDeclarationTable.Count;
            Table paramDeclarationTable = this.tableReader[TableType.Param];
            int parameterDeclarationCount = paramDeclarationTable.Count;

			TypeDeclaration[] lTypeDeclarationTable = new TypeDeclaration[typeDeclarationCount]; 
            this.typeDeclarationTable = lTypeDeclarationTable;
            this.methodDeclarationTable = new MethodDeclaration[methodDeclarationCount];
            this.fieldDeclarationTable = new FieldDeclaration[fieldDeclarationCount];
            this.propertyDeclarationTable = new PropertyDeclaration[propertyDeclarationCount];
            this.eventDeclarationTable = new EventDeclaration[eventDeclarationCount];

            ushort[] packingSizeTable = new ushort[typeDeclarationCount];
            uint[] classSizeTable = new uint[typeDeclarationCount];
            
            // Packing and class sizes are needed before the type loop, which may add a
            // StructLayout attribute.
            this.DecodeClassLayoutTable(packingSizeTable, classSizeTable);

            // One extra slot holds a sentinel of count + 1, so the last type's run ends at the
            // table end. With 3 types whose field lists start at rows 1, 1 and 4 and 5 fields in
            // total, the sentinel is 6 and the counts are 0, 3 and 2.
            int[] fieldIndexTable = new int[typeDeclarationCount + 1];
            fieldIndexTable[typeDeclarationCount] = 0x04000000 | (fieldDeclarationCount + 1);

            int[] methodIndexTable = new int[typeDeclarationCount + 1];
            methodIndexTable[typeDeclarationCount] = 0x06000000 | (methodDeclarationCount + 1);

            for (int index = 0; index < typeDeclarationCount; index++)
            {
                uint flags = typeDefTable.ReadUInt32();
                string name = this.GetString(typeDefTable.ReadString());
                string namespaceName = this.GetString(typeDefTable.ReadString());
                int baseType = typeDefTable.ReadCodedToken(64); // TypeDefOrRef

                TypeDeclaration typeDeclaration = new TypeDeclaration(this, 0x02000000 | (index + 1), flags, name, namespaceName, baseType);

                // Type flag 0x1000 is shown as a ComImport attribute and 0x2000 as Serializable.
                if ((flags & 0x1000) != 0)
                {
                    typeDeclaration.AddCustomAttribute(new CustomAttribute(this.comImportConstructor, null));
                }
                if ((flags & 0x2000) != 0)
                {
                    typeDeclaration.AddCustomAttribute(new CustomAttribute(this.serializableConstructor, null));
                }

                // A StructLayout attribute is added when the layout bits 0x18 are set or the
                // ClassLayout table gave a nonzero class size or packing.
                if ((flags & 0x18) != 0 || classSizeTable[index] != 0 || packingSizeTable[index] != 0)
                {
                    ICustomAttribute customAttribute = this.ReadStructLayoutAttribute(flags, classSizeTable[index], packingSizeTable[index]);
                    typeDeclaration.AddCustomAttribute(customAttribute);
                }

				lTypeDeclarationTable[index] = typeDeclaration;
                
                // The FieldList and MethodList columns come after the base type, so they are read
                // only after the declaration is built.
                fieldIndexTable[index] = typeDefTable.ReadToken(TableType.Field);
                methodIndexTable[index] = typeDefTable.ReadToken(TableType.Method);
            }

            // Filled per method in the loop below; the sentinel again closes the last run.
            int[] parameterIndexTable = new int[methodDeclarationCount + 1];
            parameterIndexTable[methodDeclarationCount] = 0x08000000 | (parameterDeclarationCount + 1);

            // Map parents are stored as 0-based TypeDef indexes, with -1 in the sentinel slot; the
            // start tokens get a count + 1 sentinel.
            Table propertyMapTable = this.tableReader[TableType.PropertyMap];
            int propertyMapCount = propertyMapTable.Count;
            int[] propertyMapTokenTable = new int[propertyMapCount + 1];
            int[] propertyMapOffsetTable = new int[propertyMapCount + 1];
            propertyMapTokenTable[propertyMapCount] = -1;
            propertyMapOffsetTable[propertyMapCount] = 0x17000000 | (propertyDeclarationCount + 1);

            for (int index = 0; index < propertyMapCount; index++)
            {
                propertyMapTokenTable[index] = ((propertyMapTable.ReadToken(TableType.TypeDef) & 0xFFFFFF) - 1);
                propertyMapOffsetTable[index] = propertyMapTable.ReadToken(TableType.Property);
            }

            Table eventMapTable = this.tableReader[TableType.EventMap];
            int eventMapCount = eventMapTable.Count;
            int[] eventMapTokenTable = new int[eventMapCount + 1];
            int[] eventMapOffsetTable = new int[eventMapCount + 1];
            eventMapTokenTable[eventMapCount] = -1;
            eventMapOffsetTable[eventMapCount] = 0x14000000 | (eventDeclarationCount + 1);

            for (int index = 0; index < eventMapCount; index++)
            {
                eventMapTokenTable[index] = ((eventMapTable.ReadToken(TableType.TypeDef) & 0xFFFFFF) - 1);
                eventMapOffsetTable[index] = eventMapTable.ReadToken(TableType.Event);
            }

            for (int index = 0; index < this.typeDeclarationTable.Length; index++)
            {
                TypeDeclaration typeDeclaration = this.typeDeclarationTable[index];

                FieldDeclaration[] fields = null;
                int fieldToken = fieldIndexTable[index];
                // The run length is the difference of the low 24 bits of two consecutive list
                // tokens.
                int fieldCount = (fieldIndexTable[index + 1] & 0xFFFFFF) - (fieldToken & 0xFFFFFF);

                if (fieldCount > 0)
                {
                    fields = new FieldDeclaration[fieldCount];

                    for (int findex = 0; findex < fieldCount; findex++)
                    {
                        // The run is walked in logical order; DecodeToken maps each logical row to
                        // the physical row when pointer tables are in use.
                        int decodeToken = this.DecodeToken(fieldToken);
                        int fieldIndex = (decodeToken & 0xFFFFFF) - 1;
                        fieldTable.Position = fieldIndex;
                        ushort flags = fieldTable.ReadUInt16();
                        int name = fieldTable.ReadString();
                        int signatureOffset = fieldTable.ReadByteArray();
                        FieldDeclaration fieldDeclaration = new FieldDeclaration(typeDeclaration, flags, name, signatureOffset);
                        
                        // For a field with bit 0x100, the raw initial bytes become a literal
                        // initializer holding the byte array.
                        if ((flags & 0x100) != 0)
                        {
                            byte[] value = this.fieldInitialDataTable[fieldIndex];
                            if (value != null)
                                fieldDeclaration.Initializer = this.ReadLiteralExpression(value);
                        }
                        
                        // Field flag 0x80 is shown as a NonSerialized attribute.
                        if ((flags & 0x80) != 0)
                        {
                            fieldDeclaration.AddCustomAttribute(new CustomAttribute(this.nonSerializedConstructor, null));
                        }

                        // Stored both in the type's own array and at its physical row in the
                        // module-wide table that tokens index.
                        this.fieldDeclarationTable[fieldIndex] = fields[findex] = fieldDeclaration;
                        fieldToken++;
                    }
                }

                MethodDeclaration[] methods = null;
                int methodToken = methodIndexTable[index];
                int methodCount = (methodIndexTable[index + 1] & 0xFFFFFF) - (methodToken & 0xFFFFFF);

                if (methodCount > 0)
                {
                    methods = new MethodDeclaration[methodCount];
                    for (int mIndex = 0; mIndex < methodCount; mIndex++)
                    {
                        int decodeToken = this.DecodeToken(methodToken);
                        int methodIndex = (decodeToken & 0xFFFFFF) - 1;
                        methodDeclarationTable.Position = methodIndex;
                        methodDeclarationTable.ReadUInt32();
                        ushort implFlags = methodDeclarationTable.ReadUInt16();
                        ushort flags = methodDeclarationTable.ReadUInt16();
                        string name = (string)this.GetString(methodDeclarationTable.ReadString());
                        int signatureOffset = methodDeclarationTable.ReadByteArray();
                        // The declaration keeps the logical token and takes the body captured
                        // during construction for its physical row.
                        MethodDeclaration methodDeclaration = new MethodDeclaration(typeDeclaration, methodToken, flags, name, signatureOffset, this.methodBodyTable[methodIndex]);
                        // Impl flag 0x80 becomes a PreserveSig attribute and the remaining bits a
                        // MethodImpl attribute; for example 0x0088 gives PreserveSig plus
                        // MethodImpl(NoInlining).
                        if ((implFlags & 0x80) != 0)
                        {
                            methodDeclaration.AddCustomAttribute(new CustomAttribute(this.preserveSigConstructor, null));
                        }

                        int attributes = implFlags & 0xFF7F;
                        if (attributes != 0)
                        {
                            ICustomAttribute customAttribute = this.ReadMethodImplAttribute(attributes);
                            methodDeclaration.AddCustomAttribute(customAttribute);
                        }

                        this.methodDeclarationTable[methodIndex] = methods[mIndex] = methodDeclaration;
                        // The ParamList column follows the signature, so reading it completes the
                        // row; the list start is kept per physical method row.
                        parameterIndexTable[methodIndex] = methodDeclarationTable.ReadToken(TableType.Param);
                        methodToken++;
                    }
                }

                typeDeclaration.SetFields(fields);
                typeDeclaration.SetMethods(methods);
            }

            // Each map row's properties run from its start to the next start that lies within the
            // table. With 4 properties and starts at rows 1 and 3, the indexes are 0, 2 and the
            // sentinel 4, so each row gets 2 properties.
            if (propertyDeclarationCount != 0)
            {
                for (int index = 0; index < propertyMapTokenTable.Length - 1; index++)
                {
                    TypeDeclaration typeDeclaration = null;
                    if (propertyMapTokenTable[index] != -1)
                    {
                        typeDeclaration = this.typeDeclarationTable[propertyMapTokenTable[index]];
                    }
                    int propertyToken = propertyMapOffsetTable[index];
                    int propertyIndex = (propertyToken & 0xFFFFFF) - 1;
                    if (propertyIndex < propertyDeclarationCount)
                    {
                        int delta = 1;
                        int next = (propertyMapOffsetTable[index + delta] & 0xFFFFFF) - 1;
                        // Starts beyond the table are skipped by looking further ahead, and the
                        // search stops at the end of the offset array.
                        while (next > propertyDeclarationCount)
                        {
                            delta++;
                            if (delta >= propertyMapOffsetTable.Length)
                                break;
                            next = (propertyMapOffsetTable[index + delta] & 0xFFFFFF) - 1;
                        }

                        if (next <= propertyDeclarationCount)
                        {
                            int count = next - propertyIndex;
                            PropertyDeclaration[] properties = new PropertyDeclaration[count];
                            for (int pindex = 0; pindex < count; pindex++)
                            {
                                int decodeToken = this.DecodeToken(propertyToken);
                                int indexProperty = (decodeToken & 0xFFFFFF) - 1;
                                propertyDeclarationTable.Position = indexProperty;
                                ushort flags = propertyDeclarationTable.ReadUInt16();
                                int name = propertyDeclarationTable.ReadString();
                                int signatureOffset = propertyDeclarationTable.ReadByteArray();
                                PropertyDeclaration propertyDeclaration = new PropertyDeclaration(typeDeclaration, flags, name, signatureOffset);
                                this.propertyDeclarationTable[indexProperty] = properties[pindex] = propertyDeclaration;
                                propertyToken++;
                            }

                            // A map row without a valid parent still records its properties in the
                            // module-wide table, but attaches them to no type.
                            if (typeDeclaration != null)
                                typeDeclaration.SetProperties(properties);
                        }
                    }
                }
            }

            // Events are grouped the same way as properties, with EventMap in place of
            // PropertyMap.
            if (eventDeclarationCount != 0)
            {
                for (int index = 0; index < eventMapTokenTable.Length - 1; index++)
                {
                    TypeDeclaration typeDeclaration = null;
                    if (eventMapTokenTable[index] != -1)
                    {
                        typeDeclaration = this.typeDeclarationTable[eventMapTokenTable[index]];
                    }
                    int eventToken = eventMapOffsetTable[index];
                    int eventIndex = (eventToken & 0xFFFFFF) - 1;
                    if (eventIndex < eventDeclarationCount)
                    {
                        int delta = 1;
                        int next = (eventMapOffsetTable[index + delta] & 0xFFFFFF) - 1;
                        while (next > eventDeclarationCount)
                        {
                            delta++;
                            if (delta >= eventMapOffsetTable.Length)
                                break;
                            next = (eventMapOffsetTable[index + delta] & 0xFFFFFF) - 1;
                        }

                        if (next <= eventDeclarationCount)
                        {
                            int count = next - eventIndex;
                            EventDeclaration[] events = new EventDeclaration[count];
                            for (int eindex = 0; eindex < count; eindex++)
                            {
                                int decodeToken = this.DecodeToken(eventToken);
                                int indexEvent = (decodeToken & 0xFFFFFF) - 1;
                                eventDeclarationTable.Position = indexEvent;
                                ushort flags = eventDeclarationTable.ReadUInt16();
                                int name = eventDeclarationTable.ReadString();
                                int eventType = eventDeclarationTable.ReadCodedToken(64); // TypeDefOrRef

                                EventDeclaration eventDeclaration = new EventDeclaration(typeDeclaration, flags, name, eventType);
                                this.eventDeclarationTable[indexEvent] = events[eindex] = eventDeclaration;
                                eventToken++;
                            }

                            if (typeDeclaration != null)
                                typeDeclaration.SetEvents(events);
                        }
                    }
                }
            }

            // Bodies and initial bytes are now held by the declarations, so the temporary arrays
            // are dropped.
            this.methodBodyTable = null;
            this.fieldInitialDataTable = null;

            Table memberRefTable = this.tableReader[TableType.MemberRef];
            this.memberReferenceTable = new IMemberReference[memberRefTable.Count];
            this.parameterDeclarationTable = new object[parameterDeclarationCount];
            
            // A method's parameters run from its ParamList to the next method that has a recorded
            // list. Methods never reached by the type loop keep 0 there, which gives index -1 and
            // makes them get skipped while searching for the end.
            for (int methodIndex = 0; methodIndex < methodDeclarationCount; methodIndex++)
            {
                MethodDeclaration methodDeclaration = this.methodDeclarationTable[methodIndex];
                int parameterToken = parameterIndexTable[methodIndex];
                int parameterTokenCount = 0;
                int parameterIndex = (parameterToken & 0xFFFFFF) - 1;

                if (parameterIndex != -1)
                {
                    int index = methodIndex + 1;
                    int nextParameterIndex = -1;

                    while(nextParameterIndex == -1)
                    {
                        if (index >= parameterIndexTable.Length)
                            break;

                        nextParameterIndex = (parameterIndexTable[index] & 0xFFFFFF) - 1;
                        index++;
                    }

                    if (nextParameterIndex != -1)
                        parameterTokenCount = nextParameterIndex - parameterIndex;
                }

                for (int parameterListIndex = 0; parameterListIndex < parameterTokenCount; parameterListIndex++)
                {
                    int decodeToken = this.DecodeToken(parameterToken);
                    int pIndex = (decodeToken & 0xFFFFFF) - 1;
                    paramDeclarationTable.Position = pIndex;
                    ushort flags = paramDeclarationTable.ReadUInt16();
                    int sequence = paramDeclarationTable.ReadUInt16();
                    int name = paramDeclarationTable.ReadString();

                    // Sequence 0 is the return type; sequence n is parameter n - 1, so sequence 2
                    // names the second parameter.
                    methodDeclaration.SetParameterFlags(sequence, flags);

                    if (sequence == 0)
                    {
                        this.parameterDeclarationTable[pIndex] = methodDeclaration.ReturnType;
                    }
                    else if (sequence - 1 < methodDeclaration.GetParameterCount())
                    {
                        methodDeclaration.SetParameterName(sequence, name);
                        this.parameterDeclarationTable[pIndex] = methodDeclaration.GetParameter(sequence - 1);
                    }
                    else
                    {
                        // A sequence past the last parameter throws, except for a static
                        // constructor named ".cctor", a varargs method whose sequence is at most
                        // one past the count, or a declaring type owned by one specifically named
                        // module.
                        bool throwException = true;

                        if (methodDeclaration.Name == ".cctor")
                            throwException = false;

                        if (methodDeclaration.CallingConvention == MethodCallingConvention.VariableArguments && sequence - 1 < methodDeclaration.GetParameterCount() + 1)
                            throwException = false;

                        ITypeReference reference = methodDeclaration.DeclaringType as ITypeReference;
                        if (reference != null)
                        {
                            IModule module = reference.Owner as IModule;
                            if ((module != null) && (module.Name == "SMCIL1.exe"))
                                throwException = false;
                        }

                        if (throwException)
							throw new ArgumentOutOfRangeException("sequence");
                    }

                    parameterToken++;
                }
            }

            // All tables consumed by this method are removed. After this, only decoded
            // declarations are available for them.
            this.tableReader.Remove(TableType.Param);
            this.tableReader.Remove(TableType.TypeDef);
            this.tableReader.Remove(TableType.Field);
            this.tableReader.Remove(TableType.Method);
            this.tableReader.Remove(TableType.Property);
            this.tableReader.Remove(TableType.Event);
            this.tableReader.Remove(TableType.PropertyMap);
            this.tableReader.Remove(TableType.EventMap);
        }

        /// <summary>
        /// Writes packing size and class size by TypeDef index and ignores rows whose parent comes
        /// back as -1.
        /// </summary>
        private void DecodeClassLayoutTable(ushort[] packingSizeTable, uint[] classSizeTable)
        {
            Table classLayoutTable = this.tableReader[TableType.ClassLayout];
            int classLayoutTableCount = classLayoutTable.Count;
            for (int index = 0; index < classLayoutTableCount; index++)
            {
                ushort packingSize = classLayoutTable.ReadUInt16();
                uint classSize = classLayoutTable.ReadUInt32();
                int parent = classLayoutTable.ReadToken(TableType.TypeDef);
                int typeDeclarationIndex = (parent & 0xFFFFFF) - 1; 
                if (typeDeclarationIndex != -1)
                {
                    packingSizeTable[typeDeclarationIndex] = packingSize;
                    classSizeTable[typeDeclarationIndex] = classSize;
                }
            }

            this.tableReader.Remove(TableType.ClassLayout);
        }

        /// <summary>
        /// Each row adds one interface to its implementing type; the interface token is resolved
        /// with that type as generic context, so TypeSpec interfaces can refer to its type
        /// parameters.
        /// </summary>
        private void DecodeInterfaceTable()
        {
            Table interfaceImplTable = this.tableReader[TableType.InterfaceImpl];
            int interfaceImplCount = interfaceImplTable.Count;
            for (int index = 0; index < interfaceImplCount; index++)
            {
                int subClass = interfaceImplTable.ReadToken(TableType.TypeDef);
                int interfaceToken = interfaceImplTable.ReadCodedToken(64); // TypeDefOrRef
                int subClassIndex = (subClass & 0xFFFFFF) - 1;
                if (subClassIndex >= 0)
                {
                    TypeDeclaration subClassDeclaration = (TypeDeclaration)this.typeDeclarationTable[subClassIndex];
                    ITypeReference interfaceReference = (ITypeReference)this.ReadTypeOrTypeReference(interfaceToken, subClassDeclaration, null);
                    subClassDeclaration.AddInterfaceType(interfaceReference);
                }
            }

            this.tableReader.Remove(TableType.InterfaceImpl);
        }

        /// <summary>
        /// Links each nested type to its enclosing type in both directions; both tokens must name
        /// valid TypeDef rows.
        /// </summary>
        private void DecodeNestedClassTable()
        {
            Table nestedClassTable = this.tableReader[TableType.NestedClass];
            int nestedClassCount = nestedClassTable.Count;
            for (int index = 0; index < nestedClassCount; index++)
            {
                int nestedClass = nestedClassTable.ReadToken(TableType.TypeDef);
                int enclosingClass = nestedClassTable.ReadToken(TableType.TypeDef);
                TypeDeclaration nestedClassDeclaration = (TypeDeclaration)this.typeDeclarationTable[(nestedClass & 0xFFFFFF) - 1];
                TypeDeclaration enclosingClassDeclaration = (TypeDeclaration)this.typeDeclarationTable[(enclosingClass & 0xFFFFFF) - 1];
                nestedClassDeclaration.SetDeclaringType(enclosingClassDeclaration);
                enclosingClassDeclaration.AddNestedType(nestedClassDeclaration);
            }

            this.tableReader.Remove(TableType.NestedClass);
        }

        /// <summary>
        /// Attaches accessor methods to events and properties by semantics flag. Events take 0x08
        /// add, 0x10 remove and 0x20 fire; properties take 0x01 setter and 0x02 getter, and 0x04 is
        /// ignored. Any other flag or target throws. Rows are skipped when the matching declaration
        /// table is empty.
        /// </summary>
        private void DecodeMethodSemanticsTable()
        {
            Table methodMethodSemanticsTable = this.tableReader[TableType.MethodSemantics];
            int methodMethodSemanticsCount = methodMethodSemanticsTable.Count;
            for (int index = 0; index < methodMethodSemanticsCount; index++)
            {
                ushort flags = methodMethodSemanticsTable.ReadUInt16();
                int methodToken = methodMethodSemanticsTable.ReadToken(TableType.Method);
                int associationToken = methodMethodSemanticsTable.ReadCodedToken(67); // HasSemantics
                MethodDeclaration method = this.methodDeclarationTable[(methodToken & 0xFFFFFF) - 1];
                switch (associationToken >> 24)
                {
                    case 0x14: // Event
                        if (this.eventDeclarationTable.Length != 0)
                        { 
                            EventDeclaration eventDeclaration = this.eventDeclarationTable[(associationToken & 0xFFFFFF) - 1];
                            switch (flags)
                            {
                                case 0x0008:
                                    eventDeclaration.SetAddMethod(method);
                                    break;
                                case 0x0010:
                                    eventDeclaration.SetRemoveMethod(method);
                                    break;
                                case 0x0020: // Fire
                                    eventDeclaration.SetInvokeMethod(method);
                                    break;
                                default:
                                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown event association '{0}'.", flags.ToString(CultureInfo.InvariantCulture)));
                            }
                        }
                        break;
                    case 0x17: // Property
                        if (this.propertyDeclarationTable.Length != 0)
                        { 
                            PropertyDeclaration propertyDeclaration = this.propertyDeclarationTable[(associationToken & 0xFFFFFF) - 1];
                            switch (flags)
                            {
                                case 0x0004: // Others
                                    break;
                                case 0x0001:
                                    propertyDeclaration.SetMethod = method;
                                    break;
                                case 0x0002:
                                    propertyDeclaration.GetMethod = method;
                                    break;
                                default:
                                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown property association '{0}'.", flags.ToString(CultureInfo.InvariantCulture)));
                            }
                        }
                        break;
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown method accosiation target '{0}'.", associationToken.ToString("x8", CultureInfo.InvariantCulture)));
                }
            }

            this.tableReader.Remove(TableType.MethodSemantics);
        }

        /// <summary>
        /// Parses each Constant row's value blob by its element type and attaches the value to a
        /// field, parameter or property; rows with other parents are parsed and then dropped.
        /// </summary>
        private void DecodeLiteralTable()
        {
            Table constantTable = this.tableReader[TableType.Constant];
            int constantCount = constantTable.Count;
            for (int index = 0; index < constantCount; index++)
            {
                ElementType elementType = (ElementType)constantTable.ReadUInt16();
                int parent = constantTable.ReadCodedToken(65); //ECMA 335 - Section II.22.9.2.
                int value = constantTable.ReadByteArray(); 
                object parsedValue = null;
                ByteArrayReader reader = this.AllocateByteArrayReader(value);

                try
                {
                    switch (elementType)
                    {
                        case ElementType.Boolean:
                            // The element-type reference is fetched only to make sure the shared
                            // cache exists; its result is not used.
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadBoolean();
                            break;
                        case ElementType.Char:
                            // A one-byte char blob is widened by a zero high byte before reading,
                            // so the single byte becomes the low byte of the character.
                            if (reader.Length == 1)
                            {
                                byte[] singleByte = new byte[2];
                                singleByte[0] = reader.ReadByte();
                                ByteArrayReader singleByteReader = new ByteArrayReader(singleByte);
                                this.ReadElementTypeReference(elementType);
                                parsedValue = singleByteReader.ReadChar();
                            }
                            else
                            {
                                this.ReadElementTypeReference(elementType);
                                parsedValue = reader.ReadChar();
                            }
                            break;
                        case ElementType.Double:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadDouble();
                            break;
                        case ElementType.Single:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadSingle();
                            break;
                        case ElementType.Int16:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadInt16();
                            break;
                        case ElementType.Int32:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadInt32();
                            break;
                        case ElementType.Int64:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadInt64();
                            break;
                        case ElementType.SByte:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadSByte();
                            break;
                        case ElementType.UInt16:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadUInt16();
                            break;
                        case ElementType.UInt32:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadUInt32();
                            break;
                        case ElementType.UInt64:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadUInt64();
                            break;
                        case ElementType.Byte:
                            this.ReadElementTypeReference(elementType);
                            parsedValue = reader.ReadByte();
                            break;
                        case ElementType.String:
                            this.ReadElementTypeReference(elementType);
                            // String constants are stored as raw little-endian UTF-16 without a
                            // terminator.
                            parsedValue = Module.DecodeStringUtf16(reader.ReadBytes(reader.Length));
                            break;
                        // Class and Object constants can only be null references, so no bytes are
                        // read for them.
                        case ElementType.Class:
                            parsedValue = null;
                            break;
                        case ElementType.Object:
                            parsedValue = null;
                            break;
                        default:
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown literal type '{0}'.", elementType));
                    }
                }
                catch (IndexOutOfRangeException exception)
                {
                    string message = String.Format(CultureInfo.InvariantCulture, "Token '{0}' has invalid literal of type '{1}'.", parent.ToString("x8"), elementType);
                    throw new InvalidOperationException(message, exception);
                }

                switch ((parent >> 24))
                {
                    case 0x04: // Field
                        FieldDeclaration field = this.fieldDeclarationTable[(parent & 0xFFFFFF) - 1];
                        field.Initializer = this.ReadLiteralExpression(parsedValue);
                        break;
                    case 0x08: // Param
                        int parameterIndex = (parent & 0xFFFFFF) - 1;
                        IParameterDeclaration parameter = (IParameterDeclaration)this.parameterDeclarationTable[parameterIndex];
                        // A parameter default goes into parameterDefaultValueTable rather than
                        // onto the declaration; Hashtable.Add throws if one parameter gets two
                        // constants.
                        this.parameterDefaultValueTable.Add(parameter, this.ReadLiteralExpression(parsedValue));
                        break;
                    case 0x17: // Property
                        PropertyDeclaration property = (PropertyDeclaration)this.propertyDeclarationTable[(parent & 0xFFFFFF) - 1];
                        property.Initializer = this.ReadLiteralExpression(parsedValue);
                        break;
                }
                this.FreeByteArrayReader(reader);
            }
            this.tableReader.Remove(TableType.Constant);
        }

        /// <summary>
        /// Creates each generic parameter and registers it, by its number, with its owning type or
        /// method. Schema version 0x100 has an extra 4-byte column and version 0x101 an extra
        /// 2-byte column, which are skipped.
        /// </summary>
        private void DecodeGenericParameterTable()
        {
            Table genericParamTable = tableReader[TableType.GenericParam];
            int count = genericParamTable.Count;
            this.genericParameterTable = new GenericParameter[count];
            short tableVersion = tableReader.Version;
            for (int index = 0; index < count; index++)
            {
                ushort number = genericParamTable.ReadUInt16();
                ushort flags = genericParamTable.ReadUInt16();
                int parent = genericParamTable.ReadCodedToken(82); // TypeOrMethodDef
                string name = (string)this.GetString(genericParamTable.ReadString());
                if (tableVersion == 0x100)
                {
                    genericParamTable.ReadUInt32();
                }

                if (tableVersion == 0x101)
                {
                    genericParamTable.ReadUInt16();
                }

                switch (parent >> 24)
                {
                    case 0x02: // TypeDef
                        TypeDeclaration typeDeclaration = this.typeDeclarationTable[(parent & 0xFFFFFF) - 1];
                        this.genericParameterTable[index] = new GenericParameter(typeDeclaration, number, flags, name);
                        typeDeclaration.AddGenericParameter(number, this.genericParameterTable[index]);
                        break;
                    case 0x06: // Method
                        MethodDeclaration methodDeclaration = this.methodDeclarationTable[(parent & 0xFFFFFF) - 1];
                        this.genericParameterTable[index] = new GenericParameter(methodDeclaration, number, flags, name);
                        methodDeclaration.AddGenericParameter(number, this.genericParameterTable[index]);
                        break;
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown generic parameter owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                }
            }
            tableReader.Remove(TableType.GenericParam);
        }

        /// <summary>
        /// Adds each constraint to its generic parameter. For a method-owned parameter, the
        /// method's declaring type is resolved and used as the type context, so constraints can
        /// name both the type's and the method's parameters.
        /// </summary>
        private void DecodeGenericParameterConstraintTable()
        {
            Table genericParamConstraintTable = tableReader[TableType.GenericParamConstraint];
            int count = genericParamConstraintTable.Count;
            for (int index = 0; index < count; index++)
            {
                int owner = genericParamConstraintTable.ReadToken(TableType.GenericParam);
                int constraint = genericParamConstraintTable.ReadCodedToken(64); // TypeDefOrRef
                GenericParameter genericParameter = this.genericParameterTable[(owner & 0xFFFFFF) - 1];
                ITypeDeclaration declaringType = genericParameter.Owner as ITypeDeclaration;
                IMethodDeclaration declaringMethod = genericParameter.Owner as IMethodDeclaration;
                if (declaringMethod != null)
                {
                    declaringType = ((ITypeReference)(declaringMethod.DeclaringType)).Resolve();
                }
                IType constraintType = this.ReadTypeOrTypeReference(constraint, declaringType, declaringMethod);
                genericParameter.AddConstraint(constraintType);
            }

            tableReader.Remove(TableType.GenericParamConstraint);
        }

        /// <summary>
        /// For each MethodImpl row, the implementing body is resolved and cast to a declaration of
        /// this module, and the overridden method is resolved with the subclass and that body as
        /// generic contexts, then recorded as an override.
        /// </summary>
        private void DecodeMethodImplementationTable()
        {
            Table methodMethodImplTable = this.tableReader[TableType.MethodImpl];
            int methodMethodImplCount = methodMethodImplTable.Count;
            for (int index = 0; index < methodMethodImplCount; index++)
            {
                int subClass = methodMethodImplTable.ReadToken(TableType.TypeDef);
                int methodBodyToken = methodMethodImplTable.ReadCodedToken(72); // MethodDefOrRef
                int methodDeclarationToken = methodMethodImplTable.ReadCodedToken(72); // MethodDefOrRef
                ITypeDeclaration subClassDeclaration = (ITypeDeclaration)this.typeDeclarationTable[(subClass & 0xFFFFFF) - 1];
                IMethodReference methodBody = this.ReadMethodOrMethodReference(methodBodyToken, null, null);
                MethodDeclaration methodDeclaration = (MethodDeclaration)methodBody.Resolve();
                IMethodReference methodOverride = this.ReadMethodOrMethodReference(methodDeclarationToken, subClassDeclaration, methodDeclaration);
                methodDeclaration.AddOverride(methodOverride);
            }

            this.tableReader.Remove(TableType.MethodImpl);
        }

        private void DecodeLocalVariableSignatureTable()
        {
            Table standAloneSignatureTable = this.tableReader[TableType.StandAloneSig];
            int standAloneSignatureCount = standAloneSignatureTable.Count;
            this.localVariableSignatureTable = new int[standAloneSignatureCount];
            for (int index = 0; index < standAloneSignatureCount; index++)
            {
                this.localVariableSignatureTable[index] = standAloneSignatureTable.ReadByteArray();
            }

            this.tableReader.Remove(TableType.StandAloneSig);
        }

        /// <summary>
        /// Edit-and-continue tables with any rows are not supported, so such files fail metadata
        /// decoding.
        /// </summary>
        private void DecodeEncodingLogTable()
        {
            Table encLogTable = this.tableReader[TableType.EncLog];
            if (encLogTable.Count > 0)
            {
                throw new NotSupportedException("EncodingLog");
            }

            this.tableReader.Remove(TableType.EncLog);
        }

        private void DecodeEncodingMapTable()
        {
            Table encMapTable = this.tableReader[TableType.EncMap];
            if (encMapTable.Count > 0)
            {
                throw new NotSupportedException("EncodingMap");
            }

            this.tableReader.Remove(TableType.EncMap);
        }
        
        /// <summary>
        /// Rows with flag bit 0x200000, TypeDefId 0 and an AssemblyRef implementation within range
        /// become TypeForwardedTo attributes on the assembly, each holding a typeof of a new
        /// reference to the named type in that assembly. Other rows are read and ignored.
        /// </summary>
        private void DecodeExportedTypeTable()
        {
            Table exportedTypeTable = this.tableReader[TableType.ExportedType];
            int exportedTypeCount = exportedTypeTable.Count;
            for (int index = 0; index < exportedTypeCount; index++)
            {
                int flags = exportedTypeTable.ReadInt32();
                int typeDefId = exportedTypeTable.ReadInt32();
                int typeName = exportedTypeTable.ReadString();
                int typeNamespace = exportedTypeTable.ReadString();
                int implementation = exportedTypeTable.ReadCodedToken(80); // Implementation
                if ((flags & 0x200000) != 0)
                {
                    int resolutionScopeIndex = implementation >> 24;
                    int resolutionScopeRowIndex = (implementation & 0xFFFFFF) - 1;
                    if (typeDefId == 0 && resolutionScopeIndex == TableType.AssemblyRef && resolutionScopeRowIndex < this.assemblyReferenceTable.Count)
                    {
                        IAssemblyReference mscorlibOrSscorlib = (IAssemblyReference)this.assemblyReferenceTable[resolutionScopeRowIndex];
                        ITypeReference typeReference = new TypeReference(mscorlibOrSscorlib, GetString(typeNamespace), GetString(typeName));
                        ITypeOfExpression typeOfExpression = new Reflector.CodeModel.Memory.TypeOfExpression();
                        typeOfExpression.Type = typeReference;
                        ICustomAttribute customAttribute = new CustomAttribute(this.typeForwardedToConstructor, new IExpression[] { typeOfExpression });
                        this.assembly.AddCustomAttribute(customAttribute);
                    }
                }
            }

            this.tableReader.Remove(TableType.ExportedType);
        }

        /// <summary>
        /// First attribute stage: scans every CustomAttribute row but acts only on rows owned by
        /// the Assembly or Module row, then on assembly-level DeclSecurity rows, then on exported
        /// types. The flag is set first, so a reentrant call returns at once and a failure is not
        /// retried.
        /// </summary>
        internal void DecodeAssemblyCustomAttributes()
        {
            if (!this.assemblyCustomAttributes)
            {
                this.assemblyCustomAttributes = true;

                Table customAttributeTable = this.tableReader[TableType.CustomAttribute];
                int customAttributeCount = customAttributeTable.Count;
                for (int index = 0; index < customAttributeCount; index++)
                {
                    int parent = customAttributeTable.ReadCodedToken(81); //ECMA 335 - Section II.22.10.
                    int constructor = customAttributeTable.ReadCodedToken(66); //ECMA 335 - Section II.22.10
                    int value = customAttributeTable.ReadByteArray();
                    // Rows whose constructor token equals 0x3000001 are skipped without looking at
                    // their parent.
                    if (constructor != 0x3000001)
                    {
                        int parentIndex = (parent & 0xFFFFFF) - 1;
                        switch (parent >> 24)
                        {
                            case 0x01: // TypeRef
                                break;
                            case 0x02: // TypeDef
                                break;
                            case 0x04: // Field
                                break;
                            case 0x06: // Method
                                break;
                            case 0x08: // Param
                                break;
                            case 0x0A: // MemberRef
                                break;
                            case 0x14: // Event
                                break;
                            case 0x17: // Property
                                break;
                            case 0x1A: // ModuleRef
                                break;
                            case 0x23: // File
                                break;
                            case 0x2A: // GenericParam
                                break;
                            case 0x20: // Assembly
                                // The Assembly and Module tables have a single row, so a parent
                                // index other than 0 throws; IsValidToken drops rows whose
                                // MemberRef constructor lies outside the table.
                                if (parentIndex != -1)
                                {
                                    if (parentIndex != 0)
                                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid custom attribute assembly owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));

                                    if (this.IsValidToken(constructor))
                                    {
                                        CustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                        this.assembly.AddCustomAttribute(customAttribute);
                                    }
                                }
                                break;
                            case 0x00: // Module
                                if (parentIndex != -1)
                                {
                                    if (parentIndex != 0)
                                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid custom attribute module owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));

                                    if (this.IsValidToken(constructor))
                                    {
                                        ICustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                        this.AddCustomAttribute(customAttribute);
                                    }
                                }
                                break;
                            default:
                                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown custom attribute owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                        }
                    }
                }

                Table declSecurityTable = this.tableReader[TableType.DeclSecurity];
                int declSecurityCount = declSecurityTable.Count;
                for (int index = 0; index < declSecurityCount; index++)
                {
                    ushort action = declSecurityTable.ReadUInt16();
                    int parent = declSecurityTable.ReadCodedToken(70); //ECMA 335 - Section II.22.11.
                    int permissionSet = declSecurityTable.ReadByteArray();
                    if (parent != 0)
                    {
                        int parentIndex = (parent & 0xFFFFFF) - 1;
                        switch (parent >> 24)
                        {
                            case 0x02: // TypeDef
                            case 0x06: // Method
                                // Type and method permissions belong to later stages, so the loop
                                // moves on to the next row.
                                continue;
                            case 0x20: // Assembly
                                if (parentIndex != -1)
                                {
                                    if (parentIndex != 0)
                                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid permission attribute assembly owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));

                                    CustomAttribute[] customAttributes = this.ReadPermissionSet(action, permissionSet);

                                    for (int cindex = 0; cindex < customAttributes.Length; cindex++)
                                    {
                                        this.assembly.AddCustomAttribute(customAttributes[cindex]);
                                    }
                                }
                                break;
                            default:
                                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown permission owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                        }
                    }
                }

                this.DecodeExportedTypeTable();
            }
        }

        /// <summary>
        /// Second stage: attributes on TypeDef, GenericParam and TypeRef rows, plus permission sets
        /// on types. ReadCustomAttribute calls DecodeMetaData, so the declaration tables exist once
        /// any attribute is read.
        /// </summary>
        internal void DecodeTypeCustomAttributes()
        {
            if (!this.typeCustomAttributes)
            {
                this.typeCustomAttributes = true;

                // The assemnbly custom attributes must be decoded
                // before the type custom attributes - the compiler
                // custom attributes might declared in the assembly.
                this.DecodeAssemblyCustomAttributes();

                Table customAttributeTable = this.tableReader[TableType.CustomAttribute];
                int customAttributeCount = customAttributeTable.Count;

                for (int index = 0; index < customAttributeCount; index++)
                {
                    int parent = customAttributeTable.ReadCodedToken(81); //ECMA 335 - Section II.22.10.
                    int constructor = customAttributeTable.ReadCodedToken(66); //ECMA 335 - Section II.22.10
                    int value = customAttributeTable.ReadByteArray();
                    int parentIndex = (parent & 0xFFFFFF) - 1;
                    switch (parent >> 24)
                    {
                        case 0x00: // Module
                        case 0x04: // Field
                        case 0x06: // Method
                        case 0x08: // Param
                        case 0x0A: // MemberRef
                        case 0x14: // Event      
                        case 0x17: // Property
                        case 0x1A: // ModuleRef
                        case 0x20: // Assembly
                        case 0x23: // File
                            break;
                        case 0x02: // TypeDef
                            if (parentIndex != -1)
                            {
                                CustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                this.typeDeclarationTable[parentIndex].AddCustomAttribute(customAttribute);
                            }
                            break;
                        case 0x2A: // GenericParam
                            CustomAttribute genericParameterAttribute = this.ReadCustomAttribute(constructor, value);
                            // GenericParam attributes must be read in this stage, because
                            // genericParameterTable is dropped at its end.
                            this.genericParameterTable[parentIndex].AddCustomAttribute(genericParameterAttribute);
                            break;
                        case 0x01: // TypeRef
                            CustomAttribute typeReferenceAttribute = this.ReadCustomAttribute(constructor, value);
                            this.typeReferenceTable[parentIndex].AddCustomAttribute(typeReferenceAttribute);
                            break;
                        default:
                            throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown custom attribute owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                    }
                }

                Table declSecurityTable = this.tableReader[TableType.DeclSecurity];
                int declSecurityCount = declSecurityTable.Count;
                for (int index = 0; index < declSecurityCount; index++)
                {
                    ushort action = declSecurityTable.ReadUInt16();
                    int parent = declSecurityTable.ReadCodedToken(70); //ECMA 335 - Section II.22.11.
                    int permissionSet = declSecurityTable.ReadByteArray();
                    if (parent != 0)
                    {
                        int parentIndex = (parent & 0xFFFFFF) - 1;
                        switch (parent >> 24)
                        {
                            case 0x06: // Method
                            case 0x20: // Assembly
                                break;
                            case 0x02: // TypeDef
                                if (parentIndex != -1)
                                {
                                    CustomAttribute[] customAttributes = this.ReadPermissionSet(action, permissionSet);

                                    for (int cindex = 0; cindex < customAttributes.Length; cindex++)
                                    {
                                        this.typeDeclarationTable[parentIndex].AddCustomAttribute(customAttributes[cindex]);
                                    }
                                }
                                break;
                            default:
                                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown permission owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                        }
                    }
                }

                this.genericParameterTable = null;
            }
        }

        /// <summary>
        /// Last stage: attributes on methods, fields, events, properties and parameters, method
        /// permission sets, then ImplMap, FieldMarshal and FieldLayout rows shown as DllImport,
        /// MarshalAs and FieldOffset attributes. It finally removes every attribute-related table
        /// and drops parameterDeclarationTable.
        /// </summary>
        internal void DecodeMemberCustomAttributes()
        {
            if (!this.memberCustomAttributes)
            {
                this.memberCustomAttributes = true;

                // The type custom attributes must be decoded
                // before the member custom attributes - the compiler
                // custom attributes might declared in the type.
                this.DecodeTypeCustomAttributes();

                Table customAttributeTable = this.tableReader[TableType.CustomAttribute];
                int customAttributeCount = customAttributeTable.Count;

                for (int index = 0; index < customAttributeCount; index++)
                {
                    int parent = customAttributeTable.ReadCodedToken(81); //ECMA 335 - Section II.22.10.
                    int constructor = customAttributeTable.ReadCodedToken(66); //ECMA 335 - Section II.22.10
                    int value = customAttributeTable.ReadByteArray();
                    int parentIndex = (parent & 0xFFFFFF) - 1;
                    switch (parent >> 24)
                    {
                        case 0x00: // Module
                        case 0x01: // TypeRef
                        case 0x02: // TypeDef
                        case 0x0A: // MemberRef
                        case 0x1A: // ModuleRef
                        case 0x20: // Assembly
                        case 0x23: // File
                        case 0x2A: // GenericParam
                            break;
                        case 0x06: // Method
                            if (parentIndex != -1)
                            {
                                CustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                this.methodDeclarationTable[parentIndex].AddCustomAttribute(customAttribute);
                            }
                            break;
                        case 0x04: // Field
                            if (parentIndex != -1)
                            {
                                CustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                this.fieldDeclarationTable[parentIndex].AddCustomAttribute(customAttribute);
                            }
                            break;
                        case 0x14: // Event      
                            if (parentIndex != -1)
                            {
                                CustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                this.eventDeclarationTable[parentIndex].AddCustomAttribute(customAttribute);
                            }
                            break;
                        case 0x17: // Property
                            if (parentIndex != -1)
                            {
                                CustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                if (this.propertyDeclarationTable.Length != 0)
                                    this.propertyDeclarationTable[parentIndex].AddCustomAttribute(customAttribute);
                            }
                            break;
                        case 0x08: // Param
                            if (parentIndex != -1)
                            {
                                CustomAttribute customAttribute = this.ReadCustomAttribute(constructor, value);
                                // Attributes on a parameter are kept in customAttributeTable keyed
                                // by the declaration, while return-type attributes go onto the
                                // return type itself; anything else throws.
                                IParameterDeclaration parameterOrReturnType = this.parameterDeclarationTable[parentIndex] as IParameterDeclaration;
                                if (parameterOrReturnType != null)
                                {
                                    this.AddCustomAttribute(parameterOrReturnType, customAttribute);
                                }
                                else
                                {
                                    MethodReturnType returnType = this.parameterDeclarationTable[parentIndex] as MethodReturnType;
                                    if (returnType != null)
                                        returnType.AddCustomAttribute(customAttribute);
                                    else
                                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Parameter '{0}' is not a parameter or return type.", parent.ToString("X8", CultureInfo.InvariantCulture)));
                                }
                            }
                            break;
                        default:
                            throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid custom attribute owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                    }
                }

                Table declSecurityTable = this.tableReader[TableType.DeclSecurity];
                int declSecurityCount = declSecurityTable.Count;
                for (int index = 0; index < declSecurityCount; index++)
                {
                    ushort action = declSecurityTable.ReadUInt16();
                    int parent = declSecurityTable.ReadCodedToken(70); //ECMA 335 - Section II.22.11.
                    int permissionSet = declSecurityTable.ReadByteArray();
                    if (parent != 0)
                    {
                        int parentIndex = (parent & 0xFFFFFF) - 1;
                        switch (parent >> 24)
                        {
                            case 0x02: // TypeDef
                            case 0x20: // Assembly
                                break;
                            case 0x06: // Method
                                if (parentIndex != -1)
                                {
                                    CustomAttribute[] customAttributes = this.ReadPermissionSet(action, permissionSet);

                                    for (int cindex = 0; cindex < customAttributes.Length; cindex++)
                                    {
                                        this.methodDeclarationTable[parentIndex].AddCustomAttribute(customAttributes[cindex]);
                                    }
                                }
                                break;
                            default:
                                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown permission owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                        }
                    }
                }
                
                Table implMapTable = this.tableReader[TableType.ImplMap];
                int implMapCount = implMapTable.Count;

                for (int index = 0; index < implMapCount; index++)
                {
                    ushort flags = implMapTable.ReadUInt16();
                    int memberForwarded = implMapTable.ReadCodedToken(73); //ECMA 335 - Section II.22.22.
                    int importName = implMapTable.ReadString();
                    int importScope = implMapTable.ReadToken(TableType.ModuleRef);

                    // A zero forwarded-member token is skipped; otherwise a field gets a DllImport
                    // with preserveSig true, and a method gets one whose PreserveSig setting
                    // depends on TranslatePreserveSigAttribute.
                    if (memberForwarded != 0)
                    {
                        int parentIndex = (memberForwarded & 0xFFFFFF) - 1;
                        switch (memberForwarded >> 24)
                        {
                            case 0x04: // field
                                FieldDeclaration fieldDeclaration = this.fieldDeclarationTable[parentIndex];
                                CustomAttribute fieldAttribute = this.ReadDllImportAttribute(fieldDeclaration, flags, importName, importScope, true);
                                fieldDeclaration.AddCustomAttribute(fieldAttribute);
                                break;
                            case 0x06: // MethodDef
                                MethodDeclaration methodDeclaration = this.methodDeclarationTable[parentIndex];
                                bool preserveSig = methodDeclaration.TranslatePreserveSigAttribute(this.preserveSigConstructor);
                                CustomAttribute methodAttribute = this.ReadDllImportAttribute(methodDeclaration, flags, importName, importScope, preserveSig);
                                methodDeclaration.AddCustomAttribute(methodAttribute);
                                break;
                            default:
                                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid DllImport attribute owner '{0}'.", memberForwarded.ToString("x8", CultureInfo.InvariantCulture)));
                        }
                    }
                }

                Table fieldMarshalTable = this.tableReader[TableType.FieldMarshal];
                int fieldMarshalCount = fieldMarshalTable.Count;

                for (int index = 0; index < fieldMarshalCount; index++)
                {
                    int parent = fieldMarshalTable.ReadCodedToken(69); //ECMA 335 - Section II.22.17.
                    int nativeType = fieldMarshalTable.ReadByteArray();
                    // The marshal blob is parsed before the parent is checked, so a malformed blob
                    // throws even for a row with a zero parent.
                    CustomAttribute customAttribute = this.ReadMarshalAsAttribute(nativeType);
                    if (parent != 0)
                    {
                        int parentIndex = (parent & 0xFFFFFF) - 1;
                        switch (parent >> 24)
                        {
                            case 0x04: // Field
                                fieldDeclarationTable[parentIndex].AddCustomAttribute(customAttribute);
                                break;
                            case 0x08: // Param
                                IParameterDeclaration declaration = this.parameterDeclarationTable[parentIndex] as IParameterDeclaration;
                                if (declaration != null)
                                {
                                    this.AddCustomAttribute(declaration, customAttribute);
                                }
                                else
                                {
                                    MethodReturnType returnType = this.parameterDeclarationTable[parentIndex] as MethodReturnType;
                                    if (returnType != null)
                                        returnType.AddCustomAttribute(customAttribute);
                                    else
                                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Parmaeter '{0}' is not a parameter or return type.", parentIndex.ToString("x8", CultureInfo.InvariantCulture)));
                                }
                                break;
                            default:
                                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid FieldMarshal attribute owner '{0}'.", parent.ToString("x8", CultureInfo.InvariantCulture)));
                        }
                    }
                }

                Table fieldLayoutTable = this.tableReader[TableType.FieldLayout];
                int fieldLayoutCount = fieldLayoutTable.Count;

                for (int index = 0; index < fieldLayoutCount; index++)
                {
                    // Each FieldLayout row becomes a FieldOffset attribute holding the offset as
                    // an int literal.
                    int fieldOffset = fieldLayoutTable.ReadInt32();
                    int field = fieldLayoutTable.ReadToken(TableType.Field);
                    IExpression[] fieldOffsetArguments = new IExpression[]{this.ReadLiteralExpression(fieldOffset)};
                    CustomAttribute fieldOffsetAttribute = new CustomAttribute(this.fieldOffsetConstructor, fieldOffsetArguments);
                    FieldDeclaration fieldDeclaration = this.fieldDeclarationTable[(field & 0xFFFFFF) - 1];
                    fieldDeclaration.AddCustomAttribute(fieldOffsetAttribute);
                }

                this.tableReader.Remove(TableType.ImplMap);
                this.tableReader.Remove(TableType.FieldMarshal);
                this.tableReader.Remove(TableType.FieldLayout);

                this.tableReader.Remove(TableType.CustomAttribute);
                this.tableReader.Remove(TableType.DeclSecurity);
                this.parameterDeclarationTable = null;
            }
        }

        /// <summary>
        /// Finds a core-library type by namespace and name. Inside mscorlib or sscorlib the
        /// module's own declarations are searched; elsewhere the TypeRef rows owned by an assembly
        /// with one of those names are searched. Returns null when nothing matches, and needs
        /// DecodeMetaData to have run.
        /// </summary>
        internal ITypeReference GetCoreTypeReference(string namespaceName, string name)
        {
            if (this.Assembly.Name == "mscorlib" || this.Assembly.Name == "sscorlib")
            {
                for (int index = 0; index < this.typeDeclarationTable.Length; index++)
                {
                    ITypeDeclaration typeDeclaration = this.typeDeclarationTable[index];
                    if (typeDeclaration.Name == name && typeDeclaration.Namespace == namespaceName)
                        return typeDeclaration;
                }
            }
            else
            {
                for (int index = 0; index < this.typeReferenceTable.Length; index++)
                {
                    ITypeReference typeReference = this.typeReferenceTable[index];
                    if (typeReference.Name == name && typeReference.Namespace == namespaceName)
                    {
                        // mscorlib and sscorlib are both accepted as
                        // the core library module names.
                        IAssemblyReference assemblyReference = typeReference.Owner as IAssemblyReference;
                        if (assemblyReference != null && (assemblyReference.Name == "mscorlib" || assemblyReference.Name == "sscorlib"))
                            return typeReference;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Builds an expression of the form EnumType.Member, where the field's type is the enum
        /// type itself; both nodes get IlOffset -2, the same value ReadLiteralExpression uses.
        /// </summary>
        private IExpression DecodeEnumerationElement(ITypeReference declaringType, string name)
        {
            ITypeReferenceExpression typeExpression = new Reflector.CodeModel.Memory.TypeReferenceExpression();
            typeExpression.Type = declaringType;
            typeExpression.IlOffset = -2;

            IFieldReferenceExpression result = new Reflector.CodeModel.Memory.FieldReferenceExpression();
            result.Field = Module.CreateFieldReference(declaringType, name, declaringType);
            result.Target = typeExpression;
            result.IlOffset = -2;

            return result;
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
        /// Builds a detached method reference with token -1 and unnamed parameters, one per given
        /// type.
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
                Reflector.CodeModel.Memory.ParameterDeclaration paramater = new Reflector.CodeModel.Memory.ParameterDeclaration();
                paramater.ParameterType = parameterTypes[index];
                methodReference.Parameters.Add(paramater);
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

        private static IMethodReference CreateConstructorReference(ITypeReference declaringType, IType returnType, IType[] parameterTypes)
        {
            return Module.CreateMethodReference(declaringType, ".ctor", returnType, parameterTypes);
        }

        /// <summary>
        /// Returns the declaring type's only instance constructor, one named ".ctor" with both
        /// SpecialName and RuntimeSpecialName. Null when the type cannot be resolved or has more
        /// than one such constructor, so callers can fall back to a synthesized one.
        /// </summary>
        private IMethodReference GetConstructor(ITypeReference declaringType)
        {
            IMethodReference constructor = null;
            ITypeDeclaration declaringTypeDeclaration = this.ResolveTypeDeclaration(declaringType);
            if (declaringTypeDeclaration != null)
            {
                IMethodDeclarationCollection methods = declaringTypeDeclaration.Methods;
                for (int index = 0; index < methods.Count; index++)
                {
                    IMethodDeclaration method = methods[index];
                    if (method.SpecialName && method.RuntimeSpecialName)
                    {
                        if (method.Name == ".ctor")
                        {
                            if (constructor != null)
                            {
                                constructor = null;
                                break;
                            }
                            else
                            {
                                constructor = method;
                            }
                        }
                    }
                }
            }
            return constructor;
        }

        /// <summary>
        /// Resolves a reference to its declaration. A nested reference resolves its owner first and
        /// matches among that owner's nested types. A top-level reference owned by an assembly is
        /// looked up in every loaded assembly with an empty Status that equals the reference.
        /// Reading another module's Types may decode that module's metadata.
        /// </summary>
        private ITypeDeclaration ResolveTypeDeclaration(ITypeReference typeReference)
        {
            {
                ITypeReference owner = typeReference.Owner as ITypeReference;
                if (owner != null)
                {
                    ITypeDeclaration ownerDeclaration = this.ResolveTypeDeclaration(owner);
                    if (ownerDeclaration != null)
                    {
                        ITypeDeclarationCollection types = ownerDeclaration.NestedTypes;
                        for (int index = 0; index < types.Count; index++)
                        {
                            if (typeReference.Equals(types[index]))
                                return types[index];
                        }
                    }
                }
            }

            {
                IAssemblyReference assembly = typeReference.Owner as IAssemblyReference;
                if (assembly != null && assemblyManager != null)
                {
                    for (int i = 0; i < assemblyManager.Assemblies.Count; i++)
                    {
                        if (assemblyManager.Assemblies[i].Status == null || assemblyManager.Assemblies[i].Status.Length == 0)
                        {
                            if (assembly.Equals(assemblyManager.Assemblies[i]))
                            {
                                IAssembly resolvedAssembly = assemblyManager.Assemblies[i];
                                if (resolvedAssembly != null)
                                {
                                    foreach (IModule module in resolvedAssembly.Modules)
                                    {
                                        foreach (ITypeDeclaration declaration in module.Types)
                                        {
                                            if (typeReference.Equals(declaration))
                                                return declaration;
                                        }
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
        /// Makes sure declarations exist, resolves the constructor token, and passes the value blob
        /// offset to CustomAttribute unparsed; an unresolvable constructor throws.
        /// </summary>
        private CustomAttribute ReadCustomAttribute(int constructor, int value)
        {
            this.DecodeMetaData();
            IMethodReference method = this.ReadMethodOrMethodReference(constructor, null, null);
            if (method == null)
                throw new NullReferenceException();
            return new CustomAttribute(this, method, value);
        }

        /// <summary>
        /// Builds a MethodImpl attribute from impl flags. Bits outside 0x10BF are put first as an
        /// integer literal, then named MethodImplOptions members are OR-ed in. Example: 0x0028
        /// gives NoInlining | Synchronized. With no bits set the argument is the literal 0. Nonzero
        /// code-type bits add a MethodCodeType named argument, so 0x0003 gives (0, MethodCodeType =
        /// Runtime).
        /// </summary>
        private ICustomAttribute ReadMethodImplAttribute(int options)
        {
            IExpression arguments = null;

            if ((options & ~0x10BF) != 0)
            {
                int integer = options & ~0x10BF;
                arguments = this.AddBitwiseOrExpression(arguments, this.ReadLiteralExpression(integer));
            }

            ITypeReference methodImplOptions = this.GetKnownTypeReference(KnownTypeReference.MethodImplOptions);
            if ((options & 0x4) != 0)
            {
                arguments = this.AddBitwiseOrExpression(arguments, this.DecodeEnumerationElement(methodImplOptions, "Unmanaged"));
            }
            if ((options & 0x8) != 0)
            {
                arguments = this.AddBitwiseOrExpression(arguments, this.DecodeEnumerationElement(methodImplOptions, "NoInlining"));
            }
            if ((options & 0x10) != 0)
            {
                arguments = this.AddBitwiseOrExpression(arguments, this.DecodeEnumerationElement(methodImplOptions, "ForwardRef"));
            }
            if ((options & 0x20) != 0)
            {
                arguments = this.AddBitwiseOrExpression(arguments, this.DecodeEnumerationElement(methodImplOptions, "Synchronized"));
            }
            if ((options & 0x80) != 0)
            {
                arguments = this.AddBitwiseOrExpression(arguments, this.DecodeEnumerationElement(methodImplOptions, "PreserveSig"));
            }
            if ((options & 0x1000) != 0)
            {
                arguments = this.AddBitwiseOrExpression(arguments, this.DecodeEnumerationElement(methodImplOptions, "InternalCall"));
            }
            if (arguments == null)
            {
                arguments = this.ReadLiteralExpression(0);
            }

            int codeTypeCount = ((options & 0x3) == 0 ? 0 : 1);
            IExpression[] arguments2 = new IExpression[1 + codeTypeCount];
            arguments2[0] = arguments;
            if (codeTypeCount != 0)
            {
                ITypeReference methodCodeType = this.GetKnownTypeReference(KnownTypeReference.MethodCodeType);
                IExpression codeType = null;
                switch (options & 0x3)
                {
                    case 0x1:
                        codeType = this.DecodeEnumerationElement(methodCodeType, "Native");
                        break;
                    case 0x2:
                        codeType = this.DecodeEnumerationElement(methodCodeType, "OPTIL");
                        break;
                    case 0x3:
                        codeType = this.DecodeEnumerationElement(methodCodeType, "Runtime");
                        break;
                }

                arguments2[1] = this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.methodImplConstructor.DeclaringType, "MethodCodeType", methodCodeType), codeType);
            }

            return new CustomAttribute(this.methodImplConstructor, arguments2);
        }

        /// <summary>
        /// Builds a left-nested OR chain, so adding a, b, c gives (a | b) | c; a null on either
        /// side returns the other operand unchanged.
        /// </summary>
        private IExpression AddBitwiseOrExpression(IExpression list, IExpression item)
        {
            if (list == null)
                return item;
            if (item == null)
                return list;

            IBinaryExpression result = new Reflector.CodeModel.Memory.BinaryExpression();
            result.Operator = BinaryOperator.BitwiseOr;
            result.Left = list;
            result.Right = item;

            return result;
        }

        /// <summary>
        /// The array is sized for the positional LayoutKind plus each optional named argument.
        /// Example: flags 0x00010008, class size 0 and packing 4 give Sequential, CharSet =
        /// Unicode, Pack = 4, which is three arguments.
        /// </summary>
        private ICustomAttribute ReadStructLayoutAttribute(uint flags, uint classSize, ushort packingSize)
        {
            int charSet = ((int)flags & 0x30000) >> 16;

            IExpression[] arguments = new IExpression[1 + ((charSet == 0) ? 0 : 1) + ((classSize == 0) ? 0 : 1) + ((packingSize == 0) ? 0 : 1)];
            int argumentsIndex = 0;

            short layoutKind = (short)(flags & 0x18);
            arguments[argumentsIndex++] = this.ReadStructLayoutKindArgument(layoutKind);
            if (charSet != 0)
            {
                arguments[argumentsIndex++] = this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.structLayoutConstructor.DeclaringType, "CharSet", this.GetKnownTypeReference(KnownTypeReference.CharSet)), this.ReadStructLayoutCharSetArgument(charSet));
            }
            if (classSize != 0)
            {
                arguments[argumentsIndex++] = this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.structLayoutConstructor.DeclaringType, "Size", this.ReadElementTypeReference(ElementType.Int32)), ReadLiteralExpression(classSize));
            }
            if (packingSize != 0)
            {
                arguments[argumentsIndex++] = this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.structLayoutConstructor.DeclaringType, "Pack", this.ReadElementTypeReference(ElementType.Int32)), this.ReadLiteralExpression(packingSize));
            }
            return new CustomAttribute(this.structLayoutConstructor, arguments);
        }

        /// <summary>
        /// Layout bits 0x18 together are not a known kind and throw.
        /// </summary>
        private IExpression ReadStructLayoutKindArgument(short layoutKind)
        {
            string name = null;
            switch (layoutKind)
            {
                case 0x00:
                    name = "Auto";
                    break;
                case 0x08:
                    name = "Sequential";
                    break;
                case 0x10:
                    name = "Explicit";
                    break;
                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown layout kind {0} for StructLayoutAttribute.", layoutKind));
            }

            ITypeReference layoutReference = this.GetKnownTypeReference(KnownTypeReference.LayoutKind);
            return this.DecodeEnumerationElement(layoutReference, name);
        }

        /// <summary>
        /// Only the values 0 to 2 have names; charset bits equal to 3 throw.
        /// </summary>
        private IExpression ReadStructLayoutCharSetArgument(int charSet)
        {
            string name = null;
            switch (charSet)
            {
                case 0x0:
                    name = "Ansi";
                    break;
                case 0x1:
                    name = "Unicode";
                    break;
                case 0x2:
                    name = "Auto";
                    break;
                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown char set {0} for StructLayoutAttribute.", charSet));
            }

            ITypeReference charSetReference = this.GetKnownTypeReference(KnownTypeReference.CharSet);
            return this.DecodeEnumerationElement(charSetReference, name);
        }
		
        /// <summary>
        /// The ModuleRef name is the positional argument. Named arguments are added only where they
        /// differ from the defaults the code assumes: EntryPoint when the import name differs from
        /// the member name, CallingConvention unless it is 1, CharSet when set, SetLastError,
        /// ExactSpelling, and PreserveSig = false. Example: flags 0x0244 give Cdecl, Unicode and
        /// SetLastError.
        /// </summary>
        private CustomAttribute ReadDllImportAttribute(IMemberDeclaration memberDeclaration, ushort flags, int name, int module, bool preserveSig)
        {
            System.Collections.ArrayList attributeArguments = new System.Collections.ArrayList(1);
            IModuleReference moduleReference = (IModuleReference)this.moduleReferenceTable[(module & 0xFFFFFF) - 1];
            attributeArguments.Add(this.ReadLiteralExpression(moduleReference.Name));

            string methodName = this.GetString(name);
            if (memberDeclaration.Name != methodName)
            {
                attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.dllImportConstructor.DeclaringType, "EntryPoint", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(methodName)));
            }

            int callConvention = (flags & 0x700) >> 8;
            if (callConvention != 0x1)
            {
                attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.dllImportConstructor.DeclaringType, "CallingConvention", this.GetKnownTypeReference(KnownTypeReference.CallingConvention)), this.ReadDllImportCallingConventionArgument(callConvention)));
            }

            int charSet = flags & 0x6;
            if (charSet != 0)
            {
                attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.dllImportConstructor.DeclaringType, "CharSet", this.GetKnownTypeReference(KnownTypeReference.CharSet)), this.ReadDllImportCharSetArgument(charSet)));
            }
            if ((flags & 0x40) != 0)
            {
                attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.dllImportConstructor.DeclaringType, "SetLastError", this.ReadElementTypeReference(ElementType.Boolean)), this.ReadLiteralExpression(true)));
            }
            if ((flags & 0x1) != 0)
            {
                attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.dllImportConstructor.DeclaringType, "ExactSpelling", this.ReadElementTypeReference(ElementType.Boolean)), this.ReadLiteralExpression(true)));
            }

            if (!preserveSig)
            {
                attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.dllImportConstructor.DeclaringType, "PreserveSig", this.ReadElementTypeReference(ElementType.Boolean)), this.ReadLiteralExpression(false)));
            }

            IExpression[] arguments = new IExpression[attributeArguments.Count];
            attributeArguments.CopyTo(arguments, 0);
            return new CustomAttribute(this.dllImportConstructor, arguments);
        }

        /// <summary>
        /// Values 1 to 5 map to CallingConvention members; any other value is emitted as a plain
        /// integer literal.
        /// </summary>
        private IExpression ReadDllImportCallingConventionArgument(int callingConvention)
        {
            string name = null;
            switch (callingConvention)
            {
                case 0x1:
                    name = "Winapi";
                    break;
                case 0x2:
                    name = "Cdecl";
                    break;
                case 0x3:
                    name = "StdCall";
                    break;
                case 0x4:
                    name = "ThisCall";
                    break;
                case 0x5:
                    name = "FastCall";
                    break;
                default:
                    break;
            }

            if (name != null)
            {
                ITypeReference callingConventionRef = this.GetKnownTypeReference(KnownTypeReference.CallingConvention);
                return this.DecodeEnumerationElement(callingConventionRef, name);
            }
            else
            {
                ILiteralExpression literalExpression = new Reflector.CodeModel.Memory.LiteralExpression();
                literalExpression.Value = callingConvention;
                return literalExpression;
            }
        }

        /// <summary>
        /// Charset bits 1 and 2 arrive unshifted, so the cases are 0, 2, 4 and 6.
        /// </summary>
        private IExpression ReadDllImportCharSetArgument(int charSet)
        {
            string name = null;
            switch (charSet)
            {
                case 0x0:
                    name = "None";
                    break;
                case 0x2:
                    name = "Ansi";
                    break;
                case 0x4:
                    name = "Unicode";
                    break;
                case 0x6:
                    name = "Auto";
                    break;
                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unexpected char set argument '{0}' for DllImportAttribute.", charSet));
            }

            ITypeReference charSetRef = this.GetKnownTypeReference(KnownTypeReference.CharSet);
            return this.DecodeEnumerationElement(charSetRef, name);
        }


        /// <summary>
        /// Builds a MarshalAs attribute from a native type blob. The first byte is the
        /// UnmanagedType, and later bytes add named arguments that depend on it. Every byte must be
        /// consumed, or InvalidOperationException is thrown.
        /// </summary>
        private CustomAttribute ReadMarshalAsAttribute(int native)
        {
            ByteArrayReader nativeReader = new ByteArrayReader(this.GetByteArray(native));
            short nativeIntrinsic = nativeReader.ReadByte();

            System.Collections.ArrayList attributeArguments = new System.Collections.ArrayList(1);
            attributeArguments.Add(this.ReadMarshalAsUnmanagedTypeArgument(nativeIntrinsic));

            switch (nativeIntrinsic)
            {
                case 0x2A: // LPArray
                    {
                        // An array element byte of 0x50 adds no ArraySubType. After it may come
                        // SizeParamIndex, SizeConst and one more value that is read and dropped,
                        // so blob 2A 50 02 gives LPArray with SizeParamIndex = 2.
                        short arrayElement = nativeReader.ReadByte();
                        if (arrayElement != 0x50)
                        {
                            attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "ArraySubType", this.GetKnownTypeReference(KnownTypeReference.UnmanagedType)), this.ReadLiteralExpression(arrayElement)));
                        }
                        if (arrayElement == 0x2C)
                        {
                            attributeArguments.AddRange(this.ReadCustomMarshalAttribute(nativeReader));
                        }
                        if (nativeReader.Position < nativeReader.Length)
                        {
                            int sizeParameterIndex = nativeReader.ReadCompressedInt32();
                            attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "SizeParamIndex", this.ReadElementTypeReference(ElementType.Int16)), this.ReadLiteralExpression(sizeParameterIndex)));
                            if (nativeReader.Position < nativeReader.Length)
                            {
                                int constSize = nativeReader.ReadCompressedInt32();
                                attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "SizeConst", this.ReadElementTypeReference(ElementType.Int32)), this.ReadLiteralExpression(constSize)));
                                if (nativeReader.Position < nativeReader.Length)
                                {
                                    nativeReader.ReadCompressedInt32();
                                }
                            }
                        }
                    }
                    break;
                case 0x2C: // CustomMarshaler
                    attributeArguments.AddRange(this.ReadCustomMarshalAttribute(nativeReader));
                    break;
                case 0x17: // ByValTStr
                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "SizeConst", this.ReadElementTypeReference(ElementType.Int32)), this.ReadLiteralExpression(nativeReader.ReadCompressedInt32())));
                    break;
                case 0x1E: // ByValArray
                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "SizeConst", this.ReadElementTypeReference(ElementType.Int32)), this.ReadLiteralExpression(nativeReader.ReadCompressedInt32())));
                    if (nativeReader.Position < nativeReader.Length)
                    {
                        int arraySubType = nativeReader.ReadCompressedInt32();
                        if (arraySubType != 0x50)
                        {
                            attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "ArraySubType", this.GetKnownTypeReference(KnownTypeReference.UnmanagedType)), this.ReadLiteralExpression(arraySubType)));
                        }
                    }
                    break;
                // Only the first sub-type byte is used; any remaining bytes are skipped so the
                // consumption check passes.
                case 0x1D: // SafeArray
                    if (nativeReader.Position < nativeReader.Length)
                    {
                        attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "SafeArraySubType", this.GetKnownTypeReference(KnownTypeReference.VarEnum)), this.ReadLiteralExpression(nativeReader.ReadByte())));
                        nativeReader.SkipBytes(nativeReader.Length - nativeReader.Position);
                    }
                    break;
                case 0x19: // IUnknown
                case 0x1C: // Interface
                    if (nativeReader.Position < nativeReader.Length)
                    {
                        attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "IidParameterIndex", this.ReadElementTypeReference(ElementType.Int32)), this.ReadLiteralExpression(nativeReader.ReadCompressedInt32())));
                    }
                    break;
                case 0x18:
                case 0x1A: // IDispatch
                case 0x1B: // Struct
                case 0x2B: // LPStruct
                    break;
            }

            if (nativeReader.Position != nativeReader.Length)
            {
                throw new InvalidOperationException();
            }

            IExpression[] arguments = new IExpression[attributeArguments.Count];
            attributeArguments.CopyTo(arguments, 0);
            return new CustomAttribute(this.marshalAsConstructor, arguments);
        }

        /// <summary>
        /// Reads four length-prefixed strings: the first is skipped, the second becomes
        /// MarshalType, the third is parsed as a type name for MarshalTypeRef, and the fourth
        /// becomes MarshalCookie. The array always holds these three named arguments.
        /// </summary>
        private System.Collections.ICollection ReadCustomMarshalAttribute(ByteArrayReader reader)
        {
            IExpression[] attributeArguments = new IExpression[3];
            int lenght = 0;
            reader.ReadString(reader.ReadCompressedInt32());

            ILiteralExpression marshalType = new Reflector.CodeModel.Memory.LiteralExpression();
            marshalType.Value = reader.ReadString(reader.ReadCompressedInt32());
            attributeArguments[lenght++] = this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "MarshalType", this.ReadElementTypeReference(ElementType.String)), marshalType);

            Reflector.CodeModel.Memory.TypeOfExpression marshalTypeRef = new Reflector.CodeModel.Memory.TypeOfExpression();
            marshalTypeRef.Type = this.ReadTypeFullyQualifiedName(reader);
            attributeArguments[lenght++] = this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "MarshalTypeRef", this.ReadElementTypeReference(ElementType.Type)), marshalTypeRef);

            ILiteralExpression marshalCookie = new Reflector.CodeModel.Memory.LiteralExpression();
            marshalCookie.Value = reader.ReadString(reader.ReadCompressedInt32());
            attributeArguments[lenght++] = this.ReadMemberInitializerExpression(Module.CreateFieldReference(this.marshalAsConstructor.DeclaringType, "MarshalCookie", this.ReadElementTypeReference(ElementType.String)), marshalCookie);

            return attributeArguments;
        }

        /// <summary>
        /// Known native type codes become UnmanagedType members; unknown codes become a numeric
        /// literal, so the attribute can still be built.
        /// </summary>
        private IExpression ReadMarshalAsUnmanagedTypeArgument(short unmanagedType)
        {
            string name = null;
            switch (unmanagedType)
            {
                case 0x23:
                    name = "AnsiBStr";
                    break;
                case 0x28:
                    name = "AsAny";
                    break;
                case 0x02:
                    name = "Bool";
                    break;
                case 0x13:
                    name = "BStr";
                    break;
                case 0x1E:
                    name = "ByValArray";
                    break;
                case 0x17:
                    name = "ByValTStr";
                    break;
                case 0x0F:
                    name = "Currency";
                    break;
                case 0x2C:
                    name = "CustomMarshaler";
                    break;
                case 0x2D:
                    name = "Error";
                    break;
                case 0x26:
                    name = "FunctionPtr";
                    break;
                case 0x03:
                    name = "I1";
                    break;
                case 0x05:
                    name = "I2";
                    break;
                case 0x07:
                    name = "I4";
                    break;
                case 0x09:
                    name = "I8";
                    break;
                case 0x1A:
                    name = "IDispatch";
                    break;
                case 0x1C:
                    name = "Interface";
                    break;
                case 0x19:
                    name = "IUnknown";
                    break;
                case 0x2A:
                    name = "LPArray";
                    break;
                case 0x14:
                    name = "LPStr";
                    break;
                case 0x2B:
                    name = "LPStruct";
                    break;
                case 0x16:
                    name = "LPTStr";
                    break;
                case 0x15:
                    name = "LPWStr";
                    break;
                case 0x0B:
                    name = "R4";
                    break;
                case 0x0C:
                    name = "R8";
                    break;
                case 0x1D:
                    name = "SafeArray";
                    break;
                case 0x1B:
                    name = "Struct";
                    break;
                case 0x1F:
                    name = "SysInt";
                    break;
                case 0x20:
                    name = "SysUInt";
                    break;
                case 0x24:
                    name = "TBStr";
                    break;
                case 0x04:
                    name = "U1";
                    break;
                case 0x06:
                    name = "U2";
                    break;
                case 0x08:
                    name = "U4";
                    break;
                case 0x0A:
                    name = "U8";
                    break;
                case 0x25:
                    name = "VariantBool";
                    break;
                case 0x22:
                    name = "VBByRefStr";
                    break;
                default:
                    break;
            }

            if (name != null)
            {
                ITypeReference unmanagedTypeRef = this.GetKnownTypeReference(KnownTypeReference.UnmanagedType);
                return this.DecodeEnumerationElement(unmanagedTypeRef, name);
            }
            else
            {
                ILiteralExpression literalExpression = new Reflector.CodeModel.Memory.LiteralExpression();
                literalExpression.Value = unmanagedType;
                return literalExpression;
            }
        }

        /// <summary>
        /// Turns a DeclSecurity blob into attributes. A blob starting with 0x2E is the binary form:
        /// a count, then for each entry a type name and a property blob. Anything else is decoded
        /// as UTF-16 XML. An empty blob yields an empty array.
        /// </summary>
        private CustomAttribute[] ReadPermissionSet(ushort action, int data)
        {
            byte[] binaryPermissionSet = this.GetByteArray(data);
            if (binaryPermissionSet.Length != 0)
            {
                if (binaryPermissionSet[0] == 0x2E)
                {
                    ByteArrayReader reader = new ByteArrayReader(binaryPermissionSet);
                    reader.ReadByte();
                    int attributesCount = reader.ReadCompressedInt32();
                    // The count can never exceed the bytes left in the blob, which catches corrupt
                    // counts before the array is allocated.
                    if (attributesCount < 0 || attributesCount > binaryPermissionSet.Length - reader.Position)
                        throw new InvalidOperationException("Malformed permission set.");
                    CustomAttribute[] customAttributes = new CustomAttribute[attributesCount];
                    for (int index = 0; index < attributesCount; index++)
                    {
                        ITypeReference permissionType = (ITypeReference)this.ReadTypeFullyQualifiedName(reader);
                        byte[] permissionValue = reader.ReadBytes(reader.ReadCompressedInt32());

                        IMethodReference permissionConstructor = null;
                        // The declared constructor is looked up only for a non-empty property blob
                        // that is not a single zero byte and whose first two bytes fail the listed
                        // pattern; in every other case a constructor taking SecurityAction is
                        // synthesized.
                        if (permissionValue != null && permissionValue.Length != 0)
                        {
                            if (permissionValue.Length != 1 || permissionValue[0] != 0)
                            {
                                if (permissionValue.Length < 2 || permissionValue[0] > 0x10 || (permissionValue[1] != 0x53 && permissionValue[1] != 0x54))
                                {
                                    permissionConstructor = this.GetConstructor(permissionType);
                                }
                            }
                        }
                        if (permissionConstructor == null)
                        {
                            permissionConstructor = Module.CreateConstructorReference(permissionType, this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.SecurityAction)});
                        }
                        IExpression actionArgument = this.ReadPermissionActionArgument(action);
                        customAttributes[index] = new CustomAttribute(this, permissionConstructor, new IExpression[]{actionArgument}, permissionValue);
                    }
                    return customAttributes;
                }
                else
                {
                    string xmlPermissionSet = Module.DecodeStringUtf16(binaryPermissionSet);
                    if (xmlPermissionSet.Length != 0)
                    {
                        XmlElement permissionSetRoot = XmlParser.Load(xmlPermissionSet);
                        // The XML root must be PermissionSet, otherwise NotSupportedException is
                        // thrown.
                        if (permissionSetRoot.Name == "PermissionSet")
                        {
                            IExpression actionArgument = this.ReadPermissionActionArgument(action);
                            XmlAttribute classAttribute = permissionSetRoot.Attributes["class"];
                            if (classAttribute.Value.StartsWith("System.Security.PermissionSet"))
                            {
                                // An empty PermissionSet becomes one PermissionSet attribute, with
                                // Unrestricted = true when that XML attribute is "true". A set
                                // with child elements, no text and exactly two XML attributes is
                                // converted child by child, and if any child yields null the whole
                                // set falls back to the XML form below.
                                if (permissionSetRoot.Elements.Count == 0 && permissionSetRoot.Value == null)
                                {
                                    XmlAttribute unrestrictedAttribute = permissionSetRoot.Attributes["Unrestricted"];
                                    bool unrestricted = unrestrictedAttribute != null && unrestrictedAttribute.Value == "true";
                                    IExpression[] arguments = new IExpression[1 + (unrestricted ? 1 : 0)];
                                    arguments[0] = actionArgument;
                                    if (unrestricted)
                                    {
                                        arguments[1] = this.ReadMemberInitializerExpression(Module.CreatePropertyReference(this.permissionSetConstructor.DeclaringType, "Unrestricted", this.ReadElementTypeReference(ElementType.Boolean)), this.ReadLiteralExpression(true));
                                    }
                                    return new CustomAttribute[]{new CustomAttribute(this.permissionSetConstructor, arguments)};
                                }
                                else if (permissionSetRoot.Elements.Count != 0 && permissionSetRoot.Value == null && permissionSetRoot.Attributes.Count == 2)
                                {
                                    CustomAttribute[] customAttributes = new CustomAttribute[permissionSetRoot.Elements.Count];
                                    for (int index = 0; index < permissionSetRoot.Elements.Count; index++)
                                    {
                                        customAttributes[index] = this.ReadPermission(actionArgument, permissionSetRoot.Elements[index]);
                                        if (customAttributes[index] == null)
                                        {
                                            customAttributes = null;
                                            break;
                                        }
                                    }
                                    if (customAttributes != null)
                                    {
                                        return customAttributes;
                                    }
                                }
                            }
                            // Fallback: a single PermissionSet attribute carrying the whole XML
                            // text as its XML property.
                            IExpression xmlArgument = this.ReadMemberInitializerExpression(Module.CreatePropertyReference(this.permissionSetConstructor.DeclaringType, "XML", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(xmlPermissionSet));
                            return new CustomAttribute[]{new CustomAttribute(this.permissionSetConstructor, new IExpression[]{actionArgument, xmlArgument})};
                        }
                        else
                        {
                            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown security element '{0}'.", permissionSetRoot.Name));
                        }
                    }
                }
            }
            return new CustomAttribute[0];
        }

        /// <summary>
        /// Maps a DeclSecurity action code to a SecurityAction member, with 0x000D also named
        /// Demand; unknown codes become a numeric literal.
        /// </summary>
        private IExpression ReadPermissionActionArgument(ushort action)
        {
            string name = null;
            switch (action)
            {
                case 0x0002:
                    name = "Demand";
                    break;
                case 0x0003:
                    name = "Assert";
                    break;
                case 0x0004:
                    name = "Deny";
                    break;
                case 0x0005:
                    name = "PermitOnly";
                    break;
                case 0x0006:
                    name = "LinkDemand";
                    break;
                case 0x0007:
                    name = "InheritanceDemand";
                    break;
                case 0x0008:
                    name = "RequestMinimum";
                    break;
                case 0x0009:
                    name = "RequestOptional";
                    break;
                case 0x000A:
                    name = "RequestRefuse";
                    break;
                case 0x000D:
                    name = "Demand";
                    break;
                case 0x0010:
                    name = "LinkDemandChoice";
                    break;
                case 0x0011:
                    name = "InheritanceDemandChoice";
                    break;
                case 0x0012:
                    name = "DemandChoice";
                    break;
                default:
                    break;
            }
            if (name != null)
            {
                ITypeReference securityActionType = this.GetKnownTypeReference(KnownTypeReference.SecurityAction);
                return this.DecodeEnumerationElement(securityActionType, name);
            }
            else
            {
                return this.ReadLiteralExpression(action);
            }
        }

        /// <summary>
        /// Converts one permission XML element into a security attribute for the type names listed
        /// below. It returns null for anything it does not handle, which makes ReadPermissionSet
        /// fall back to the XML form. The class value is cut at its first comma, so a class naming
        /// SecurityPermission followed by assembly details gives just the type name.
        /// </summary>
        private CustomAttribute ReadPermission(IExpression actionArgument, XmlElement element)
        {
            if (element.Name == "IPermission" || element.Name == "Permission")
            {
                XmlAttribute classAttribute = element.Attributes["class"];
                if (classAttribute != null)
                {
                    string[] typeFields = classAttribute.Value.Split(',');
                    string typeName = typeFields[0].Trim();
                    IMethodReference attribute = null;
                    System.Collections.ArrayList attributeArguments = new System.Collections.ArrayList(0);
                    if (element.Name == "IPermission")
                    {
                        switch (typeName)
                        {
                            case "System.Security.Permissions.SecurityPermission":
                                attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "SecurityPermissionAttribute");
                                attributeArguments.AddRange(this.ReadPermssionAttribute(attribute, element, "Flags"));
                                break;
                            case "System.Security.Permissions.HostProtectionPermission":
                                attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "HostProtectionAttribute");
                                attributeArguments.AddRange(this.ReadPermssionAttribute(attribute, element, "Resources"));
                                break;
                            case "System.Security.Permissions.ReflectionPermission":
                                attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "ReflectionPermissionAttribute");
                                attributeArguments.AddRange(this.ReadPermssionAttribute(attribute, element, "Flags"));
                                break;
                            case "System.Security.Permissions.StrongNameIdentityPermission":
                                attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "StrongNameIdentityPermissionAttribute");
                                XmlAttribute nameAttribute = element.Attributes["Name"];
                                if (nameAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Name", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(nameAttribute.Value)));
                                }
                                XmlAttribute versionAttribute = element.Attributes["AssemblyVersion"];
                                if (versionAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Version", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(versionAttribute.Value)));
                                }
                                XmlAttribute publicKeyAttribute = element.Attributes["PublicKeyBlob"];
                                if (publicKeyAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "PublicKey", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(publicKeyAttribute.Value)));
                                }
                                break;
                            case "System.Security.Permissions.EnvironmentPermission":
                                attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "EnvironmentPermissionAttribute");
                                XmlAttribute readAttribute = element.Attributes["Read"];
                                if (readAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Read", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(readAttribute.Value)));
                                }
                                XmlAttribute writeAttribute = element.Attributes["Write"];
                                if (writeAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Write", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(writeAttribute.Value)));
                                }
                                break;
                            case "System.Security.Permissions.RegistryPermission":
                                attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "RegistryPermissionAttribute");
                                XmlAttribute readRegAttribute = element.Attributes["Read"];
                                if (readRegAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Read", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(readRegAttribute.Value)));
                                }
                                XmlAttribute writeRegAttribute = element.Attributes["Write"];
                                if (writeRegAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Write", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(writeRegAttribute.Value)));
                                }
                                XmlAttribute createRegAttribute = element.Attributes["Create"];
                                if (createRegAttribute != null)
                                {
                                    attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Create", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(createRegAttribute.Value)));
                                }
                                break;
                            // A file permission is converted only when it is unrestricted;
                            // otherwise no attribute is chosen and null is returned.
                            case "System.Security.Permissions.FileIOPermission":
                                // System.Security.Permissions.FileIOPermissionAccess has complex not listed values.
                                XmlAttribute unrestrictedAttribute = element.Attributes["Unrestricted"];
                                if (unrestrictedAttribute != null && unrestrictedAttribute.Value == "true")
                                {
                                    attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "FileIOPermissionAttribute");
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    if (element.Name == "Permission")
                    {
                        switch (typeName)
                        {
                            case "System.Security.Permissions.PrincipalPermission":
                                if (element.Elements.Count == 1 && element.Elements[0].Name == "Identity")
                                {
                                    attribute = this.ReadSecurityAttributeConstructor("System.Security.Permissions", "PrincipalPermissionAttribute");
                                    XmlElement identityElement = element.Elements[0];
                                    XmlAttribute authenticatedAttribute = identityElement.Attributes["Authenticated"];
                                    if (authenticatedAttribute == null || authenticatedAttribute.Value == "false")
                                    {
                                        attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Authenticated", this.ReadElementTypeReference(ElementType.Boolean)), this.ReadLiteralExpression(true)));
                                    }
                                    XmlAttribute nameAttribute = identityElement.Attributes["Name"];
                                    if (nameAttribute != null)
                                    {
                                        attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Name", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(nameAttribute.Value)));
                                    }
                                    XmlAttribute roleAttribute = identityElement.Attributes["Role"];
                                    if (roleAttribute != null)
                                    {
                                        attributeArguments.Add(this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Role", this.ReadElementTypeReference(ElementType.String)), ReadLiteralExpression(roleAttribute.Value)));
                                    }
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // When Unrestricted is "true", only the action and Unrestricted = true are
                    // emitted and any other collected arguments are dropped; otherwise the action
                    // comes first, then the collected named arguments.
                    if (attribute != null)
                    {
                        XmlAttribute unrestrictedAttribute = element.Attributes["Unrestricted"];
                        if (unrestrictedAttribute != null && unrestrictedAttribute.Value == "true")
                        {
                            IExpression unrestrictedArgument = this.ReadMemberInitializerExpression(Module.CreatePropertyReference(attribute.DeclaringType, "Unrestricted", this.ReadElementTypeReference(ElementType.Boolean)), this.ReadLiteralExpression(true));
                            return new CustomAttribute(attribute, new IExpression[]{actionArgument, unrestrictedArgument});
                        }
                        else
                        {
                            IExpression[] attributeArgumentArray = new IExpression[attributeArguments.Count + 1];
                            attributeArgumentArray[0] = actionArgument;
                            attributeArguments.CopyTo(attributeArgumentArray, 1);

                            return new CustomAttribute(attribute, attributeArgumentArray);
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns a comma-separated XML attribute value into boolean named arguments, so "Assertion,
        /// Execution" gives Assertion = true and Execution = true; a missing attribute gives none.
        /// </summary>
        private System.Collections.ICollection ReadPermssionAttribute(IMethodReference constructor, XmlElement element, string attributeName)
        {
            XmlAttribute flagsAttribute = element.Attributes[attributeName];
            
            if (flagsAttribute != null)
            {
                string[] flagArray = flagsAttribute.Value.Split(',');                
                IExpression[] flags = new IExpression[flagArray.Length];                
                for (int index = 0; index < flagArray.Length; index++)
                {
                    string flag = flagArray[index].Trim();
                    IPropertyReference property = Module.CreatePropertyReference(constructor.DeclaringType, flag, this.ReadElementTypeReference(ElementType.Boolean));
                    flags[index] = this.ReadMemberInitializerExpression(property, this.ReadLiteralExpression(true));
                }
                return flags;
            }

            return new IExpression[0];
        }

        /// <summary>
        /// Security attribute constructors are synthesized on a core-library type with one
        /// SecurityAction parameter.
        /// </summary>
        private IMethodReference ReadSecurityAttributeConstructor(string namespaceName, string name)
        {
            IAssemblyReference securityAssembly = this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);
            TypeReference attributeType = new TypeReference(securityAssembly, namespaceName, name);
            return Module.CreateConstructorReference(attributeType, this.ReadElementTypeReference(ElementType.Void), new IType[]{this.GetKnownTypeReference(KnownTypeReference.SecurityAction)});
        }


        /// <summary>
        /// Resolves a TypeDefOrRef-style token. Zero gives null, and a TypeDef row out of range
        /// also gives null. A TypeSpec is parsed again on every call with the given generic
        /// contexts. Needs the declaration tables from DecodeMetaData.
        /// </summary>
        internal IType ReadTypeOrTypeReference(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            if (token != 0)
            {
                switch (token >> 24)
                {
                    case 0x02: // TypeDef
                        int rowIndex = (token & 0xFFFFFF) - 1;
                        if (rowIndex >= this.typeDeclarationTable.Length)
                            return null;
                        return this.typeDeclarationTable[rowIndex];
                    case 0x01: // TypeRef
                        return this.typeReferenceTable[(token & 0xFFFFFF) - 1];
                    case 0x1B: // TypeSpec
                        return this.ReadTypeSpecification(token, genericType, genericMethod);
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown type token '{0}'.", token.ToString("X8", CultureInfo.InvariantCulture)));
                }
            }

            return null;
        }
        
        /// <summary>
        /// MethodDef tokens map directly to declarations; MemberRef and MethodSpec tokens are
        /// resolved with the given generic contexts; zero gives null.
        /// </summary>
        private IMethodReference ReadMethodOrMethodReference(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            if (token != 0)
            {
                switch (token >> 24)
                {
                    case 0x06: // MethodDef
                        return this.methodDeclarationTable[(token & 0xFFFFFF) - 1];
                    case 0x0A: // MemberRef
                        return (IMethodReference)this.ReadMemberReference(token, genericType, genericMethod);
                    case 0x2B: // MethodSpec
                        return this.ReadMethodSpecification(token, genericType, genericMethod);
                    default:
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown method reference token '{0}'.", token.ToString("x8", CultureInfo.InvariantCulture)));
                }
            }

            return null;
        }

        /// <summary>
        /// A Field row out of range breaks out of the switch and returns null instead of throwing.
        /// </summary>
        private IFieldReference ReadFieldOrFieldReference(int token)
        {
            if (token != 0)
            {
                switch (token >> 24)
                {
                    case 0x04: // Field
                        int rowIndex = (token & 0xFFFFFF) - 1;
                        if (rowIndex < this.fieldDeclarationTable.Length)
                            return this.fieldDeclarationTable[rowIndex];
                        break;
                    case 0x0A: // MemberRef
                        return (IFieldReference)this.ReadMemberReference(token, null, null);
                    default:
                        throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown field reference token '{0}'.", token.ToString("x8", CultureInfo.InvariantCulture)));
                }
            }

            return null;
        }

        private IType ReadTypeSpecification(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int rowIndex = (token & 0xFFFFFF) - 1;
            int offset = this.typeSpecificationTable[rowIndex];
            ByteArrayReader reader = this.AllocateByteArrayReader(offset);
            IType result = this.ReadTypeSignature(reader, genericType, genericMethod);
            this.FreeByteArrayReader(reader);
            return result;
        }


        private IAssemblyReference GetKnownAssemblyReference(KnownAssemblyReference value)
        {
            string name = String.Empty;
            string alternateName = String.Empty;

            switch (value)
            {
                case KnownAssemblyReference.Mscorlib:
                    name = "mscorlib";
                    alternateName = "sscorlib";
                    break;
                case KnownAssemblyReference.System:
                    name = "System";
                    break;
            }
            int index = (int)value;
            if (this.knownAssemblyReferenceTable[index] == null && this.AssemblyReference != null)
            {
                if (this.AssemblyReference.Name == name || this.AssemblyReference.Name == alternateName)
                {
                    this.knownAssemblyReferenceTable[(int)value] = this.Assembly;
                }
            }

            if (this.knownAssemblyReferenceTable[index] == null)
            {
                for (int aindex = 0; aindex < this.AssemblyReferences.Count; aindex++)
                {
                    if (this.AssemblyReferences[aindex].Name == name || this.AssemblyReferences[aindex].Name == alternateName)
                    {
                        this.knownAssemblyReferenceTable[index] = this.AssemblyReferences[aindex];
                    }
                }
            }

            if (this.knownAssemblyReferenceTable[index] == null)
            {
                IAssemblyReference reference = new Reflector.CodeModel.Memory.AssemblyReference();
                reference.Context = this;
                reference.Name = name;
                reference.Version = new Version(0, 0, 0, 0);
                reference.Culture = string.Empty;
                reference.PublicKeyToken = new byte[] { 0xB7, 0x7A, 0x5C, 0x56, 0x19, 0x34, 0xE0, 0x89 }; // ECMA 335 - Section 6.2.1.3.
                this.knownAssemblyReferenceTable[index] = reference;
            }

            return this.knownAssemblyReferenceTable[index];
        }

        /// <summary>
        /// Built on first call with 85 slots indexed by the numeric ElementType value; values
        /// without an entry return null. Slots 0x1C and 0x51 both map to System.Object.
        /// </summary>
        private ITypeReference ReadElementTypeReference(ElementType elementType)
        {
            if (this.elementTypeReferenceTable == null)
            {
                IAssemblyReference mscorlibOrSscorlibAssembly = this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);
                this.elementTypeReferenceTable = new ITypeReference[85];
                this.elementTypeReferenceTable[0x01] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Void");
                this.elementTypeReferenceTable[0x02] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Boolean");
                this.elementTypeReferenceTable[0x03] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Char");
                this.elementTypeReferenceTable[0x04] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "SByte");
                this.elementTypeReferenceTable[0x05] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Byte");
                this.elementTypeReferenceTable[0x06] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Int16");
                this.elementTypeReferenceTable[0x07] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "UInt16");
                this.elementTypeReferenceTable[0x08] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Int32");
                this.elementTypeReferenceTable[0x09] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "UInt32");
                this.elementTypeReferenceTable[0x0A] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Int64");
                this.elementTypeReferenceTable[0x0B] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "UInt64");
                this.elementTypeReferenceTable[0x0C] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Single");
                this.elementTypeReferenceTable[0x0D] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Double");
                this.elementTypeReferenceTable[0x0E] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "String");
                this.elementTypeReferenceTable[0x16] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "TypedReference", true);
                this.elementTypeReferenceTable[0x18] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "IntPtr");
                this.elementTypeReferenceTable[0x19] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "UIntPtr");
                this.elementTypeReferenceTable[0x1C] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Object");
                this.elementTypeReferenceTable[0x50] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Type");
                this.elementTypeReferenceTable[0x51] = new TypeReference(mscorlibOrSscorlibAssembly, "System", "Object");
            }
            return this.elementTypeReferenceTable[(int)elementType];
        }

        /// <summary>
        /// Built on first call; the slot order follows KnownTypeReference, whose
        /// AssemblyReferenceFlags value maps to AssemblyNameFlags.
        /// </summary>
        private ITypeReference GetKnownTypeReference(KnownTypeReference value)
        {
            if (this.knownTypeReferenceTable == null)
            {
                IAssemblyReference mscorlibOrSscorlibRef = this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib);
                this.knownTypeReferenceTable = new ITypeReference[10];
                this.knownTypeReferenceTable[0x0] = new TypeReference(mscorlibOrSscorlibRef, "System.Runtime.InteropServices", "UnmanagedType", true);
                this.knownTypeReferenceTable[0x1] = new TypeReference(mscorlibOrSscorlibRef, "System.Runtime.InteropServices", "LayoutKind", true);
                this.knownTypeReferenceTable[0x2] = new TypeReference(mscorlibOrSscorlibRef, "System.Runtime.CompilerServices", "MethodImplOptions", true);
                this.knownTypeReferenceTable[0x3] = new TypeReference(mscorlibOrSscorlibRef, "System.Runtime.CompilerServices", "MethodCodeType", true);
                this.knownTypeReferenceTable[0x4] = new TypeReference(mscorlibOrSscorlibRef, "System.Security.Permissions", "SecurityAction", true);
                this.knownTypeReferenceTable[0x5] = new TypeReference(mscorlibOrSscorlibRef, "System.Configuration.Assemblies", "AssemblyHashAlgorigthm", true);
                this.knownTypeReferenceTable[0x6] = new TypeReference(mscorlibOrSscorlibRef, "System.Reflection", "AssemblyNameFlags", true);
                this.knownTypeReferenceTable[0x7] = new TypeReference(mscorlibOrSscorlibRef, "System.Runtime.InteropServices", "CallingConvention", true);
                this.knownTypeReferenceTable[0x8] = new TypeReference(mscorlibOrSscorlibRef, "System.Runtime.InteropServices", "CharSet", true);
                this.knownTypeReferenceTable[0x9] = new TypeReference(mscorlibOrSscorlibRef, "System.Runtime.InteropServices", "VarEnum", true);
            }
            return this.knownTypeReferenceTable[(int)value];
        }
        

        /// <summary>
        /// Only MemberRef tokens are range-checked, against the current MemberRef row count; tokens
        /// of any other table count as valid.
        /// </summary>
        private bool IsValidToken(int token)
        {
            int rowIndex = (token & 0xFFFFFF) - 1;
            switch (token >> 24)
            {
                case 0x0A: // MemberRef
                    if (rowIndex >= this.tableReader[TableType.MemberRef].Count)
                        return false;
                    break;
            }
            return true;
        }

        /// <summary>
        /// A zero scope means the owning assembly. ModuleRef, TypeRef and AssemblyRef scopes are
        /// range-checked and give null when out of range, a Module scope gives this module, and
        /// anything else throws.
        /// </summary>
        private object ReadResolutionScope(int token)
        {
            if (token != 0)
            {
                int rowIndex = (token & 0xFFFFFF) - 1;
                switch (token >> 24)
                {
                    case 0x1A: // ModuleRef
                        IModuleReferenceCollection moduleReferences = this.ModuleReferences;
                        if (rowIndex >= 0 && rowIndex < moduleReferences.Count)
                            return moduleReferences[rowIndex];
                        return null;
                    case 0x00: // Module
                        return this;
                    case 0x01: // TypeRef
                        if (rowIndex >= 0 && rowIndex < this.typeReferenceTable.Length)
                            return this.typeReferenceTable[rowIndex];
                        return null;
                    case 0x23: // AssemblyRef
                        IAssemblyReferenceCollection assemblyReferences = this.AssemblyReferences;
                        if (rowIndex >= 0 && rowIndex < assemblyReferences.Count)
                            return assemblyReferences[rowIndex];
                        return null;
                    default:
                        throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Invalid resolution scope token '{0}'.", token.ToString("x8", CultureInfo.InvariantCulture)));
                }
            }
            return this.Assembly;
        }

        /// <summary>
        /// Resolves a token from any table this class handles. A StandAloneSig token is parsed as a
        /// function pointer signature from its blob.
        /// </summary>
        internal object ReadToken(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            switch (token >> 24)
            {
                case 0x01: // TypeRef
                case 0x02: // TypeDef
                case 0x1B: // TypeSpec
                    return this.ReadTypeOrTypeReference(token, genericType, genericMethod);
                case 0x06: // MethodDef
                case 0x2B: // MethodSpec
                    return this.ReadMethodOrMethodReference(token, genericType, genericMethod);
                case 0x04: // Field
                    return this.ReadFieldOrFieldReference(token);
                case 0x0A: // MemberRef
                    return this.ReadMemberReference(token, genericType, genericMethod);
                case 0x11: // StandAloneSig            
                    ByteArrayReader reader = this.AllocateByteArrayReader(this.localVariableSignatureTable[(token & 0xFFFFFF) - 1]);
                    IType type = this.ReadFunctionPointer(reader, genericType, genericMethod);
                    this.FreeByteArrayReader(reader);
                    return type;
                default:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Token '{0}' cannot be resolved.", token.ToString("X8", CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// A MemberRef is cached by row only when it is resolved without generic contexts, so one
        /// row can yield different references under different contexts. A MethodDef parent yields a
        /// reference on that method's declaring type, and a Field parent returns the field
        /// declaration itself. An out-of-range parent of either kind falls back to the first
        /// TypeDef row.
        /// </summary>
        internal IMemberReference ReadMemberReference(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int memberReferenceRowIndex = (token & 0xFFFFFF) - 1;
            
            if (genericMethod == null && genericType == null && this.memberReferenceTable[memberReferenceRowIndex] != null)
                return this.memberReferenceTable[memberReferenceRowIndex];

            Table memberRefTable = this.tableReader[TableType.MemberRef];
            memberRefTable.Position = memberReferenceRowIndex;
            int classToken = memberRefTable.ReadCodedToken(71); // MemberRefParent
            int name = memberRefTable.ReadString();
            int signatureOffset = memberRefTable.ReadByteArray();
            string memberName = this.GetString(name);

            switch (classToken >> 24)
            {
                case 0x06: // MethodDef
                    int rowIndex = (classToken & 0xFFFFFF) - 1;
                    if (rowIndex < this.methodDeclarationTable.Length)
                    {
                        IMethodDeclaration methodDeclaration = this.methodDeclarationTable[rowIndex];
                        MethodReference methodReference = new MethodReference(this, token, methodDeclaration.DeclaringType, memberName, signatureOffset, genericType, genericMethod);                        
                        return methodReference;
                    }
                    classToken = 0x02000001;
                    break;
                case 0x04: // Field
                    int tindex = (classToken & 0xFFFFFF) - 1;
                    if (tindex < this.fieldDeclarationTable.Length)
                        return this.fieldDeclarationTable[tindex];
                    classToken = 0x02000001;
                    break;
            }

            byte signature = ByteBlockReader.ReadSignature(this.blobHeap, signatureOffset);
            IMemberReference memberReference = null;
            // Signature kinds 0 and 5 are read as methods and 6 as a field; any other kind throws.
            switch (signature & 0xF)
            {
                case 0x0:
                case 0x5:
                    IType declaringType = this.ReadTypeOrTypeReference(classToken, genericType, genericMethod);
                    memberReference = this.ReadMethodReference(declaringType, token, memberName, signatureOffset, genericType, genericMethod);

                    // With both contexts present, the context-free form is cached too, built on
                    // the open generic type when the parent is an instance; the call itself still
                    // returns the context-bound reference.
                    if (genericMethod != null && genericType != null)
                    {
                        ITypeReference declaringTypeReference = declaringType as ITypeReference;
                        if (declaringTypeReference != null)
                        {
                            if (declaringTypeReference.GenericType != null)
                            {
                                memberReferenceTable[memberReferenceRowIndex] = new MethodReference(this, token, declaringTypeReference.GenericType, memberName, signatureOffset, null, null);
                            }
                            else
                            {
                                memberReferenceTable[memberReferenceRowIndex] = memberReference;
                            }
                        }
                    }

                    break;
                case 0x6:
                    IType parentType = this.ReadTypeOrTypeReference(classToken, genericType, genericMethod);
                    memberReference = new FieldReference(this, token, parentType, memberName, signatureOffset, genericType, genericMethod);

                    if (genericMethod != null && genericType != null)
                    {
                        ITypeReference parentTypeReference = parentType as ITypeReference;
                        if (parentTypeReference != null)
                        {
                            if (parentTypeReference.GenericType != null)
                            {
                                memberReferenceTable[memberReferenceRowIndex] = new FieldReference(this, token, parentTypeReference.GenericType, memberName, signatureOffset, null, null);
                            }
                            else
                            {
                                memberReferenceTable[memberReferenceRowIndex] = memberReference;
                            }
                        }
                    }

                    break;
                default:
                    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown member reference signature '{0}'.", signature.ToString("X2", CultureInfo.InvariantCulture)));
            }


            // If we dont have any generic argument provider (provider is declaring type, declaring method (MethodReference)...) we should cache where generic version of the member (token, name, signature)
            if (genericMethod == null && genericType == null)
            {
                memberReferenceTable[memberReferenceRowIndex] = memberReference;
            }

            return memberReference;
        }

        /// <summary>
        /// A parameterless constructor of
        /// System.Runtime.CompilerServices.RequiredAttributeAttribute is given one System.Type
        /// parameter, so it matches a constructor that takes a type.
        /// </summary>
        private IMethodReference ReadMethodReference(IType declaringType, int token, string name, int signature, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            MethodReference reference = new MethodReference(this, token, declaringType, name, signature, genericType, genericMethod);
            if (reference.Name == ".ctor" && reference.Parameters.Count == 0)
            {
                ITypeReference declaringTypeReference = reference.DeclaringType as ITypeReference;
                if (declaringTypeReference != null)
                {
                    if (declaringTypeReference.Namespace == "System.Runtime.CompilerServices" && declaringTypeReference.Name == "RequiredAttributeAttribute")
                    {
                        reference.AddParameter(this.ReadElementTypeReference(ElementType.Type));
                    }
                }
            }
            return reference;
        }

        /// <summary>
        /// The instantiation blob must start with 0x0A. When the generic method is itself an
        /// instance, its GenericMethod is used, so the result always points at the open method,
        /// with the arguments read from the blob.
        /// </summary>
        private IMethodReference ReadMethodSpecification(int token, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int rowIndex = (token & 0xFFFFFF) - 1;
            ByteArrayReader reader = this.AllocateByteArrayReader(this.methodSpecificationInstantiationTable[rowIndex]);
            byte prolog = reader.ReadByte();
            if (prolog != 0x0A)
            {
                throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown method specification signature '{0}'.", prolog.ToString(CultureInfo.InvariantCulture)));
            }
            IMethodReference genericMethodReference = this.ReadMethodOrMethodReference(this.methodSpecificationMethodTable[rowIndex], genericType, genericMethod);
            
            IMethodReference parentMethod = genericMethodReference.GenericMethod;
            if (parentMethod == null)
                parentMethod = genericMethodReference;
            
            IMethodReference result = new Reflector.CodeModel.Memory.MethodInstanceReference();
            result.DeclaringType = genericMethodReference.DeclaringType;
            result.GenericMethod = parentMethod;
            result.GenericArguments.AddRange(this.ReadTypeSignatureList(reader, genericType, genericMethod));
            
            this.FreeByteArrayReader(reader);
            return result;
        }

        /// <summary>
        /// True only for a TypeRef to System.Enum; a TypeDef base is never treated as an
        /// enumeration. This reads the TypeRef table directly, so it works only while that table
        /// still exists, as during construction.
        /// </summary>
        private bool IsEnumerationType(int token)
        {
            int tableType = token >> 24;
            int rowIndex = (token & 0xFFFFFF) - 1;

            if (tableType == TableType.TypeRef)
            {
                Table typeRefTable = this.tableReader[TableType.TypeRef];
                typeRefTable.Position = rowIndex;
                typeRefTable.ReadCodedToken(68); // ResolutionScope
                string typeName = this.GetString(typeRefTable.ReadString());
                string typeNamespace = this.GetString(typeRefTable.ReadString());

                if (typeName == "Enum" && typeNamespace == "System")
                    return true;
            }

            return false;
        }

        /// <summary>
        /// For an enum TypeDef, finds the field named "value__" and returns a reader over its
        /// signature just past the field-signature header, so the next read is the underlying
        /// element type. The field range ends at the next TypeDef row's field list, or at the Field
        /// count for the last row. Returns null for non-enums.
        /// </summary>
        private ByteArrayReader GetUnderlyingEnumerationTypeSignature(int token)
        {
            int rowIndex = (token & 0xFFFFFF) - 1;

            Table typeDefTable = this.tableReader[TableType.TypeDef];
            typeDefTable.Position = rowIndex;
            typeDefTable.ReadUInt32();
            this.GetString(typeDefTable.ReadString());
            typeDefTable.ReadString();
            int baseType = typeDefTable.ReadCodedToken(64); // TypeDefOrRef
            int fieldStart = (typeDefTable.ReadToken(TableType.Field) & 0xFFFFFF) - 1;
            typeDefTable.ReadToken(TableType.Method);

            if (IsEnumerationType(baseType))
            {
                Table fieldTable = this.tableReader[TableType.Field];
                int fieldCount = fieldTable.Count;

                // The next row's columns are read straight after the current row, relying on the
                // table cursor having moved to it.
                if (rowIndex < typeDefTable.Count - 1)
                {
                    typeDefTable.ReadUInt32();
                    typeDefTable.ReadString();
                    typeDefTable.ReadString();
                    typeDefTable.ReadCodedToken(64); // TypeDefOrRef
                    fieldCount = (typeDefTable.ReadToken(TableType.Field) & 0xFFFFFF) - 1;
                    typeDefTable.ReadToken(TableType.Method);
                }

                for (int index = fieldStart; index < fieldCount; index++)
                {
                    fieldTable.Position = index;
                    fieldTable.ReadUInt16();
                    string name = this.GetString(fieldTable.ReadString());
                    int signature = fieldTable.ReadByteArray();
                    if (name == "value__")
                    {
                        ByteArrayReader signatureReader = new ByteArrayReader(this.GetByteArray(signature));
                        if ((signatureReader.ReadCompressedInt32() & 0xF) == 0x6)
                            return signatureReader;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the byte size of a field type: 8, 4, 2 or 1 for fixed-size primitives. A value
        /// type or class defined in this module uses its ClassLayout size, or else its enum
        /// underlying type. Modifiers are skipped and anything else gives 0.
        /// </summary>
        private int ReadElementTypeSize(ByteArrayReader reader, int[] classSizeTable)
        {
            ElementType elementType = (ElementType)reader.ReadCompressedInt32();
            switch (elementType)
            {
                case ElementType.ValueType:
                case ElementType.Class:
                    int etoken = reader.ReadCompressedInt32();
                    if (etoken != 0)
                    {
                        // A TypeDefOrRef coded index keeps the table tag in its low two bits and
                        // the 1-based row above them, so 0x0C means tag 0, row 3, index 2.
                        int[] tableTypes = TableType.GetCodedTokenList(64); // TypeDefOrRef
                        int tableType = tableTypes[etoken & 0x3];
                        int eindex = (etoken >> 2) - 1;
                        
                        if (tableType == TableType.TypeDef)
                        {
                            int classSize = classSizeTable[eindex];
                            if (classSize != 0)
                                return classSize;

                            ByteArrayReader classReader = this.GetUnderlyingEnumerationTypeSignature(0x02000000 | (eindex + 1));
                            if (classReader != null)
                                return this.ReadElementTypeSize(classReader, classSizeTable);
                        }
                    }
                    break;
                case ElementType.Int64:
                case ElementType.UInt64:
                case ElementType.Double:
                    return 8;
                case ElementType.Int32:
                case ElementType.UInt32:
                case ElementType.Single:
                    return 4;
                case ElementType.Char:
                case ElementType.Int16:
                case ElementType.UInt16:
                    return 2;
                case ElementType.SByte:
                case ElementType.Byte:
                    return 1;
                case ElementType.RequiredModifier:
                case ElementType.OptionalModifier:
                    reader.ReadCompressedInt32();
                    return this.ReadElementTypeSize(reader, classSizeTable);
                case ElementType.String:
                    return 0;
            }

            return 0;
        }

        /// <summary>
        /// Same as the overload below, except that a pinned modifier anywhere in the type throws.
        /// </summary>
        internal IType ReadTypeSignature(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            bool pinned = false;
            IType result = this.ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
            if (pinned)
                throw new NotSupportedException("Type signature contains 'pinned' modifier.");
            return result;
        }

        /// <summary>
        /// Recursive-descent parser for one type in a signature blob, reading one element-type code
        /// and then whatever that element needs.
        /// </summary>
        internal IType ReadTypeSignature(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod, ref bool pinned)
        {
            ElementType elementType = (ElementType)reader.ReadCompressedInt32();
            switch (elementType)
            {
                case ElementType.End:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unexpected 'end' in type signature."));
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
                    return this.ReadElementTypeReference(elementType);
                case ElementType.Pointer:
                    IPointerType pointerType = new Reflector.CodeModel.Memory.PointerType();
                    // Pointer, by-reference, array and modifier types parse their element type
                    // recursively, and share the pinned flag with their caller.
                    pointerType.ElementType = this.ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return pointerType;
                case ElementType.ByReference:
                    IReferenceType referenceType = new Reflector.CodeModel.Memory.ReferenceType();
                    referenceType.ElementType = this.ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return referenceType;
                case ElementType.ValueType:
                    ITypeReference valueType = (ITypeReference)this.DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    valueType.ValueType = true;
                    return valueType;
                case ElementType.Class:
                    ITypeReference classType = (ITypeReference)this.DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    classType.ValueType = false;
                    return classType;
                case ElementType.SzArray:
                    return new ArrayType(this.ReadTypeSignature(reader, genericType, genericMethod, ref pinned));
                case ElementType.Array:
                    return this.ReadArrayType(reader, genericType, genericMethod);
                case ElementType.FunctionPointer:
                    return this.ReadFunctionPointer(reader, genericType, genericMethod);
                case ElementType.RequiredModifier:
                    IRequiredModifier requiredModifiers = new Reflector.CodeModel.Memory.RequiredModifier();
                    requiredModifiers.Modifier = this.DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    requiredModifiers.ElementType = this.ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return requiredModifiers;
                case ElementType.OptionalModifier:
                    IOptionalModifier optionalModifiers = new Reflector.CodeModel.Memory.OptionalModifier();
                    optionalModifiers.Modifier = this.DecodeTypeOrTypeReference(reader, genericType, genericMethod);
                    optionalModifiers.ElementType = this.ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                    return optionalModifiers;
                // A sentinel yields null rather than a type.
                case ElementType.Sentinel:
                    return null;
                case ElementType.Pinned:
                    pinned = true;
                    return this.ReadTypeSignature(reader, genericType, genericMethod, ref pinned);
                // Generic parameters are positional references owned by the supplied type or
                // method context.
                case ElementType.TypeParameter:
                    IGenericArgument classGenericArgument = new Reflector.CodeModel.Memory.GenericArgument();
                    classGenericArgument.Owner = genericType;
                    classGenericArgument.Position = reader.ReadCompressedInt32();
                    return classGenericArgument;
                case ElementType.MethodParameter:
                    IGenericArgument methodGenericArgument = new Reflector.CodeModel.Memory.GenericArgument();
                    methodGenericArgument.Owner = genericMethod;
                    methodGenericArgument.Position = reader.ReadCompressedInt32();
                    return methodGenericArgument;
                case ElementType.GenericTypeInstance:
                    return this.ReadTypeInstanceReference(reader, genericType, genericMethod);
                // This element carries a serialized type name rather than a token.
                case ElementType.Enumeration:
                    return this.ReadTypeFullyQualifiedName(reader);
                default:
                    throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unknown type signature element '{0}'.", elementType));
            }
        }

        /// <summary>
        /// Reads a bounded count, then that many types.
        /// </summary>
        private IType[] ReadTypeSignatureList(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int argumentCount = this.ReadSignatureCount(reader);
            IType[] arguments = new IType[argumentCount];
            for (int index = 0; index < argumentCount; index++)
            {
                arguments[index] = this.ReadTypeSignature(reader, genericType, genericMethod);
            }
            return arguments;
        }

        /// <summary>
        /// A generic instance is its generic type followed by a counted list of type arguments.
        /// </summary>
        private IType ReadTypeInstanceReference(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            ITypeReference result = new Reflector.CodeModel.Memory.TypeInstanceReference();
            result.GenericType = (ITypeReference)this.ReadTypeSignature(reader, genericType, genericMethod);
            result.GenericArguments.AddRange(this.ReadTypeSignatureList(reader, genericType, genericMethod));
            return result;
        }

        /// <summary>
        /// A negative length yields null; trailing NUL characters are trimmed before parsing.
        /// </summary>
        internal IType ReadTypeFullyQualifiedName(ByteArrayReader reader)
        {
            int count = reader.ReadCompressedInt32();
            if (count < 0)
                return null;

            string fullyQualifiedName = reader.ReadString(count);
            fullyQualifiedName = fullyQualifiedName.TrimEnd(new char[]{'\0'});

            return this.ReadTypeFullyQualifiedName(fullyQualifiedName);
        }

        /// <summary>
        /// Splits "Type, Assembly" at the first comma outside brackets and skips spaces after it,
        /// so "System.Int32, mscorlib" gives "System.Int32" and "mscorlib". A comma at index 0 is
        /// not treated as a split.
        /// </summary>
        private IType ReadTypeFullyQualifiedName(string fullyQualifiedName)
        {
            string typeName = fullyQualifiedName;
            string assemblyReference = null;
            if (typeName != null)
            {
                int index = this.IndexOfCharOutsideBrackets(fullyQualifiedName, ',');
                if (index > 0)
                {
                    int sindex = 1;
                    while (((index + sindex) < fullyQualifiedName.Length) && fullyQualifiedName[index + sindex] == ' ')
                    {
                        sindex++;
                    }
                    typeName = fullyQualifiedName.Substring(0, index);
                    assemblyReference = fullyQualifiedName.Substring(index + sindex);
                }

                return this.ReadTypeFullyQualifiedName(typeName, assemblyReference);
            }

            return null;
        }

        /// <summary>
        /// Splits the name at its first '[' into a root type and a bracket suffix.
        /// "List`1[[System.Int32, mscorlib]]" gives root "List`1" and suffix "[System.Int32,
        /// mscorlib]]".
        /// </summary>
        private IType ReadTypeFullyQualifiedName(string typeName, string assemblyReference)
        {
            int length = typeName.Length;

            int start = typeName.IndexOf('[', 0, length);
            if (start == -1)
            {
                start = typeName.IndexOf(',', 0, length);
                if (start == -1)
                    start = length;
            }

            IType rootType = this.ReadTypeFullyQualifiedNameIntern(typeName.Substring(0, start), assemblyReference);
            if (rootType == null || start >= typeName.Length)
                return rootType;
            else if (typeName[start] != '[')
                throw new InvalidOperationException();
            else
                return this.ReadTypeFullyQualifiedNameBracket(typeName.Substring(start + 1, typeName.Length - 1 - start), rootType);
        }

        /// <summary>
        /// Resolves a name with no bracket part: trailing '*' or '&amp;' wrap the rest as pointer
        /// or reference; a '+' splits off a nested type; a backtick or '!' suffix gives the generic
        /// arity. Then the name is looked up among this module's types, the core references, or the
        /// given assembly.
        /// </summary>
        private IType ReadTypeFullyQualifiedNameIntern(string typeName, string assemblyReference)
        {
            if (typeName.EndsWith("*"))
            {
                IPointerType pointerType = new Reflector.CodeModel.Memory.PointerType();
                pointerType.ElementType = this.ReadTypeFullyQualifiedName(typeName.Substring(0, typeName.Length - 1), assemblyReference);
                return pointerType;
            }
            else if (typeName.EndsWith("&"))
            {
                IReferenceType referenceType = new Reflector.CodeModel.Memory.ReferenceType();
                referenceType.ElementType = this.ReadTypeFullyQualifiedName(typeName.Substring(0, typeName.Length - 1), assemblyReference);
                return referenceType;
            }

            string nestedName = null;
            int lastPlus = typeName.LastIndexOf('+');
            if (lastPlus > 0)
            {
                nestedName = typeName.Substring(lastPlus + 1);
                typeName = typeName.Substring(0, lastPlus);
                // "Outer+Inner" becomes a reference named "Inner" with an empty namespace, owned
                // by the reference parsed for "Outer".
                ITypeReference declaringType = (ITypeReference)this.ReadTypeFullyQualifiedName(typeName, assemblyReference);
                return new TypeReference(declaringType, string.Empty, nestedName);
            }

            int genericArguments = 0;
            int lastIndex = typeName.LastIndexOf('`'); // ECMA 335 - Section II.9.4.
            if (lastIndex == -1)
                lastIndex = typeName.LastIndexOf('!');
            if (lastIndex != -1)
            {
                try
                {
                    // A non-numeric suffix leaves the name unchanged with arity 0; "List`1" gives
                    // name "List" and arity 1, and fullName keeps "List`1".
                    genericArguments = int.Parse(typeName.Substring(lastIndex + 1), CultureInfo.InvariantCulture);
                    typeName = typeName.Substring(0, lastIndex);
                }
                catch (FormatException) { }
            }

            string namespaceName;
            string name;
            string fullName;
            int size = typeName.LastIndexOf('.');
            if (size > 0)
            {
                namespaceName = typeName.Substring(0, size);
                name = typeName.Substring(size + 1);
                fullName = genericArguments == 0 ? name : name + '`' + (genericArguments).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                namespaceName = string.Empty;
                name = typeName;
                fullName = genericArguments == 0 ? name : name + '`' + (genericArguments).ToString(CultureInfo.InvariantCulture);
            }

            // Without an assembly, own top-level types matching name, namespace and arity come
            // first, then core-library references, and finally a new reference in the core
            // library.
            if (assemblyReference == null)
            {
                ITypeDeclarationCollection types = this.Types;
                for (int index = 0; index < types.Count; index++)
                {
                    ITypeDeclaration declaration = types[index];
                    if (name == declaration.Name && namespaceName == declaration.Namespace && genericArguments == declaration.GenericArguments.Count)
                        return declaration;
                }

                ITypeReference reference = this.GetCoreTypeReference(namespaceName, name);
                if (reference != null)
                {
                    return reference;
                }

                return new TypeReference(this.GetKnownAssemblyReference(KnownAssemblyReference.Mscorlib), namespaceName, fullName);
            }
            else
            {
                IAssemblyReferenceCollection references = this.AssemblyReferences;
                for (int aindex = 0; aindex < references.Count; aindex++)
                {
                    this.DecodeMetaData();
                    IAssemblyReference assemblyRef = references[aindex];
                    // An AssemblyRef matches on its display string or its bare name; an existing
                    // TypeRef from it is reused when name, namespace and arity agree, otherwise a
                    // new one is made. An unmatched name is parsed into a new assembly reference.
                    if (assemblyReference == assemblyRef.ToString() || assemblyReference == assemblyRef.Name)
                    {
                        for (int tindex = 0; tindex < this.typeReferenceTable.Length; tindex++)
                        {
                            ITypeReference reference = this.typeReferenceTable[tindex];
                            if (reference.Owner == assemblyRef)
                                if (reference.Name == name && reference.Namespace == namespaceName && genericArguments == reference.GenericArguments.Count)
                                    return reference;
                        }

                        return new TypeReference(assemblyRef, namespaceName, fullName);
                    }
                }

                return new TypeReference(this.ParseAssemblyReference(assemblyReference), namespaceName, fullName);
            }
        }

        /// <summary>
        /// Parses what follows the root's first '['. "]" gives an array of the root, and "][]"
        /// recurses to give an array of arrays. Forms starting with '*' or ',' always throw.
        /// Anything else is a list of generic arguments: "[System.Int32, mscorlib]]" has its outer
        /// brackets removed and yields one argument.
        /// </summary>
        private IType ReadTypeFullyQualifiedNameBracket(string typeName, IType rootType)
        {
            if (typeName.Length == 0)
                throw new ArgumentException("Empty type name.", "typeName");
            if (typeName[0] == ']')
            {
                if (typeName.Length == 1)
                    return new ArrayType(rootType);
                if ((typeName[1] == '[') && (typeName.Length > 2))
                    return this.ReadTypeFullyQualifiedNameBracket(typeName.Substring(2), new ArrayType(rootType));
                else
                    throw new InvalidOperationException();
            }
            else if (typeName[0] == '*')
            {
                if (typeName.Length > 1 && typeName[1] == ']')
                {
                    if (typeName.Length == 2)
                        throw new NotSupportedException();
                    if (typeName[2] == '[' && typeName.Length > 3)
                        throw new NotSupportedException();
                }
                throw new InvalidOperationException();
            }
            else if (typeName[0] == ',')
            {
                int count = 1;
                while (count < typeName.Length && typeName[count] == ',')
                {
                    count++;
                }
                if (count < typeName.Length && typeName[count] == ']')
                {
                    if (typeName.Length == count + 1)
                    {
                        throw new InvalidOperationException();
                    }
                    if (typeName[count + 1] == '[' && typeName.Length > count + 2)
                    {
                        throw new NotSupportedException();
                    }
                }
                throw new InvalidOperationException();
            }
            else
            {
                int start = 0;
                if (typeName[0] == '[')
                {
                    start = 1;
                }
                System.Collections.ArrayList typeArguments = new System.Collections.ArrayList();
                // Splits top-level commas one argument at a time, removing one leading '[' per
                // argument; the last argument also loses its closing brackets through the length
                // arithmetic.
                for (int ciIndex = this.IndexOfCharOutsideBrackets(typeName, ','); ciIndex > 1; ciIndex = this.IndexOfCharOutsideBrackets(typeName, ','))
                {
                    typeArguments.Add(this.ReadTypeFullyQualifiedName(typeName.Substring(start, ciIndex - start)));
                    typeName = typeName.Substring(ciIndex + 1);
                    start = (typeName[0] == '[' ? 1 : 0);
                }
                typeArguments.Add(this.ReadTypeFullyQualifiedName(typeName.Substring(start, typeName.Length - 1 - (start * 2))));
                ITypeReference result = new Reflector.CodeModel.Memory.TypeInstanceReference();
                result.GenericType = (ITypeReference)rootType;
                result.GenericArguments.AddRange(typeArguments);
                return result;
            }
        }

        private IAssemblyReference ParseAssemblyReference(string value)
        {
            IAssemblyReference reference = new Reflector.CodeModel.Memory.AssemblyReference();
            reference.Context = this;
            string[] fields = value.Split(',');
            foreach (string field in fields)
            {
                string argument = field.Trim();
                string attributeName = string.Empty;
                string attributeValue = argument;
                int attributeValueIndex = argument.IndexOf("=");
                if (attributeValueIndex != -1)
                {
                    attributeName = argument.Substring(0, attributeValueIndex);
                    attributeValue = argument.Substring(attributeValueIndex + 1);
                }
                switch (attributeName.ToLower(CultureInfo.InvariantCulture))
                {
                    case "":
                        reference.Name = attributeValue;
                        break;
                    case "version":
                        reference.Version = new Version(attributeValue);
                        break;
                    case "culture":
                        reference.Culture = attributeValue == "neutral" ? string.Empty : attributeValue;
                        break;
                    case "publickeytoken":
                        if (attributeValue != null && attributeValue != "null")
                        {
                            byte[] publicKeyToken = Module.ParseByteArray(attributeValue);
                            reference.PublicKeyToken = publicKeyToken;
                        }
                        break;
                    case "publickey":
                        if (attributeValue != null && attributeValue != "null")
                        {
                            byte[] publicKey = Module.ParseByteArray(attributeValue);
                            reference.PublicKey = publicKey;
                        }
                        break;
                    case "retargetable":
                        if (attributeValue.ToLower(CultureInfo.InvariantCulture) == "yes")
                        {
                            reference.Retargetable = true;
                        }
                        break;
                    default:
                        if (attributeName.Length == 0)
                        {
                            reference.Name = attributeValue;
                        }
                        else
                        {
                            throw new NotSupportedException(String.Format("Unknown attribute '{0}' in module '{1}' in assembly name '{2}'.", attributeName, this.name, value));
                        }
                        break;
                }
            }
            return reference;
        }

        /// <summary>
        /// Parses hex digit pairs, so "0a1B" gives 0x0A, 0x1B; an odd trailing digit is ignored and
        /// a non-hex digit throws.
        /// </summary>
        private static byte[] ParseByteArray(string value)
        {
            int valueIndex = 0;
            byte[] result = new byte[value.Length / 2];
            for (int index = 0; index < result.Length; index++)
            {
                string stringValue = new string(new char[]{value[valueIndex++], value[valueIndex++]});
                result[index] = Byte.Parse(stringValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return result;
        }

        /// <summary>
        /// Returns the first index of the character at nesting depth zero for both square and angle
        /// brackets, or -1 when there is none or the string is null.
        /// </summary>
        private int IndexOfCharOutsideBrackets(string fullyQualifiedName, char value)
        {
            int brackets = 0;
            int ltgt = 0;
            int length = (fullyQualifiedName == null ? 0 : fullyQualifiedName.Length);
            for (int index = 0; index < length; index++)
            {
                char ch = fullyQualifiedName[index];
                if (ch == '[')
                {
                    brackets = brackets + 1;
                }
                else if (ch == ']')
                {
                    brackets = brackets - 1;
                }
                else if (ch == '<')
                {
                    ltgt = ltgt + 1;
                }
                else if (ch == '>')
                {
                    ltgt = ltgt - 1;
                }
                else if (ch == value && brackets <= 0 && ltgt <= 0)
                {
                    return index;
                }
            }

            return -1;
        }


        /// <summary>
        /// Reads an array shape: element type, rank, a counted list of sizes and a counted list of
        /// lower bounds. A lower bound keeps its sign in the low bit, so 5 decodes to -2.
        /// </summary>
        private IType ReadArrayType(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            IType elementType = this.ReadTypeSignature(reader, genericType, genericMethod);
            int rank = this.ReadSignatureCount(reader);
            int[] sizes = new int[this.ReadSignatureCount(reader)];
            for (int index = 0; index < sizes.Length; index++)
            {
                sizes[index] = reader.ReadCompressedInt32();
            }

            int[] lowerBounds = new int[this.ReadSignatureCount(reader)];
            for (int index = 0; index < lowerBounds.Length; index++)
            {
                int lowerBoundValue = reader.ReadCompressedInt32();
                lowerBounds[index] = lowerBoundValue >> 1;
                if ((lowerBoundValue & 0x1) != 0)
                    lowerBounds[index] = -lowerBounds[index];
            }

            IArrayDimension[] dimensions = new IArrayDimension[rank];
            // Each dimension gets UpperBound = LowerBound + size - 1. A missing lower bound is
            // stored as -1 and the upper bound is then size - 1, and a missing size gives an upper
            // bound of -1.
            for (int index = 0; index < rank; index++)
            {
                // Lower bound can be omitted which indicate a lower bound of zero.
                int lowerBound = (index < lowerBounds.Length ? lowerBounds[index] : -1);

                // Upper bound can be omitted in the signature 
                int upperBound = 0;
                if (index < sizes.Length)
                {
                    upperBound = (lowerBound != -1) ? lowerBound + sizes[index] : sizes[index];
                }

                IArrayDimension dimension = new Reflector.CodeModel.Memory.ArrayDimension();
                dimension.LowerBound = lowerBound;
                dimension.UpperBound = upperBound - 1;
                dimensions[index] = dimension;
            }

            return new ArrayType(elementType, dimensions);
        }

        /// <summary>
        /// The low nibble of the first byte is the calling convention and must be at most 5; bit
        /// 0x20 sets HasThis and 0x40 ExplicitThis; then come the parameter count, the return type
        /// and the parameters.
        /// </summary>
        private IType ReadFunctionPointer(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            IFunctionPointer result = new Reflector.CodeModel.Memory.FunctionPointer();
            int conventionMask = reader.ReadCompressedInt32();
            if ((conventionMask & 0xF) <= 0x5)
            {
                result.HasThis = ((conventionMask & 0x20) != 0);
                result.ExplicitThis = ((conventionMask & 0x40) != 0);
                result.CallingConvention = (MethodCallingConvention)(conventionMask & 0xF);
                int parameterCount = this.ReadSignatureCount(reader);
                result.ReturnType = new MethodReturnType(this.ReadTypeSignature(reader, genericType, genericMethod));
                IParameterDeclaration[] parameters = new IParameterDeclaration[parameterCount];
                for (int index = 0; index < parameterCount; index++)
                {
                    parameters[index] = new Reflector.CodeModel.Memory.ParameterDeclaration();
                    parameters[index].ParameterType = this.ReadTypeSignature(reader, genericType, genericMethod);
                }
                result.Parameters.AddRange(parameters);
                return result;
            }

            throw new NotSupportedException("Malformed function pointer signature.");
        }

        /// <summary>
        /// A count larger than the whole blob heap cannot be genuine, so it throws before any array
        /// of that size is allocated.
        /// </summary>
        private int ReadSignatureCount(ByteArrayReader reader)
        {
            int count = reader.ReadCompressedInt32();
            int limit = (this.blobHeap != null) ? this.blobHeap.Length : 0;
            if (count < 0 || count > limit)
                throw new InvalidOperationException("Signature count exceeds the metadata blob size.");
            return count;
        }

        /// <summary>
        /// Expands a compressed TypeDefOrRef coded index into a full token: the low two bits choose
        /// the table and the rest is the row, so 0x49 gives tag 1 and row 0x12.
        /// </summary>
        private ITypeReference DecodeTypeOrTypeReference(ByteArrayReader reader, IGenericArgumentProvider genericType, IGenericArgumentProvider genericMethod)
        {
            int token = reader.ReadCompressedInt32();
            if (token != 0)
            {
                int[] tables = TableType.GetCodedTokenList(64); // TypeDefOrRef
                int table = tables[token & 0x3] << 24;
                int index = token >> 2;
                return (ITypeReference)this.ReadTypeOrTypeReference(table | index, genericType, genericMethod);
            }

            return null;
        }

        
        /// <summary>
        /// With debug token encoding, maps a logical Field, Method, Property, Event or Param token
        /// to the physical row through its pointer table. An empty pointer table, or no debug
        /// encoding at all, returns the token unchanged. A token of -1 or a zero row gives -1, and
        /// any other table throws.
        /// </summary>
        private int DecodeToken(int token)
        {
            if (this.debugTokenEncoding)
            {
                int rowIndex = (token & 0xFFFFFF) - 1;

                if (token != -1 && rowIndex != -1)
                {
                    switch (token >> 24)
                    {
                        case 0x04: // Field
                            if (this.fieldPointer.Length != 0) 
                                return this.fieldPointer[rowIndex];
                            return token;
                        case 0x06: // Method
                            if (this.methodPointer.Length != 0) 
                                return this.methodPointer[rowIndex];
                            return token;
                        case 0x17: // Property
                            if (this.propertyPointer.Length != 0)
                                return this.propertyPointer[rowIndex];
                            return token;
                        case 0x14: // Event
                            if (this.eventPointer.Length != 0)
                                return this.eventPointer[rowIndex];
                            return token;
                        case 0x08: // Param
                            if (this.parameterPointer.Length != 0) 
                                return this.parameterPointer[rowIndex];
                            return token;
					    default:
						    throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, "Unknown decode token '{0}'.", token.ToString("x8", CultureInfo.InvariantCulture)));
                    }
                }

                return -1;
            }

            return token;
        }

        /// <summary>
        /// Used by DecodeMethodBodyTable to skip bodies of methods matched by the checks below.
        /// </summary>
        private bool IsDeleted(int flags, int name)
        {
            if ((flags & 0x1000) != 0) // RTSpecialName  
                if ((flags & 0x0800) != 0) // Special Name
                    if (this.GetString(name) == "_Deleted") // Name == "_Deleted"
                        return true;
            return false;
        }

        /// <summary>
        /// Reads the COFF and optional headers and the section table that follows them. The DLL
        /// characteristic gives Library, subsystem 3 gives Console and anything else Application.
        /// It also records the CLI header and resource directory RVAs, the PE32+ magic and the
        /// machine type.
        /// </summary>
        private void LoadPortableExecutableHeader(Stream stream)
        {
            BinaryReader reader = new BinaryReader(stream);
            CoffHeader header = new CoffHeader(reader);
            this.FileAlignment = (int)header.FileAlignment;
            
            if ((header.Characteristics & 0x2000) != 0) // DLL
                this.type = AssemblyType.Library;
            else
                this.type = (header.SubSystem == 3 ? AssemblyType.Console : AssemblyType.Application);

            this.sectionHeaderTable = new SectionHeaderTable(reader, (int)header.NumberOfSections);
            
            this.cliHeaderAddress = header.CliHeaderTable.Address;
            this.resourceTableAddress = header.ResourceTable.Address;

            this.pe32Plus = (header.Signature == 0x20B); // 20Bh optional header magic signifies PE32+
            this.itanium = (header.Machine == 0x0200);
        }

        /// <summary>
        /// Reads the CLI header, the strong-name signature, entry point token, metadata root with
        /// its heaps and tables, and the managed resource area, all by seeking through
        /// section-mapped RVAs.
        /// </summary>
        private void LoadMetaData(Stream stream)
        {
            stream.Position = this.sectionHeaderTable.GetVirtualAddress(this.cliHeaderAddress);
            BinaryReader reader = new BinaryReader(stream);
            CliHeader header = new CliHeader(reader);

            if (header.StrongNameSignature.Size > 0)
            {
                stream.Position = this.sectionHeaderTable.GetVirtualAddress(header.StrongNameSignature.Address);
                byte[] hashBuffer = new byte[header.StrongNameSignature.Size];
                stream.Read(hashBuffer, 0x0, hashBuffer.Length);
                // The signature is kept only when some byte is nonzero; otherwise hashValue stays
                // an empty array.
                this.hashValue = new byte[0];
                for (int index = 0; index < hashBuffer.Length; index++)
                {
                    if (hashBuffer[index] != 0)
                    {
                        this.hashValue = hashBuffer;
                        break;
                    }
                }
            }

            this.entryPoint = header.EntryPointToken;
            if (header.MetaData.Size > 0)
            {
                this.metaDataOffset = this.sectionHeaderTable.GetVirtualAddress(header.MetaData.Address);
                stream.Position = this.metaDataOffset;
                MetaDataHeader metaDataHeader = new MetaDataHeader(reader);

                this.targetRuntimeVersion = metaDataHeader.TargetRuntimeVersion;

                MetaDataReader metaData = new MetaDataReader(reader, this.metaDataOffset);
                this.debugTokenEncoding = metaData.DebugTokenEncoding;
                this.tableReader = metaData.TableReader;
                this.stringHeap = metaData.StringHeap;
                this.userStringHeap = metaData.UserStringHeap;
                this.guidHeap = metaData.GuidHeap;
                this.blobHeap = metaData.BlobHeap;
                // All three pooled readers wrap the same blob heap, so any of them can read any
                // blob.
                this.blobHeapReader1 = new ByteArrayReader(metaData.BlobHeap);
                this.blobHeapReader2 = new ByteArrayReader(metaData.BlobHeap);
                this.blobHeapReader3 = new ByteArrayReader(metaData.BlobHeap);
            }

            if (header.Resources.Address > 0)
            {
                this.resourceOffset = this.sectionHeaderTable.GetVirtualAddress(header.Resources.Address);
                this.resourceSize = (int)header.Resources.Size;
            }

            this.required32Bit = header.Required32Bit;

        }

        /// <summary>
        /// Only a MethodDef entry point token resolves, which first decodes all metadata; a zero
        /// token or one from another table gives null.
        /// </summary>
        internal IMethodDeclaration EntryPoint
        {
            get
            {
                if (this.entryPoint != 0)
                {
                    int index = this.entryPoint >> 24;
                    int rowIndex = (this.entryPoint & 0xFFFFFF) -1;
                    if (index == TableType.Method)
                    {
                        DecodeMetaData();
                        return this.methodDeclarationTable[rowIndex];
                    }
                }

                return null;
            }
        }

        public bool Required32Bit
        {
            get { return this.required32Bit; }
            set { this.required32Bit = value; }
        }

        public bool Pe32Plus
        {
            get { return this.pe32Plus; }
            set { this.pe32Plus = value; }
        }

        public bool Itanium
        {
            get { return this.itanium; }
            set { this.itanium = value; }
        }

        /// <summary>
        /// Hands out one pooled reader, sets its position to the blob offset and its Length from
        /// the blob's compressed length prefix, so reads stay within that blob. When all three are
        /// lent out, a new reader is built over the heap instead. Every pooled reader must be given
        /// back through FreeByteArrayReader.
        /// </summary>
        internal ByteArrayReader AllocateByteArrayReader(int offset)
        {
            ByteArrayReader reader = null;

            lock (this.m_Lock)
            {
                if (this.blobHeapReader1 != null)
                {
                    reader = this.blobHeapReader1;
                    this.blobHeapReader1 = null;
                }
                else if (this.blobHeapReader2 != null)
                {
                    reader = this.blobHeapReader2;
                    this.blobHeapReader2 = null;
                }
                else if (this.blobHeapReader3 != null)
                {
                    reader = this.blobHeapReader3;
                    this.blobHeapReader3 = null;
                }
                else
                {
					return new ByteArrayReader(this.blobHeap, offset);
                }

                reader.Position = offset;
                reader.Length = reader.ReadCompressedInt32();
                return reader;
            }
        }

        /// <summary>
        /// Puts the reader into the first empty slot; when all slots are full, the reader is simply
        /// not kept.
        /// </summary>
        internal void FreeByteArrayReader(ByteArrayReader reader)
        {
            if (this.blobHeapReader1 == null)
            {
                this.blobHeapReader1 = reader;
            }
            else if (this.blobHeapReader2 == null)
            {
                this.blobHeapReader2 = reader;
            }
            else if (this.blobHeapReader3 == null)
            {
                this.blobHeapReader3 = reader;
            }
        }

        /// <summary>
        /// GUID indexes are 1-based and 16 bytes apart, so index 2 reads bytes 16 to 31; index 0
        /// gives Guid.Empty.
        /// </summary>
        internal Guid GetGuid(int index)
        {
            if (index != 0)
            {
                index--;
                byte[] buffer = ByteBlockReader.ReadBytes(this.guidHeap, index << 4, 16);
                return new Guid(buffer);
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Offset 0 gives an empty array rather than a read from the heap.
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
        /// An offset past the heap gives null and an empty entry gives an empty string; otherwise
        /// the bytes are decoded as UTF-16.
        /// </summary>
        internal string GetUserString(int offset)
        {
            if (offset >= this.userStringHeap.Length)
                return null;

            byte[] buffer = ByteBlockReader.ReadBytes(this.userStringHeap, offset);

            if (buffer != null && buffer.Length != 0)
                return Module.DecodeStringUtf16(buffer);
            else
                return string.Empty;
        }

        /// <summary>
        /// An offset past the string heap gives an empty string.
        /// </summary>
        internal string GetString(int offset)
        {
            if (offset < this.stringHeap.Length)
            {
                return ByteBlockReader.ReadString(this.stringHeap, offset);
            }

            return string.Empty;
        }

        
        /// <summary>
        /// One shared void return type, created on first use.
        /// </summary>
        internal IMethodReturnType ReadVoidMethodReturnType()
        {
            if (this.voidMethodReturnType == null)
            {
                this.voidMethodReturnType = new MethodReturnType((IType)this.ReadElementTypeReference(ElementType.Void));
            }

            return this.voidMethodReturnType;
        }

        /// <summary>
        /// Returns the attributes collected for this parameter in the member attribute stage, or
        /// null when it has none.
        /// </summary>
        internal ICustomAttribute[] ReadParameterCustomAttributeList(IParameterDeclaration value)
        {
            if (this.customAttributeTable.Contains(value))
                return (ICustomAttribute[])this.customAttributeTable[value];

            return null;
        }

        /// <summary>
        /// Builds pseudo-attributes from the low three parameter flag bits (In, Out, Optional, in
        /// that order) and, last, a DefaultParameterValue when the Constant table gave a default.
        /// Example: flags 0x3 with a default gives In, Out and DefaultParameterValue. Returns null
        /// when there are none.
        /// </summary>
        internal ICustomAttribute[] ReadParameterCustomAttributeList(IParameterDeclaration value, int flags)
        {
            int count = 0;
            IExpression defaultValue = null;
            if (value != null)
            {
                if (this.parameterDefaultValueTable.Contains(value))
                {
                    defaultValue = (IExpression)this.parameterDefaultValueTable[value];
                    count += 1;
                }
            }

            flags = flags & 0x7;
            if (flags != 0)
            {
                switch (flags)
                {
                    case 0x1:
                    case 0x2:
                    case 0x4:
                        count += 1;
                        break;
                    case 0x3:
                    case 0x5:
                    case 0x6:
                        count += 2;
                        break;
                    case 0x7:
                        count += 3;
                        break;
                }
            }

            if (count > 0)
            {
                ICustomAttribute[] result = new ICustomAttribute[count];
                int index = 0;
                if ((flags & 0x1) != 0)
                {
                    result[index++] = new CustomAttribute(this.inConstructor, null);
                }
                if ((flags & 0x2) != 0)
                {
                    result[index++] = new CustomAttribute(this.outConstructor, null);
                }
                if ((flags & 0x4) != 0)
                {
                    result[index++] = new CustomAttribute(this.optionalConstructor, null);
                }
                if (defaultValue != null)
                {
                    result[index++] = new CustomAttribute(this.defaultParameterValueConstructor, new IExpression[]{defaultValue});
                }
                return result;
            }

            return null;
        }

        /// <summary>
        /// Appends by copying into an array one longer, keeping earlier attributes in order.
        /// </summary>
        private void AddCustomAttribute(IParameterDeclaration parameterDeclaration, ICustomAttribute customAttribute)
        {
            if (this.customAttributeTable.Contains(parameterDeclaration))
            {
                ICustomAttribute[] customAttributeList = (ICustomAttribute[])this.customAttributeTable[parameterDeclaration];
                ICustomAttribute[] result = new ICustomAttribute[customAttributeList.Length + 1];
                customAttributeList.CopyTo(result, 0);
                result[customAttributeList.Length] = customAttribute;
                this.customAttributeTable[parameterDeclaration] = result;
            }
            else
            {
                this.customAttributeTable.Add(parameterDeclaration, new ICustomAttribute[]{customAttribute});
            }
        }


        /// <summary>
        /// Decodes little-endian UTF-16, so bytes 48 00 69 00 give "Hi"; an odd trailing byte is
        /// ignored and fewer than two bytes give an empty string.
        /// </summary>
        private static string DecodeStringUtf16(byte[] value)
        {
            int charCount = value.Length / 2;

            if (charCount != 0)
            {
                char[] characters = new char[charCount];
                int vindex = 0;
				for ( int cindex = 0; cindex < charCount; cindex++)
                {
                    characters[cindex] = (char)(value[vindex++] | value[vindex++] << 8);
                }

                return new string(characters, 0, charCount);
            }

            return string.Empty;
        }

        /// <summary>
        /// Every literal this class synthesizes carries IlOffset -2.
        /// </summary>
        private ILiteralExpression ReadLiteralExpression(object value)
        {
            ILiteralExpression result = new Reflector.CodeModel.Memory.LiteralExpression();
            result.Value = value;
            result.IlOffset = -2;
            return result;
        }

        private IMemberInitializerExpression ReadMemberInitializerExpression(IMemberReference member, IExpression value)
        {
            IMemberInitializerExpression initializer = new Reflector.CodeModel.Memory.MemberInitializerExpression();
            initializer.Member = member;
            initializer.Value = value;
            return initializer;
        }
    }
}
