/*
 * Wraps a method body and exposes it as the code model's IMethodBody; the body arrives as null, a
 * raw byte array of code, or a parsed MethodBodyReader. Each getter decodes its result again on
 * every read: Instructions walks the code bytes through DecodeInstruction, ExceptionHandlers
 * parses the clause sections, and LocalVariables parses the local signature through the Module.
 * VariableNameTable generates local names from each variable's type, avoiding parameter names.
 * When symbols are switched on, the first read of any variable's Name lets its collection replace
 * those names with names from the symbol file. The returned collections are read-only array
 * wrappers whose mutators throw NotSupportedException.
 */
namespace Reflector.CodeModel.Assembly
{
    using App.Resources;
    using Reflector.CodeModel;
    using System;
    using System.Collections;
    using System.Globalization;

    /// <summary>
    /// Read-only view: every setter here throws NotSupportedException, and each getter builds its
    /// result from the two fields below.
    /// </summary>
    internal class MethodBody : IMethodBody
    {
        /// <summary>
        /// Supplies the module for metadata lookups, the parameters whose names locals must avoid,
        /// and the declaring type and token used in signature and symbol reads.
        /// </summary>
        private MethodDeclaration methodDeclaration;
        /// <summary>
        /// One of three shapes, tested in this order by the getters: null for no body, a raw byte[]
        /// of code with no header data, or a MethodBodyReader carrying header values, code and
        /// exception sections.
        /// </summary>
        private object methodBodyReader;

        public MethodBody(MethodDeclaration methodDeclaration, object methodBodyReader)
        {
            this.methodDeclaration = methodDeclaration;
            this.methodBodyReader = methodBodyReader;
        }

        public int MaxStack
        {
            get
            {
                // No body, so no stack depth is needed.
                if (this.methodBodyReader == null)
                {
                    return 0;
                }
                // A raw code array has no header to read a stack depth from, so a fixed 8 is
                // reported.
                if (this.methodBodyReader is byte[])
                {
                    return 8;
                }
                return (this.methodBodyReader as MethodBodyReader).MaxStack;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public bool InitializeLocalVariables
        {
            get
            {
                // Only a MethodBodyReader carries the flag; null and raw byte[] bodies report
                // true.
                if ((this.methodBodyReader != null) && !(this.methodBodyReader is byte[]))
                {
                    return (this.methodBodyReader as MethodBodyReader).InitializeLocalVariables;
                }
                return true;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Each read builds new VariableDeclaration objects and a new name table, so two reads give
        /// distinct but equal-comparing variables.
        /// </summary>
        public IVariableDeclarationCollection LocalVariables
        {
            get
            {
                // Null and raw byte[] bodies carry no local signature, so they fall through to the
                // shared empty collection.
                MethodBodyReader bodyReader = this.methodBodyReader as MethodBodyReader;
                if (bodyReader != null)
                {
                    int signatureToken = bodyReader.LocalVariableSignatureToken;
                    // A token of zero means the method declares no locals.
                    if (signatureToken != 0)
                    {
                        Module module = this.methodDeclaration.GetModule();
                        ITypeDeclaration declaringType = this.methodDeclaration.DeclaringType as ITypeDeclaration;
                        // The token is turned into an offset in the module's signature data, and a
                        // pooled reader is borrowed there; FreeByteArrayReader returns it on both
                        // normal exits below.
                        int signatureOffset = module.GetLocalVariableSignatureOffset(signatureToken);
                        ByteArrayReader reader = module.AllocateByteArrayReader(signatureOffset);
                        int callingConvention = reader.ReadCompressedInt32();
                        // The signature's leading compressed value must be 0x07; any other value
                        // stops parsing with NotSupportedException and is formatted into the
                        // message.
                        if (callingConvention != 0x07)
                        {
                            throw new NotSupportedException(StringTable2.DecodeSpan129976x66() + callingConvention.ToString(StringTable2.ReadFragment89100Len4(), CultureInfo.InvariantCulture) + StringTable2.TextAt480Len2());
                        }
                        // Number of local slots; zero releases the reader and returns the empty
                        // collection.
                        int count = reader.ReadCompressedInt32();
                        if (count != 0)
                        {
                            // Parameter names go first into the taken-name list so generated local
                            // names never reuse them; a parameter named num makes the first Int32
                            // local num2.
                            int parameterCount = this.methodDeclaration.Parameters.Count;
                            string[] existingNames = new string[parameterCount + count];
                            int index = 0;
                            for (int i = 0; i < parameterCount; i++)
                            {
                                existingNames[index++] = this.methodDeclaration.Parameters[i].Name;
                            }
                            MethodBody.VariableNameTable nameTable = new MethodBody.VariableNameTable(existingNames);
                            IVariableDeclaration[] variables = new MethodBody.VariableDeclaration[count];
                            string location = null;
                            // Location and method token are filled only when the assembly manager
                            // has symbols switched on; otherwise null and -1 make the collection's
                            // ReadSymbols do nothing.
                            int methodToken = -1;
                            if (this.methodDeclaration.GetModule().Assembly.AssemblyManager.Symbols)
                            {
                                location = this.methodDeclaration.GetModule().Location;
                                methodToken = this.methodDeclaration.Token;
                            }
                            // The collection wraps the array before its slots are filled, so each
                            // variable can hold it as owner for the lazy symbol read.
                            MethodBody.VariableDeclarationCollection collection = new MethodBody.VariableDeclarationCollection(variables, location, methodToken);
                            for (int i = 0; i < variables.Length; i++)
                            {
                                bool pinned = false;
                                // Every local of the method gets the same token: the signature row
                                // ORed with 0x11000000.
                                variables[i] = new MethodBody.VariableDeclaration(collection, signatureToken | 0x11000000);
                                // ReadTypeSignature advances the shared reader past one local's
                                // type and reports through pinned whether it was marked pinned, so
                                // slots must be read in signature order.
                                variables[i].VariableType = module.ReadTypeSignature(reader, declaringType, this.methodDeclaration, ref pinned);
                                variables[i].Pinned = pinned;
                                // Provisional name made unique against parameters and earlier
                                // locals; a symbol file may replace it when Name is first read.
                                variables[i].Name = nameTable.AllocateName(variables[i].VariableType);
                                // Zero-based slot index, the same key ReadSymbols looks up among
                                // the symbol names.
                                variables[i].Identifier = i;
                            }
                            module.FreeByteArrayReader(reader);
                            return collection;
                        }
                        module.FreeByteArrayReader(reader);
                    }
                }
                return MethodBody.VariableDeclarationCollection.Empty;
            }
        }

        /// <summary>
        /// Parses the clause bytes again on every read and builds new handler objects each time.
        /// </summary>
        public IExceptionHandlerCollection ExceptionHandlers
        {
            get
            {
                // Only a MethodBodyReader has clause data, and only when its header flagged extra
                // sections.
                MethodBodyReader bodyReader = this.methodBodyReader as MethodBodyReader;
                if ((bodyReader != null) && (bodyReader.ExceptionClauses != null))
                {
                    // Stays null until a clause-bearing section is seen; sections with no clauses
                    // give a collection whose Count is 0.
                    IExceptionHandler[] handlers = null;
                    ByteArrayReader reader = new ByteArrayReader(bodyReader.ExceptionClauses);
                    int handlerCount = 0;
                    byte sectionFlags;
                    // One pass per data section; bit 0x80 of each section's flag byte says another
                    // section follows.
                    do
                    {
                        sectionFlags = reader.ReadByte();
                        // Bit 0x40 clear selects the small layout, a size byte then two skipped
                        // bytes; set selects a three-byte size. Both headers take 4 bytes.
                        bool small = (sectionFlags & 0x40) == 0;
                        int size = 0;
                        if (small)
                        {
                            size = reader.ReadByte();
                            reader.SkipBytes(2);
                        }
                        else
                        {
                            byte[] sizeBytes = reader.ReadBytes(3);
                            // Little-endian: bytes 0x34, 0x00, 0x00 give a size of 52.
                            size = (sizeBytes[2] << 16) | (sizeBytes[1] << 8) | sizeBytes[0];
                        }
                        // A large section without bit 1 in its flags is stepped over by its size;
                        // small sections are always read as clause tables.
                        if (!small && ((sectionFlags & 1) == 0))
                        {
                            reader.Position += size;
                        }
                        else
                        {
                            // The size includes the 4-byte header, which integer division drops: a
                            // small size of 28 gives 28 / 12 = 2 clauses, a large size of 52 gives
                            // 52 / 24 = 2 clauses.
                            int count = small ? (size / 12) : (size / 24);
                            // Later sections grow the array by copying the handlers already
                            // filled, so handlerCount always indexes the next free slot.
                            if (handlers == null)
                            {
                                handlers = new IExceptionHandler[count];
                            }
                            else
                            {
                                IExceptionHandler[] resized = new IExceptionHandler[handlerCount + count];
                                Array.Copy(handlers, resized, handlerCount);
                                handlers = resized;
                            }
                            for (int i = 0; i < count; i++)
                            {
                                int clauseFlags;
                                int tryOffset;
                                int tryLength;
                                int handlerOffset;
                                int handlerLength;
                                int classTokenOrFilterOffset;
                                // Small clause: 2-byte flags and try offset, 1-byte try length,
                                // 2-byte handler offset, 1-byte handler length, then a 4-byte
                                // token or filter offset, 12 bytes in all; large clauses use six
                                // 4-byte fields.
                                if (small)
                                {
                                    clauseFlags = reader.ReadInt16();
                                    tryOffset = reader.ReadInt16();
                                    tryLength = reader.ReadByte();
                                    handlerOffset = reader.ReadInt16();
                                    handlerLength = reader.ReadByte();
                                    classTokenOrFilterOffset = reader.ReadInt32();
                                }
                                else
                                {
                                    clauseFlags = reader.ReadInt32();
                                    tryOffset = reader.ReadInt32();
                                    tryLength = reader.ReadInt32();
                                    handlerOffset = reader.ReadInt32();
                                    handlerLength = reader.ReadInt32();
                                    classTokenOrFilterOffset = reader.ReadInt32();
                                }
                                // The low three flag bits choose the kind: 0 catch, 1 filter, 2
                                // finally, 4 fault; 3, 5, 6 and 7 throw NotSupportedException.
                                switch (clauseFlags & 7)
                                {
                                    case 0:
                                        {
                                            ITypeDeclaration declaringType = this.methodDeclaration.DeclaringType as ITypeDeclaration;
                                            // For a catch clause the last field is a metadata
                                            // token for the caught type, resolved in the context
                                            // of the declaring type and method.
                                            IType catchType = this.methodDeclaration.GetModule().ReadTypeOrTypeReference(classTokenOrFilterOffset, declaringType, this.methodDeclaration);
                                            IExceptionHandler handler = new Reflector.CodeModel.Memory.ExceptionHandler();
                                            handler.Type = ExceptionHandlerType.Catch;
                                            handler.TryOffset = tryOffset;
                                            handler.TryLength = tryLength;
                                            handler.HandlerOffset = handlerOffset;
                                            handler.HandlerLength = handlerLength;
                                            handler.CatchType = catchType;
                                            handlers[handlerCount++] = handler;
                                            break;
                                        }
                                    case 1:
                                        {
                                            IExceptionHandler handler = new Reflector.CodeModel.Memory.ExceptionHandler();
                                            handler.Type = ExceptionHandlerType.Filter;
                                            handler.TryOffset = tryOffset;
                                            handler.TryLength = tryLength;
                                            handler.HandlerOffset = handlerOffset;
                                            handler.HandlerLength = handlerLength;
                                            // For a filter clause the same field is instead the
                                            // code offset where the filter begins.
                                            handler.FilterOffset = classTokenOrFilterOffset;
                                            handlers[handlerCount++] = handler;
                                            break;
                                        }
                                    case 2:
                                        {
                                            IExceptionHandler handler = new Reflector.CodeModel.Memory.ExceptionHandler();
                                            handler.Type = ExceptionHandlerType.Finally;
                                            handler.TryOffset = tryOffset;
                                            handler.TryLength = tryLength;
                                            handler.HandlerOffset = handlerOffset;
                                            handler.HandlerLength = handlerLength;
                                            handlers[handlerCount++] = handler;
                                            break;
                                        }
                                    case 4:
                                        {
                                            IExceptionHandler handler = new Reflector.CodeModel.Memory.ExceptionHandler();
                                            handler.Type = ExceptionHandlerType.Fault;
                                            handler.TryOffset = tryOffset;
                                            handler.TryLength = tryLength;
                                            handler.HandlerOffset = handlerOffset;
                                            handler.HandlerLength = handlerLength;
                                            handlers[handlerCount++] = handler;
                                            break;
                                        }
                                    default:
                                        throw new NotSupportedException(StringTable2.DecodeSpan54616x62());
                                }
                            }
                        }
                    }
                    while ((sectionFlags & 0x80) != 0);
                    return new MethodBody.ExceptionHandlerCollection(handlers);
                }
                return MethodBody.ExceptionHandlerCollection.Empty;
            }
        }

        /// <summary>
        /// Both body shapes that hold code feed the same decoder; a null body gives the shared
        /// empty collection.
        /// </summary>
        public IInstructionCollection Instructions
        {
            get
            {
                ByteArrayReader reader = null;
                MethodBodyReader bodyReader = this.methodBodyReader as MethodBodyReader;
                if (bodyReader != null)
                {
                    reader = new ByteArrayReader(bodyReader.Code);
                }
                else if (this.methodBodyReader is byte[])
                {
                    reader = new ByteArrayReader((byte[])this.methodBodyReader);
                }
                if (reader != null)
                {
                    // Capacity guess only, one instruction per five code bytes: 100 bytes reserves
                    // 20.
                    ArrayList list = new ArrayList(reader.Length / 5);
                    Instruction instruction;
                    // Decoding stops at the end of the bytes, when DecodeInstruction returns null
                    // (the null is not added), or after an instruction whose Validate returns
                    // false; that last one is still kept because the test runs after Add.
                    do
                    {
                        if (reader.Position >= reader.Length)
                        {
                            break;
                        }
                        instruction = this.DecodeInstruction(reader);
                        if (instruction == null)
                        {
                            break;
                        }
                        list.Add(instruction);
                    }
                    while (instruction.Validate());
                    IInstruction[] array = new IInstruction[list.Count];
                    list.CopyTo(array, 0);
                    return new MethodBody.InstructionCollection(array);
                }
                return MethodBody.InstructionCollection.Empty;
            }
        }

        /// <summary>
        /// Reads one opcode and its operand at the reader's position and leaves the reader just
        /// past them. The result carries the start offset, the opcode and a decoded operand; null
        /// means a user string or switch table could not be read, which ends the caller's loop.
        /// </summary>
        private Instruction DecodeInstruction(ByteArrayReader reader)
        {
            int offset = reader.Position;
            object value = null;
            ushort code = reader.ReadByte();
            // 0xFE prefixes two-byte opcodes: bytes FE 01 become code 0xFE01, the form the
            // operand-type lookup takes.
            if (code == 0xfe)
            {
                code = reader.ReadByte();
                code |= 0xfe00;
            }
            // The operand type decides how many operand bytes follow; a wrong size would shift
            // every later instruction.
            switch (OperandType.GetOperandType(code))
            {
                case OperandType.InlineBrTarget:
                    {
                        // Branch deltas count from the end of the operand, so the stored value is
                        // an absolute target: a delta of 8 read when the position becomes 20 gives
                        // target 28.
                        int delta = reader.ReadInt32();
                        value = reader.Position + delta;
                        break;
                    }
                case OperandType.InlineI:
                    value = reader.ReadInt32();
                    break;
                case OperandType.InlineI8:
                    value = reader.ReadInt64();
                    break;
                // This operand kind is never decoded and raises NotSupportedException.
                case OperandType.InlinePhi:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan144590x54(), StringTable2.DecodeSpan143994x18()));
                case OperandType.InlineR:
                    value = reader.ReadDouble();
                    break;
                case OperandType.InlineString:
                    // Only the low 24 bits of the token index the module's user strings; a null
                    // lookup abandons decoding by returning null.
                    value = this.methodDeclaration.GetModule().GetUserString(reader.ReadInt32() & 0xffffff);
                    if (value == null)
                    {
                        return null;
                    }
                    break;
                case OperandType.InlineSwitch:
                    {
                        // The switch operand is a 4-byte count followed by count 4-byte deltas.
                        int count = reader.ReadInt32();
                        // Rejects a negative count or one whose table would run past the end of
                        // the bytes: with 8 bytes left, at most 2 entries fit.
                        if ((count < 0) || (count > ((reader.Length - reader.Position) / 4)))
                        {
                            return null;
                        }
                        int[] deltas = new int[count];
                        for (int i = 0; i < count; i++)
                        {
                            deltas[i] = reader.ReadInt32();
                        }
                        int[] targets = new int[count];
                        // All targets are relative to the end of the whole table: a 2-entry table
                        // ending at position 30 with deltas 5 and 12 gives targets 35 and 42.
                        for (int i = 0; i < count; i++)
                        {
                            targets[i] = reader.Position + deltas[i];
                        }
                        value = targets;
                        break;
                    }
                // Metadata-token operands are kept as the raw 4-byte token and not resolved here.
                case OperandType.InlineField:
                case OperandType.InlineMethod:
                case OperandType.InlineSig:
                case OperandType.InlineTok:
                case OperandType.InlineType:
                    value = reader.ReadInt32();
                    break;
                // Variable indexes are widened to int in both the 2-byte and 1-byte forms, whereas
                // ShortInlineI keeps its value boxed as sbyte.
                case OperandType.InlineVar:
                    value = (int)reader.ReadUInt16();
                    break;
                case OperandType.ShortInlineBrTarget:
                    {
                        // Short branch with a 1-byte signed delta: -4 read when the position
                        // becomes 10 targets offset 6.
                        sbyte delta = reader.ReadSByte();
                        value = reader.Position + delta;
                        break;
                    }
                case OperandType.ShortInlineI:
                    value = reader.ReadSByte();
                    break;
                case OperandType.ShortInlineR:
                    value = reader.ReadSingle();
                    break;
                case OperandType.ShortInlineVar:
                    value = (int)reader.ReadByte();
                    break;
                case OperandType.InlineNone:
                    break;
                // Unbound opcodes read no operand bytes and get an Instruction with no method
                // declaration and a null operand.
                case OperandType.Unbound:
                    return new Instruction(null, offset, code, value);
                // Any other operand kind throws, with the opcode formatted into the message.
                default:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, StringTable2.DecodeSpan143788x72(), code.ToString(StringTable2.ReadTextAt3968Len4())));
            }
            return new Instruction(this.methodDeclaration, offset, code, value);
        }

        /// <summary>
        /// Read-only wrapper over a handler array; a null array stands for empty, so Count is 0,
        /// Contains is false, IndexOf is -1, CopyTo copies nothing and enumeration uses
        /// EmptyEnumerator. Every mutating member, the indexer setter included, throws
        /// NotSupportedException.
        /// </summary>
        private class ExceptionHandlerCollection : IExceptionHandlerCollection, ICollection, IEnumerable
        {
            /// <summary>
            /// One shared empty instance, returned whenever a body has no clause data.
            /// </summary>
            private static readonly IExceptionHandlerCollection empty = new MethodBody.ExceptionHandlerCollection(null);
            private IExceptionHandler[] array;

            public ExceptionHandlerCollection(IExceptionHandler[] array)
            {
                this.array = array;
            }

            public void Add(IExceptionHandler value)
            {
                throw new NotSupportedException();
            }

            public void AddRange(ICollection values)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(IExceptionHandler value)
            {
                return ((this.array != null) && (Array.IndexOf(this.array, value, 0, this.array.Length) != -1));
            }

            public void CopyTo(Array array, int index)
            {
                if (this.array != null)
                {
                    this.array.CopyTo(array, index);
                }
            }

            public IEnumerator GetEnumerator()
            {
                return ((this.array == null) ? EmptyEnumerator.Empty : this.array.GetEnumerator());
            }

            public int IndexOf(IExceptionHandler value)
            {
                return ((this.array == null) ? -1 : Array.IndexOf(this.array, value, 0, this.array.Length));
            }

            public void Insert(int index, IExceptionHandler value)
            {
                throw new NotSupportedException();
            }

            public void Remove(IExceptionHandler value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public static IExceptionHandlerCollection Empty
            {
                get
                {
                    return empty;
                }
            }

            public bool IsSynchronized
            {
                get
                {
                    return ((this.array != null) && this.array.IsSynchronized);
                }
            }

            public IExceptionHandler this[int index]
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

            public int Count
            {
                get
                {
                    return ((this.array == null) ? 0 : this.array.Length);
                }
            }

            public object SyncRoot
            {
                get
                {
                    return ((this.array == null) ? null : this.array.SyncRoot);
                }
            }
        }

        /// <summary>
        /// Same read-only, null-as-empty wrapper as ExceptionHandlerCollection, holding decoded
        /// instructions in code order.
        /// </summary>
        private class InstructionCollection : IInstructionCollection, ICollection, IEnumerable
        {
            /// <summary>
            /// Shared instance returned for bodies with no code.
            /// </summary>
            private static readonly IInstructionCollection empty = new MethodBody.InstructionCollection(null);
            private IInstruction[] array;

            public InstructionCollection(IInstruction[] array)
            {
                this.array = array;
            }

            public void Add(IInstruction value)
            {
                throw new NotSupportedException();
            }

            public void AddRange(ICollection values)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(IInstruction value)
            {
                return ((this.array != null) && (Array.IndexOf(this.array, value, 0, this.array.Length) != -1));
            }

            public void CopyTo(Array array, int index)
            {
                if (this.array != null)
                {
                    this.array.CopyTo(array, index);
                }
            }

            public IEnumerator GetEnumerator()
            {
                return ((this.array == null) ? EmptyEnumerator.Empty : this.array.GetEnumerator());
            }

            public int IndexOf(IInstruction value)
            {
                return ((this.array == null) ? -1 : Array.IndexOf(this.array, value, 0, this.array.Length));
            }

            public void Insert(int index, IInstruction value)
            {
                throw new NotSupportedException();
            }

            public void Remove(IInstruction value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public static IInstructionCollection Empty
            {
                get
                {
                    return empty;
                }
            }

            public bool IsSynchronized
            {
                get
                {
                    return ((this.array != null) && this.array.IsSynchronized);
                }
            }

            public IInstruction this[int index]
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

            public int Count
            {
                get
                {
                    return ((this.array == null) ? 0 : this.array.Length);
                }
            }

            public object SyncRoot
            {
                get
                {
                    return ((this.array == null) ? null : this.array.SyncRoot);
                }
            }
        }

        /// <summary>
        /// One local slot: identifier, type and pinned flag come from the signature, and the name
        /// starts out generated but may be swapped for a symbol-file name the first time Name is
        /// read.
        /// </summary>
        private class VariableDeclaration : IVariableDeclaration, IVariableReference, IMetadataItem, IDynamicVariableDeclaration
        {
            /// <summary>
            /// Set until the first Name read, then cleared, so this variable asks for ReadSymbols
            /// at most once.
            /// </summary>
            private MethodBody.VariableDeclarationCollection owner;
            private int identifier;
            private string name;
            private IType variableType;
            private bool symbol;
            private bool pinned;
            /// <summary>
            /// Shared by all locals of one method: the signature token with 0x11000000 ORed in.
            /// </summary>
            private int token;
            private bool dynamic;

            public VariableDeclaration(MethodBody.VariableDeclarationCollection owner, int token)
            {
                this.owner = owner;
                this.token = token;
            }

            /// <summary>
            /// The same reference is equal; otherwise any IVariableDeclaration with equal
            /// Identifier, Name, VariableType and Pinned is equal. Token, Symbol and Dynamic are
            /// not compared, and reading Name on either side can trigger the lazy symbol load.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (base.Equals(obj))
                {
                    return true;
                }
                IVariableDeclaration declaration = obj as IVariableDeclaration;
                if (declaration == null)
                {
                    return false;
                }
                if (base.Equals(declaration))
                {
                    return true;
                }
                if (!this.Identifier.Equals(declaration.Identifier))
                {
                    return false;
                }
                if (!this.Name.Equals(declaration.Name))
                {
                    return false;
                }
                if (!this.VariableType.Equals(declaration.VariableType))
                {
                    return false;
                }
                if (!this.Pinned.Equals(declaration.Pinned))
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// Hashes only the name, which equal declarations share; reading Name here can trigger
            /// the lazy symbol load.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Name.GetHashCode();
            }

            public IVariableDeclaration Resolve()
            {
                return this;
            }

            /// <summary>
            /// Type text, a space, the bracketed identifier, then the name with no space: type T,
            /// identifier 2 and name x give "T [2]x".
            /// </summary>
            public override string ToString()
            {
                string str2;
                using (System.IO.StringWriter writer = new System.IO.StringWriter(CultureInfo.InvariantCulture))
                {
                    writer.Write(this.VariableType.ToString());
                    writer.Write(' ');
                    writer.Write("[" + this.Identifier.ToString() + "]");
                    writer.Write(this.Name);
                    str2 = writer.ToString();
                }
                return str2;
            }

            public int Identifier
            {
                get
                {
                    return this.identifier;
                }
                set
                {
                    this.identifier = value;
                }
            }

            public string Name
            {
                get
                {
                    // The first read makes the owning collection load symbol names for all its
                    // variables, so it can also change the names of sibling variables.
                    if (this.owner != null)
                    {
                        this.owner.ReadSymbols();
                        this.owner = null;
                    }
                    return this.name;
                }
                set
                {
                    this.name = value;
                }
            }

            public bool Pinned
            {
                get
                {
                    return this.pinned;
                }
                set
                {
                    this.pinned = value;
                }
            }

            /// <summary>
            /// True when the current name came from the symbol file, false when generated;
            /// ReadSymbols sets it.
            /// </summary>
            public bool Symbol
            {
                get
                {
                    return this.symbol;
                }
                set
                {
                    this.symbol = value;
                }
            }

            public int Token
            {
                get
                {
                    return this.token;
                }
            }

            public IType VariableType
            {
                get
                {
                    return this.variableType;
                }
                set
                {
                    this.variableType = value;
                }
            }

            public bool Dynamic
            {
                get
                {
                    return this.dynamic;
                }
                set
                {
                    this.dynamic = value;
                }
            }

            /// <summary>
            /// Always false; setting it throws.
            /// </summary>
            public bool IntroducedViaAnonymousMethod
            {
                get
                {
                    return false;
                }
                set
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }
        }

        /// <summary>
        /// Read-only wrapper over a method's locals that also knows where to fetch their symbol
        /// names; behaves as empty when its array is null.
        /// </summary>
        private class VariableDeclarationCollection : IVariableDeclarationCollection, ICollection, IEnumerable
        {
            /// <summary>
            /// A methodToken of -1 keeps ReadSymbols from doing anything on this shared instance.
            /// </summary>
            private static readonly IVariableDeclarationCollection empty = new MethodBody.VariableDeclarationCollection(null, null, -1);
            private IVariableDeclaration[] array;
            /// <summary>
            /// Passed with location to SymbolReader; -1 or a null location means no lookup, and it
            /// is reset to -1 after the first lookup.
            /// </summary>
            private int methodToken;
            private string location;

            public VariableDeclarationCollection(IVariableDeclaration[] array, string location, int methodToken)
            {
                this.array = array;
                this.methodToken = methodToken;
                this.location = location;
            }

            public void Add(IVariableDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void AddRange(ICollection values)
            {
                throw new NotSupportedException();
            }

            public void Clear()
            {
                throw new NotSupportedException();
            }

            public bool Contains(IVariableDeclaration value)
            {
                return ((this.array != null) && (Array.IndexOf(this.array, value, 0, this.array.Length) != -1));
            }

            public void CopyTo(Array array, int index)
            {
                if (this.array != null)
                {
                    this.array.CopyTo(array, index);
                }
            }

            public IEnumerator GetEnumerator()
            {
                return ((this.array == null) ? EmptyEnumerator.Empty : this.array.GetEnumerator());
            }

            public int IndexOf(IVariableDeclaration value)
            {
                return ((this.array == null) ? -1 : Array.IndexOf(this.array, value, 0, this.array.Length));
            }

            public void Insert(int index, IVariableDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void Remove(IVariableDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public static IVariableDeclarationCollection Empty
            {
                get
                {
                    return empty;
                }
            }

            public bool IsSynchronized
            {
                get
                {
                    return ((this.array != null) && this.array.IsSynchronized);
                }
            }

            public IVariableDeclaration this[int index]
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

            /// <summary>
            /// Replaces generated names with symbol-file names keyed by zero-based slot index.
            /// Slots with no symbol name get a fresh generated name from a table seeded with every
            /// symbol name, so the two never clash; the parameter names from the first pass are not
            /// in that table. It runs at most once, because methodToken becomes -1 even when no
            /// names are found, and then the first-pass names stay.
            /// </summary>
            public void ReadSymbols()
            {
                if ((this.methodToken != -1) && (this.location != null))
                {
                    MethodBody.VariableNameTable nameTable = null;
                    IDictionary localVariableNames = SymbolReader.GetLocalVariableNames(this.location, this.methodToken);
                    if (localVariableNames != null)
                    {
                        for (int i = 0; i < this.array.Length; i++)
                        {
                            IVariableDeclaration declaration = this.array[i];
                            if (localVariableNames.Contains(i))
                            {
                                declaration.Name = (string)localVariableNames[i];
                                declaration.Identifier = i;
                                declaration.Symbol = true;
                            }
                            else
                            {
                                // Built lazily, only when some slot lacks a symbol name.
                                if (nameTable == null)
                                {
                                    string[] existingNames = new string[localVariableNames.Values.Count];
                                    localVariableNames.Values.CopyTo(existingNames, 0);
                                    nameTable = new MethodBody.VariableNameTable(existingNames);
                                }
                                declaration.Name = nameTable.AllocateName(declaration.VariableType);
                                declaration.Identifier = i;
                                declaration.Symbol = false;
                            }
                        }
                    }
                    this.methodToken = -1;
                }
            }

            public int Count
            {
                get
                {
                    return ((this.array == null) ? 0 : this.array.Length);
                }
            }

            public object SyncRoot
            {
                get
                {
                    return ((this.array == null) ? null : this.array.SyncRoot);
                }
            }
        }

        /// <summary>
        /// Generates unique readable local names from types, avoiding names passed in and a fixed
        /// list of reserved words.
        /// </summary>
        private class VariableNameTable
        {
            /// <summary>
            /// Base names never returned bare: the first allocation of one of them already gets the
            /// suffix 2.
            /// </summary>
            private static readonly string[] keywords = new string[] { 
                StringTable2.DecodeAt266Len16(), 
                StringTable2.TextAt256Len8(), 
                StringTable2.ReadFragment11538Len18(), 
                StringTable2.DecodeAt14646Len8(), 
                StringTable2.ReadTextAt20122Len12(), 
                StringTable2.ReadFragment38762Len8(), 
                StringTable2.ReadFragment72452Len12(), 
                StringTable2.DecodeAt91948Len10(), 
                StringTable2.DecodeAt210Len10(), 
                StringTable2.DecodeAt222Len12(), 
                StringTable2.DecodeAt1772Len6(), 
                StringTable2.TextAt30986Len14(), 
                StringTable2.TextAt2098Len10(), 
                StringTable2.DecodeAt16522Len14(), 
                StringTable2.ReadSegment28898x6(), 
                StringTable2.ReadFragment2210Len12(), 
                StringTable2.ReadSegment2210x6(), 
                StringTable2.ReadFragment163680Len12(), 
                StringTable2.DecodeAt40910Len16(), 
                StringTable2.DecodeAt106Len16(), 
                StringTable2.DecodeAt236Len18(), 
                StringTable2.DecodeAt1284Len12(), 
                StringTable2.DecodeAt684Len4(), 
                StringTable2.DecodeAt214Len4()
             };
            /// <summary>
            /// Names to avoid, set at construction and never extended; names handed out are tracked
            /// only through existingCounters.
            /// </summary>
            private ArrayList existingNames = new ArrayList();
            /// <summary>
            /// Maps each base name to the last suffix handed out for it, where 1 means the bare
            /// name.
            /// </summary>
            private Hashtable existingCounters = new Hashtable();

            public VariableNameTable(string[] existingNames)
            {
                this.existingNames.AddRange(existingNames);
            }

            /// <summary>
            /// With nothing taken and base num, the first call returns num and stores 1, and the
            /// second returns num2 and stores 2; if num2 were in existingNames, the second call
            /// would move on to num3.
            /// </summary>
            public string AllocateName(IType type)
            {
                string baseName = CreateBaseName(type);
                int num = 1;
                if (this.existingCounters.Contains(baseName))
                {
                    num = (int)this.existingCounters[baseName];
                    num++;
                }
                // Keyword and taken-name checks only matter on first use; later uses already carry
                // a suffix of 2 or more.
                if ((num == 1) && (Array.IndexOf<string>(keywords, baseName) != -1))
                {
                    num++;
                }
                if ((num == 1) && this.existingNames.Contains(baseName))
                {
                    num++;
                }
                // Steps past suffixed forms that collide with taken names.
                if (num > 1)
                {
                    while (this.existingNames.Contains(baseName + num.ToString(CultureInfo.InvariantCulture)))
                    {
                        num++;
                    }
                }
                if (this.existingCounters.Contains(baseName))
                {
                    this.existingCounters[baseName] = num;
                }
                else
                {
                    this.existingCounters.Add(baseName, num);
                }
                if (num == 1)
                {
                    return baseName;
                }
                return (baseName + num.ToString(CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// Builds a camel-case base name from a type, unwrapping modifiers and recursing into
            /// element types; a type it cannot name keeps the default value.
            /// </summary>
            private static string CreateBaseName(IType type)
            {
                IOptionalModifier modifier = type as IOptionalModifier;
                if (modifier != null)
                {
                    return CreateBaseName(modifier.ElementType);
                }
                IRequiredModifier modifier2 = type as IRequiredModifier;
                if (modifier2 != null)
                {
                    return CreateBaseName(modifier2.ElementType);
                }
                string str = "value";
                IArrayType type2 = type as IArrayType;
                if (type2 != null)
                {
                    // Byte arrays are named buffer; other arrays append Array to the element's
                    // base unless it is already there, so an element base of num becomes numArray
                    // and nested arrays don't repeat the suffix.
                    if (IsType(type2.ElementType, "System", "Byte"))
                    {
                        str = "buffer";
                    }
                    else
                    {
                        str = CreateBaseName(type2.ElementType);
                        if (!str.EndsWith("Array"))
                        {
                            str = str + "Array";
                        }
                    }
                }
                // References and pointers work the same way with Ref and Ptr: an element base of
                // num gives numRef or numPtr.
                IReferenceType type3 = type as IReferenceType;
                if (type3 != null)
                {
                    str = CreateBaseName(type3.ElementType);
                    if (!str.EndsWith("Ref"))
                    {
                        str = str + "Ref";
                    }
                }
                IPointerType type4 = type as IPointerType;
                if (type4 != null)
                {
                    str = CreateBaseName(type4.ElementType);
                    if (!str.EndsWith("Ptr"))
                    {
                        str = str + "Ptr";
                    }
                }
                ITypeReference reference = type as ITypeReference;
                if (reference != null)
                {
                    string typeName = reference.Name;
                    // A non-empty result from the type name replaces the default; names containing
                    // spaces or angle brackets give an empty result and keep value.
                    string str3 = CreateTypeBaseName(typeName);
                    if ((str3 != null) && (str3.Length > 0))
                    {
                        str = str3;
                        // A name whose last word is Value would give the bare default, so that
                        // word is cut off and the word before it used: DefaultValue gives
                        // defaultValue.
                        if ((str == "value") && (typeName.Length > str.Length))
                        {
                            typeName = typeName.Substring(0, typeName.Length - str.Length);
                            str3 = CreateTypeBaseName(typeName);
                            if ((str3 != null) && (str3.Length > 0))
                            {
                                str = str3 + "Value";
                            }
                        }
                    }
                }
                // Types in the System namespace are matched by exact name, others by the base name
                // built so far; listed primitives get short fixed names, so System.Int32 becomes
                // num and System.Int64 becomes lng.
                switch (((reference != null) && (reference.Namespace == "System")) ? reference.Name : str)
                {
                    case "Boolean":
                    case "Byte":
                    case "Char":
                    case "Decimal":
                    case "Double":
                    case "Int16":
                    case "Int32":
                        str = "num";
                        break;

                    case "Int64":
                        str = "lng";
                        break;

                    case "Object":
                        str = "obj";
                        break;

                    case "SByte":
                        str = StringTable2.DecodeSpan170x6();
                        break;

                    case "Single":
                        str = StringTable2.ReadSegment2210x6();
                        break;
                }
                return str;
            }

            /// <summary>
            /// Returns the last word of a type name in lower case, skipping digits: it scans from
            /// the end and stops after the first character whose case differs from the one to its
            /// right. StringBuilder gives builder, XMLReader gives reader, Int32 gives int.
            /// </summary>
            private static string CreateTypeBaseName(string typeName)
            {
                string str = string.Empty;
                for (int i = typeName.Length - 1; i >= 0; i--)
                {
                    char ch2;
                    char ch = typeName[i];
                    if (char.IsDigit(ch))
                    {
                        continue;
                    }
                    if (((ch2 = char.ToLower(ch, CultureInfo.InvariantCulture)) == ' ') || (ch2 == '>') || (ch2 == '<'))
                    {
                        // Spaces or angle brackets anywhere in the scanned part give an empty
                        // result.
                        return string.Empty;
                    }
                    str = ch2 + str;
                    if ((typeName.Length > 1) && ((i + 1) < typeName.Length) && !char.IsDigit(typeName[i + 1]))
                    {
                        bool isLower = char.IsLower(typeName[i]);
                        bool flag2 = char.IsLower(typeName[i + 1]);
                        if (isLower != flag2)
                        {
                            break;
                        }
                    }
                }
                return str;
            }
            /// <summary>
            /// True only for a type reference with exactly this namespace and name; any other IType
            /// gives false.
            /// </summary>
            private static bool IsType(IType type, string namespaceName, string name)
            {
                ITypeReference reference = type as ITypeReference;
                if (reference != null)
                {
                    return ((reference.Namespace == namespaceName) && (reference.Name == name));
                }
                return false;
            }
        }
    }
}
