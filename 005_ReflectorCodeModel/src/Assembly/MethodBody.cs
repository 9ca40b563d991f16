/*
 * Decodes a method body on demand from a backing object that is either null, a raw byte array, or
 * a MethodBodyReader. It exposes the max stack size, the local-initialization flag, local
 * variables, exception handlers and instructions. Instructions come from repeated calls to
 * DecodeInstruction until the bytes run out or decoding stops early. Each local variable gets its
 * type from the module's signature reader and a generated name from VariableNameTable. When
 * symbols are enabled, the first Name read on any local may replace those names once from symbol
 * data. Every result is wrapped in a read-only collection whose mutators throw
 * NotSupportedException.
 */
namespace Reflector.CodeModel.Assembly
{
    using Reflector;
    using Reflector.CodeModel;
    using Reflector.CodeModel.Memory;
    using System;
    using System.Collections;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// A read-only view over one method's body. Its setters throw, and each collection getter
    /// builds a new result on every call instead of keeping one.
    /// </summary>
    internal class MethodBody : IMethodBody
    {
        /// <summary>
        /// Null when there is no body, a byte[] holding only instruction bytes, or a
        /// MethodBodyReader carrying the parsed header. Each getter branches on which of these it
        /// holds.
        /// </summary>
        private object methodBodyReader;
        /// <summary>
        /// Supplies the module for token and signature lookups, the parameters whose names seed
        /// local naming, and the generic context for reading type signatures.
        /// </summary>
        private MethodDeclaration methodDeclaration;

        public MethodBody(MethodDeclaration methodDeclaration, object methodBodyReader)
        {
            this.methodDeclaration = methodDeclaration;
            this.methodBodyReader = methodBodyReader;
        }

        /// <summary>
        /// Reads one instruction at the reader's current position and leaves the reader just past
        /// its operand, which lets the Instructions loop call it repeatedly. Returns null when a
        /// user string is missing or a table count is out of range. Throws NotSupportedException
        /// for operand kinds it cannot decode.
        /// </summary>
        private Instruction DecodeInstruction(ByteArrayReader reader)
        {
            // Taken before the opcode is read, so the Instruction records the offset of its first
            // opcode byte.
            int position = reader.Position;
            object operand = null;
            ushort code = reader.ReadByte();
            // A leading 0xfe byte starts a two-byte opcode: the next byte is added to 0xfe00, so
            // bytes FE 01 give code 0xfe01.
            if (code == 0xfe)
            {
                code = reader.ReadByte();
                code += 0xfe00;
            }
            // The operand kind looked up for the opcode decides how many bytes follow and what
            // object they become.
            switch (OperandType.GetOperandType(code))
            {
                // A one-byte relative offset made absolute by adding it to the position after the
                // operand. An sbyte of -3 read at offset 10 gives 11 - 3 = 8.
                case 15:
                {
                    sbyte shortOffset = reader.ReadSByte();
                    operand = reader.Position + shortOffset;
                    break;
                }
                // The same conversion with a four-byte offset, again relative to the position just
                // after it.
                case 0:
                {
                    int offset = reader.ReadInt32();
                    operand = reader.Position + offset;
                    break;
                }
                case 3:
                    operand = reader.ReadInt64();
                    break;

                case 7:
                    operand = reader.ReadDouble();
                    break;

                // Four-byte, one-byte and single-precision values are kept as read, boxed in their
                // own types.
                case 2:
                    operand = reader.ReadInt32();
                    break;

                case 16:
                    operand = reader.ReadSByte();
                    break;

                case 17:
                    operand = reader.ReadSingle();
                    break;

                // Only the low 24 bits of the token index the module's user strings. A missing
                // string makes the whole decode return null, which ends the instruction loop.
                case 10:
                    operand = this.methodDeclaration.GetModule().GetUserString(reader.ReadInt32() & 0xffffff);
                    if (operand == null)
                    {
                        return null;
                    }
                    break;

                // Unsigned one- and two-byte operands are widened and boxed as int rather than as
                // byte or ushort.
                case 18:
                    operand = (int)reader.ReadByte();
                    break;

                case 14:
                    operand = (int)reader.ReadUInt16();
                    break;

                // These kinds all carry a raw four-byte value, which is stored without resolving
                // it here.
                case 1:
                case 4:
                case 9:
                case 12:
                case 13:
                    operand = reader.ReadInt32();
                    break;

                // A count followed by that many four-byte relative offsets. Each becomes absolute
                // by adding the position after the last offset: a count of 2 read at offset 20
                // ends the table at 32, so a relative 5 yields 37.
                case 11:
                {
                    int count = reader.ReadInt32();
                    // Rejects a count that cannot fit in the remaining bytes, so a corrupt value
                    // cannot allocate a huge array or read past the end. The null return stops
                    // decoding.
                    if ((count < 0) || (count > ((reader.Length - reader.Position) / 4)))
                    {
                        return null;
                    }
                    int[] offsets = new int[count];
                    for (int i = 0; i < count; i++)
                    {
                        offsets[i] = reader.ReadInt32();
                    }
                    int[] targets = new int[count];
                    for (int j = 0; j < count; j++)
                    {
                        targets[j] = reader.Position + offsets[j];
                    }
                    operand = targets;
                    break;
                }
                case 6:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown operand type '{0}'.", new object[] { "InlinePhi" }));

                // Returns at once with no operand read and without the method declaration attached
                // to the Instruction.
                case 19:
                    return new Instruction(null, position, code, operand);

                default:
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Unknown operand type for code '{0}'.", new object[] { code.ToString("x4") }));

                // No operand bytes follow, so the operand stays null.
                case 5:
                    break;
            }
            return new Instruction(this.methodDeclaration, position, code, operand);
        }

        /// <summary>
        /// Returns 0 with no body and 8 for a bare byte array. Only a MethodBodyReader supplies the
        /// header value. The setter throws.
        /// </summary>
        public int MaxStack
        {
            get
            {
                if (this.methodBodyReader == null)
                {
                    return 0;
                }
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

        /// <summary>
        /// True unless a MethodBodyReader is present, in which case its header-derived flag
        /// decides.
        /// </summary>
        public bool InitializeLocalVariables
        {
            get
            {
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
        /// Decodes the local signature on each read and returns a new collection. It returns the
        /// shared empty one when there is no reader, the token is zero, or the signature declares
        /// zero locals.
        /// </summary>
        public IVariableDeclarationCollection LocalVariables
        {
            get
            {
                MethodBodyReader methodBodyReader = this.methodBodyReader as MethodBodyReader;
                if (methodBodyReader != null)
                {
                    // Zero means the method has no local signature.
                    int offset = methodBodyReader.LocalVariableSignatureToken;
                    if (offset != 0)
                    {
                        Module module = this.methodDeclaration.GetModule();
                        ITypeDeclaration declaringType = this.methodDeclaration.DeclaringType as ITypeDeclaration;
                        int signatureOffset = module.GetLocalVariableSignatureOffset(offset);
                        ByteArrayReader reader = module.AllocateByteArrayReader(signatureOffset);
                        // The signature must start with kind 7. Anything else throws before any
                        // local is built.
                        int signatureKind = reader.ReadCompressedInt32();
                        if (signatureKind != 7)
                        {
                            throw new NotSupportedException("Invalid local variable signature " + signatureKind.ToString("X2", CultureInfo.InvariantCulture) + ".");
                        }
                        int count = reader.ReadCompressedInt32();
                        if (count != 0)
                        {
                            // The name table is seeded with the parameter names, so a generated
                            // local name never equals one of them. A parameter named num makes the
                            // first numeric local num2.
                            int parameterCount = this.methodDeclaration.Parameters.Count;
                            string[] bases = new string[parameterCount + count];
                            int index = 0;
                            for (int i = 0; i < parameterCount; i++)
                            {
                                bases[index++] = this.methodDeclaration.Parameters[i].Name;
                            }
                            VariableNameTable table = new VariableNameTable(bases);
                            IVariableDeclaration[] declarations = new VariableDeclaration[count];
                            string location = null;
                            int methodToken = -1;
                            // The location and method token are captured only when the assembly
                            // manager has symbols turned on. Otherwise the collection keeps null
                            // and -1, and ReadSymbols does nothing.
                            if (this.methodDeclaration.GetModule().Assembly.AssemblyManager.Symbols)
                            {
                                location = this.methodDeclaration.GetModule().Location;
                                methodToken = this.methodDeclaration.Token;
                            }
                            VariableDeclarationCollection variables = new VariableDeclarationCollection(declarations, location, methodToken);
                            for (int j = 0; j < declarations.Length; j++)
                            {
                                bool hasModifiers = false;
                                // Every local of this signature gets the same token, the signature
                                // token ORed with 0x11000000. The collection is its owner so that
                                // the first Name read can trigger symbol loading.
                                declarations[j] = new VariableDeclaration(variables, offset | 0x11000000);
                                // Reads the next type from the signature, using the declaring type
                                // and this method as generic context. The flag the reader sets is
                                // stored as Pinned.
                                declarations[j].VariableType = module.ReadTypeSignature(reader, declaringType as IGenericArgumentProvider, this.methodDeclaration as IGenericArgumentProvider, ref hasModifiers);
                                declarations[j].Pinned = hasModifiers;
                                // This assignment goes through the setter, not the getter, so
                                // symbol loading stays deferred. Identifier is the slot index.
                                declarations[j].Name = table.AllocateName(declarations[j].VariableType);
                                declarations[j].Identifier = j;
                            }
                            // The reader taken from the module is handed back on both the
                            // non-empty and the zero-count paths.
                            module.FreeByteArrayReader(reader);
                            return variables;
                        }
                        module.FreeByteArrayReader(reader);
                    }
                }
                return VariableDeclarationCollection.Empty;
            }
        }

        /// <summary>
        /// Parses the section bytes copied by MethodBodyReader into handler objects on every read.
        /// Without a reader or clause bytes it returns the shared empty collection.
        /// </summary>
        public IExceptionHandlerCollection ExceptionHandlers
        {
            get
            {
                IExceptionHandler[] handlers = null;
                MethodBodyReader methodBodyReader = this.methodBodyReader as MethodBodyReader;
                if ((methodBodyReader != null) && (methodBodyReader.ExceptionClauses != null))
                {
                    ByteArrayReader reader = new ByteArrayReader(methodBodyReader.ExceptionClauses);
                    // Counts handlers filled across all sections and is the next slot to write.
                    int i = 0;
                    byte sectionKind;
                    // One pass per data section. The loop continues while the section kind has its
                    // 0x80 bit set.
                    do
                    {
                        sectionKind = reader.ReadByte();
                        // Bit 0x40 clear selects the small layout: a one-byte size followed by two
                        // skipped bytes. Otherwise the size is three bytes, little-endian, so
                        // bytes 34 12 00 give 0x1234.
                        bool small = (sectionKind & 0x40) == 0;
                        int dataSize = 0;
                        if (small)
                        {
                            dataSize = reader.ReadByte();
                            reader.SkipBytes(2);
                        }
                        else
                        {
                            byte[] buffer = reader.ReadBytes(3);
                            dataSize = (buffer[2] << 16) | (buffer[1] << 8) | buffer[0];
                        }
                        // Fat sections without the 0x01 bit are jumped over by their size. Small
                        // sections are always read as clauses.
                        if (!small && ((sectionKind & 1) == 0))
                        {
                            reader.Position += dataSize;
                        }
                        else
                        {
                            // Small clauses take 12 bytes and fat ones 24. Integer division drops
                            // any remainder, so a small size of 28 yields 2 clauses.
                            int clauseCount = small ? (dataSize / 12) : (dataSize / 0x18);
                            // The array grows section by section, copying the i handlers already
                            // read, so sections accumulate into one array.
                            if (handlers == null)
                            {
                                handlers = new IExceptionHandler[clauseCount];
                            }
                            else
                            {
                                IExceptionHandler[] resized = new IExceptionHandler[i + clauseCount];
                                Array.Copy(handlers, resized, i);
                                handlers = resized;
                            }
                            for (int j = 0; j < clauseCount; j++)
                            {
                                int clauseFlags;
                                int tryOffset;
                                int tryLength;
                                int handlerOffset;
                                int handlerLength;
                                int tokenOrFilterOffset;
                                // Small clauses use two-byte flags and offsets with one-byte
                                // lengths; fat clauses use four bytes for every field. The last
                                // field is a type token for catch clauses and a filter offset for
                                // filter clauses.
                                if (small)
                                {
                                    clauseFlags = reader.ReadInt16();
                                    tryOffset = reader.ReadInt16();
                                    tryLength = reader.ReadByte();
                                    handlerOffset = reader.ReadInt16();
                                    handlerLength = reader.ReadByte();
                                    tokenOrFilterOffset = reader.ReadInt32();
                                }
                                else
                                {
                                    clauseFlags = reader.ReadInt32();
                                    tryOffset = reader.ReadInt32();
                                    tryLength = reader.ReadInt32();
                                    handlerOffset = reader.ReadInt32();
                                    handlerLength = reader.ReadInt32();
                                    tokenOrFilterOffset = reader.ReadInt32();
                                }
                                // The low three bits choose the kind. Values 3, 5, 6 and 7 throw,
                                // so one such clause fails the whole property.
                                switch (clauseFlags & 7)
                                {
                                    case 0:
                                    {
                                        ITypeDeclaration module = this.methodDeclaration.DeclaringType as ITypeDeclaration;
                                        // The catch type is resolved from the token with the
                                        // declaring type and this method as context.
                                        IType catchType = this.methodDeclaration.GetModule().ReadTypeOrTypeReference(tokenOrFilterOffset, module, this.methodDeclaration);
                                        handlers[i++] = new ExceptionHandler { Type = ExceptionHandlerType.Catch, TryOffset = tryOffset, TryLength = tryLength, HandlerOffset = handlerOffset, HandlerLength = handlerLength, CatchType = catchType };
                                        break;
                                    }
                                    case 1:
                                        handlers[i++] = new ExceptionHandler { Type = ExceptionHandlerType.Filter, TryOffset = tryOffset, TryLength = tryLength, HandlerOffset = handlerOffset, HandlerLength = handlerLength, FilterOffset = tokenOrFilterOffset };
                                        break;

                                    case 2:
                                        handlers[i++] = new ExceptionHandler { Type = ExceptionHandlerType.Finally, TryOffset = tryOffset, TryLength = tryLength, HandlerOffset = handlerOffset, HandlerLength = handlerLength };
                                        break;

                                    case 4:
                                        handlers[i++] = new ExceptionHandler { Type = ExceptionHandlerType.Fault, TryOffset = tryOffset, TryLength = tryLength, HandlerOffset = handlerOffset, HandlerLength = handlerLength };
                                        break;

                                    default:
                                        throw new NotSupportedException("Unknown exception handler type.");
                                }
                            }
                        }
                    }
                    while ((sectionKind & 0x80) != 0);
                    // handlers is still null if every section was skipped, and the collection then
                    // behaves as empty.
                    return new ExceptionHandlerCollection(handlers);
                }
                return ExceptionHandlerCollection.Empty;
            }
        }

        /// <summary>
        /// Decodes the instructions on every read, from the reader's Code or from the raw byte
        /// array. With no body it returns the shared empty collection.
        /// </summary>
        public IInstructionCollection Instructions
        {
            get
            {
                ByteArrayReader reader = null;
                MethodBodyReader methodBodyReader = this.methodBodyReader as MethodBodyReader;
                if (methodBodyReader != null)
                {
                    reader = new ByteArrayReader(methodBodyReader.Code);
                }
                else if (this.methodBodyReader is byte[])
                {
                    reader = new ByteArrayReader((byte[])this.methodBodyReader);
                }
                if (reader != null)
                {
                    // The initial capacity assumes roughly one instruction per five bytes; the
                    // list grows past that if needed.
                    ArrayList decoded = new ArrayList(reader.Length / 5);
                    while (reader.Position < reader.Length)
                    {
                        // A null result ends the list without adding anything, and the remaining
                        // bytes are ignored.
                        Instruction instruction = this.DecodeInstruction(reader);
                        if (instruction == null)
                        {
                            break;
                        }
                        decoded.Add(instruction);
                        // An instruction that fails validation is still kept, but nothing after it
                        // is decoded.
                        if (!instruction.Validate())
                        {
                            break;
                        }
                    }
                    // The list is copied into a typed array, because the collection wraps an
                    // IInstruction[].
                    IInstruction[] instructions = new IInstruction[decoded.Count];
                    decoded.CopyTo(instructions, 0);
                    return new InstructionCollection(instructions);
                }
                return InstructionCollection.Empty;
            }
        }

        /// <summary>
        /// A read-only wrapper over a handler array. A null array counts as empty for Count,
        /// Contains, IndexOf, CopyTo and enumeration. Every mutator and the indexer setter throw
        /// NotSupportedException.
        /// </summary>
        private class ExceptionHandlerCollection : IExceptionHandlerCollection, ICollection, IEnumerable
        {
            /// <summary>
            /// A shared instance over a null array, returned whenever a method has no clause data.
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

            /// <summary>
            /// Searches the whole array with Array.IndexOf, so matching follows the handlers' own
            /// Equals.
            /// </summary>
            public bool Contains(IExceptionHandler value)
            {
                return ((this.array != null) && (Array.IndexOf<IExceptionHandler>(this.array, value, 0, this.array.Length) != -1));
            }

            /// <summary>
            /// EmptyEnumerator.Empty stands in when there is no array.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                if (this.array == null)
                {
                    return EmptyEnumerator.Empty;
                }
                return this.array.GetEnumerator();
            }

            public int IndexOf(IExceptionHandler value)
            {
                if (this.array != null)
                {
                    return Array.IndexOf<IExceptionHandler>(this.array, value, 0, this.array.Length);
                }
                return -1;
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

            /// <summary>
            /// With a null array nothing is copied and the target is left unchanged.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                if (this.array != null)
                {
                    this.array.CopyTo(array, index);
                }
            }

            /// <summary>
            /// Zero for the null-array instance.
            /// </summary>
            public int Count
            {
                get
                {
                    if (this.array != null)
                    {
                        return this.array.Length;
                    }
                    return 0;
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

            public bool IsSynchronized
            {
                get
                {
                    return ((this.array != null) && this.array.IsSynchronized);
                }
            }

            /// <summary>
            /// Null when there is no array to lock on.
            /// </summary>
            public object SyncRoot
            {
                get
                {
                    if (this.array != null)
                    {
                        return this.array.SyncRoot;
                    }
                    return null;
                }
            }

            public static IExceptionHandlerCollection Empty
            {
                get
                {
                    return empty;
                }
            }
        }

        /// <summary>
        /// The same read-only, null-tolerant wrapper as the handler collection, holding decoded
        /// instructions in decode order.
        /// </summary>
        private class InstructionCollection : IInstructionCollection, ICollection, IEnumerable
        {
            /// <summary>
            /// A shared empty instance, returned when there is no body to decode.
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

            /// <summary>
            /// Uses Array.IndexOf over the full array, so equality is whatever the instructions
            /// define.
            /// </summary>
            public bool Contains(IInstruction value)
            {
                return ((this.array != null) && (Array.IndexOf<IInstruction>(this.array, value, 0, this.array.Length) != -1));
            }

            public IEnumerator GetEnumerator()
            {
                if (this.array == null)
                {
                    return EmptyEnumerator.Empty;
                }
                return this.array.GetEnumerator();
            }

            public int IndexOf(IInstruction value)
            {
                if (this.array != null)
                {
                    return Array.IndexOf<IInstruction>(this.array, value, 0, this.array.Length);
                }
                return -1;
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

            /// <summary>
            /// Does nothing when the array is null.
            /// </summary>
            public void CopyTo(Array array, int index)
            {
                if (this.array != null)
                {
                    this.array.CopyTo(array, index);
                }
            }

            /// <summary>
            /// Zero for the empty instance, so callers can loop on Count without a null check.
            /// </summary>
            public int Count
            {
                get
                {
                    if (this.array != null)
                    {
                        return this.array.Length;
                    }
                    return 0;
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

            public bool IsSynchronized
            {
                get
                {
                    return ((this.array != null) && this.array.IsSynchronized);
                }
            }

            public object SyncRoot
            {
                get
                {
                    if (this.array != null)
                    {
                        return this.array.SyncRoot;
                    }
                    return null;
                }
            }

            public static IInstructionCollection Empty
            {
                get
                {
                    return empty;
                }
            }
        }

        /// <summary>
        /// A local slot with a type, a generated or symbol-supplied name, a slot index and a pinned
        /// flag. It keeps its owning collection until the first Name read, so symbol names can be
        /// loaded lazily.
        /// </summary>
        private class VariableDeclaration : IVariableReference, IVariableDeclaration, IMetadataItem, IDynamicVariableDeclaration
        {
            private bool dynamic;
            private int identifier;
            private string name;
            private MethodBody.VariableDeclarationCollection owner;
            private bool pinned;
            private bool symbol;
            /// <summary>
            /// One value shared by every local of a signature, set once in the constructor.
            /// </summary>
            private int token;
            private IType variableType;

            public VariableDeclaration(MethodBody.VariableDeclarationCollection owner, int token)
            {
                this.owner = owner;
                this.token = token;
            }

            /// <summary>
            /// Equal when the other IVariableDeclaration has the same Identifier, Name,
            /// VariableType and Pinned. Reading Name on either side may run symbol loading first.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (this == obj)
                {
                    return true;
                }
                IVariableDeclaration variable = obj as IVariableDeclaration;
                if (variable != null)
                {
                    if (this == variable)
                    {
                        return true;
                    }
                    if (!this.Identifier.Equals(variable.Identifier))
                    {
                        return false;
                    }
                    if (!this.Name.Equals(variable.Name))
                    {
                        return false;
                    }
                    if (!this.VariableType.Equals(variable.VariableType))
                    {
                        return false;
                    }
                    if (!this.Pinned.Equals(variable.Pinned))
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Hashes only Name, which equal declarations share, so the hash stays consistent with
            /// Equals.
            /// </summary>
            public override int GetHashCode()
            {
                return this.Name.GetHashCode();
            }

            /// <summary>
            /// A declaration is its own resolved form.
            /// </summary>
            public IVariableDeclaration Resolve()
            {
                return this;
            }

            /// <summary>
            /// Writes the type text, a space, the identifier in braces, then the name. Slot 2 named
            /// str ends in {2}str.
            /// </summary>
            public override string ToString()
            {
                using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
                {
                    writer.Write(this.VariableType.ToString());
                    writer.Write(" ");
                    writer.Write("{" + this.Identifier.ToString() + "}");
                    writer.Write(this.Name);
                    return writer.ToString();
                }
            }

            public int Token
            {
                get
                {
                    return this.token;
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

            public string Name
            {
                get
                {
                    // On the first read the owner's ReadSymbols runs and the owner reference is
                    // dropped, so each local triggers it at most once. The collection also guards
                    // itself against a second run.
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

            /// <summary>
            /// Set by ReadSymbols: true when the name came from symbol data, false when it was
            /// regenerated there.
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
            /// Always false. Setting it throws a plain Exception.
            /// </summary>
            public bool IntroducedViaAnonymousMethod
            {
                get
                {
                    return false;
                }
                set
                {
                    throw new Exception("Method variables cannot be introduced");
                }
            }
        }

        /// <summary>
        /// A read-only list of locals that also keeps the module location and method token needed
        /// to swap generated names for names from symbol data.
        /// </summary>
        private class VariableDeclarationCollection : IVariableDeclarationCollection, ICollection, IEnumerable
        {
            /// <summary>
            /// A shared empty instance. Its -1 token and null location make ReadSymbols return
            /// immediately.
            /// </summary>
            private static readonly IVariableDeclarationCollection empty = new MethodBody.VariableDeclarationCollection(null, null, -1);
            private IVariableDeclaration[] array;
            private string location;
            private int methodToken;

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
                return ((this.array != null) && (Array.IndexOf<IVariableDeclaration>(this.array, value, 0, this.array.Length) != -1));
            }

            public IEnumerator GetEnumerator()
            {
                if (this.array == null)
                {
                    return EmptyEnumerator.Empty;
                }
                return this.array.GetEnumerator();
            }

            public int IndexOf(IVariableDeclaration value)
            {
                if (this.array != null)
                {
                    return Array.IndexOf<IVariableDeclaration>(this.array, value, 0, this.array.Length);
                }
                return -1;
            }

            public void Insert(int index, IVariableDeclaration value)
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Runs only while a method token and location are set. It then clears the token, so
            /// later calls return at once even when no names were found.
            /// </summary>
            public void ReadSymbols()
            {
                if ((this.methodToken != -1) && (this.location != null))
                {
                    MethodBody.VariableNameTable table = null;
                    // Maps slot indexes to names. A null result leaves the generated names in
                    // place.
                    IDictionary localVariableNames = SymbolReader.GetLocalVariableNames(this.location, this.methodToken);
                    if (localVariableNames != null)
                    {
                        for (int i = 0; i < this.array.Length; i++)
                        {
                            IVariableDeclaration declaration = this.array[i];
                            // A slot with a symbol name takes it and is marked Symbol. Identifier
                            // is reset to the slot index in both branches.
                            if (localVariableNames.Contains(i))
                            {
                                declaration.Name = (string)localVariableNames[i];
                                declaration.Identifier = i;
                                declaration.Symbol = true;
                            }
                            else
                            {
                                // The fallback table is built only when first needed. It is seeded
                                // with all symbol names, so a regenerated name cannot repeat one
                                // that came from symbols. Parameter names are not part of this
                                // seed.
                                if (table == null)
                                {
                                    string[] bases = new string[localVariableNames.Values.Count];
                                    localVariableNames.Values.CopyTo(bases, 0);
                                    table = new MethodBody.VariableNameTable(bases);
                                }
                                declaration.Name = table.AllocateName(declaration.VariableType);
                                declaration.Identifier = i;
                                declaration.Symbol = false;
                            }
                        }
                    }
                    this.methodToken = -1;
                }
            }

            public void Remove(IVariableDeclaration value)
            {
                throw new NotSupportedException();
            }

            public void RemoveAt(int index)
            {
                throw new NotSupportedException();
            }

            public void CopyTo(Array array, int index)
            {
                if (this.array != null)
                {
                    this.array.CopyTo(array, index);
                }
            }

            public int Count
            {
                get
                {
                    if (this.array != null)
                    {
                        return this.array.Length;
                    }
                    return 0;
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

            public bool IsSynchronized
            {
                get
                {
                    return ((this.array != null) && this.array.IsSynchronized);
                }
            }

            public object SyncRoot
            {
                get
                {
                    if (this.array != null)
                    {
                        return this.array.SyncRoot;
                    }
                    return null;
                }
            }

            public static IVariableDeclarationCollection Empty
            {
                get
                {
                    return empty;
                }
            }
        }

        /// <summary>
        /// Hands out readable local names derived from types. It adds a numeric suffix to avoid a
        /// list of reserved words, names supplied at construction, and names it already returned
        /// for the same base.
        /// </summary>
        private class VariableNameTable
        {
            /// <summary>
            /// A base in this list is never returned bare: its first use already gets suffix 2, so
            /// the first object local, whose base is obj, becomes obj2.
            /// </summary>
            private static readonly string[] keywords = new string[] { "delegate", "enum", "namespace", "base", "switch", "char", "string", "event", "class", "struct", "ref", "default", "value", "checked", "new", "object", "obj", "double", "continue", "internal", "interface", "return", "is", "as" };
            /// <summary>
            /// Maps each base name to the last suffix handed out for it; 1 means the bare name was
            /// used.
            /// </summary>
            private Hashtable existingCounters = new Hashtable();
            /// <summary>
            /// Names that must not be produced, such as parameter or symbol names. Names this table
            /// returns are not added here.
            /// </summary>
            private ArrayList existingNames = new ArrayList();

            public VariableNameTable(string[] existingNames)
            {
                this.existingNames.AddRange(existingNames);
            }

            /// <summary>
            /// Example with str already in the existing list: the first string local finds no
            /// counter, sees str taken, moves to 2 and returns str2. The next one starts from the
            /// stored 2, becomes 3, and returns str3 unless str3 is taken.
            /// </summary>
            public string AllocateName(IType type)
            {
                string baseName = CreateBaseName(type);
                int counter = 1;
                if (this.existingCounters.Contains(baseName))
                {
                    counter = (int)this.existingCounters[baseName];
                    counter++;
                }
                // The keyword and existing-name checks only apply on a base's first use; later
                // uses already start above 1.
                if ((counter == 1) && (Array.IndexOf<string>(keywords, baseName) != -1))
                {
                    counter++;
                }
                if ((counter == 1) && this.existingNames.Contains(baseName))
                {
                    counter++;
                }
                // A suffixed candidate is advanced past any name in the existing list.
                if (counter > 1)
                {
                    while (this.existingNames.Contains(baseName + counter.ToString(CultureInfo.InvariantCulture)))
                    {
                        counter++;
                    }
                }
                // Storing the suffix used makes the next request for this base start above it.
                if (this.existingCounters.Contains(baseName))
                {
                    this.existingCounters[baseName] = counter;
                }
                else
                {
                    this.existingCounters.Add(baseName, counter);
                }
                if (counter == 1)
                {
                    return baseName;
                }
                return (baseName + counter.ToString(CultureInfo.InvariantCulture));
            }

            /// <summary>
            /// Derives a lowercase base name from the type's shape. It falls back to local when
            /// nothing more specific applies.
            /// </summary>
            private static string CreateBaseName(IType type)
            {
                // Optional and required modifiers are looked through to their element type.
                Reflector.CodeModel.IOptionalModifier modifier = type as Reflector.CodeModel.IOptionalModifier;
                if (modifier != null)
                {
                    return CreateBaseName(modifier.ElementType);
                }
                Reflector.CodeModel.IRequiredModifier requiredModifier = type as Reflector.CodeModel.IRequiredModifier;
                if (requiredModifier != null)
                {
                    return CreateBaseName(requiredModifier.ElementType);
                }
                string name = "local";
                IArrayType arrayType = type as IArrayType;
                if (arrayType != null)
                {
                    // Byte arrays become buffer. Other arrays append Array to the element's base,
                    // so an int array gives numArray.
                    if (IsType(arrayType.ElementType, "System", "Byte"))
                    {
                        name = "buffer";
                    }
                    else
                    {
                        name = CreateBaseName(arrayType.ElementType);
                        if (!name.EndsWith("Array"))
                        {
                            name = name + "Array";
                        }
                    }
                }
                // References and pointers likewise append Ref or Ptr, unless the element's name
                // already ends with it.
                Reflector.CodeModel.IReferenceType referenceType = type as Reflector.CodeModel.IReferenceType;
                if (referenceType != null)
                {
                    name = CreateBaseName(referenceType.ElementType);
                    if (!name.EndsWith("Ref"))
                    {
                        name = name + "Ref";
                    }
                }
                IPointerType pointerType = type as IPointerType;
                if (pointerType != null)
                {
                    name = CreateBaseName(pointerType.ElementType);
                    if (!name.EndsWith("Ptr"))
                    {
                        name = name + "Ptr";
                    }
                }
                // Named types use the last word of their name: Int32 gives int, which the switch
                // below turns into num.
                ITypeReference reference = type as ITypeReference;
                if (reference != null)
                {
                    string typeName = reference.Name;
                    string typeBaseName = CreateTypeBaseName(typeName);
                    if ((typeBaseName != null) && (typeBaseName.Length > 0))
                    {
                        name = typeBaseName;
                        // A name whose last word is Collection uses the word before it in plural.
                        // StringCollection gives collection, then String gives string, and the
                        // result is strings.
                        if ((name == "collection") && (typeName.Length > name.Length))
                        {
                            typeName = typeName.Substring(0, typeName.Length - name.Length);
                            typeBaseName = CreateTypeBaseName(typeName);
                            if ((typeBaseName != null) && (typeBaseName.Length > 0))
                            {
                                name = typeBaseName + "s";
                            }
                        }
                    }
                }
                // Common primitive bases are replaced with short names; any other base passes
                // through unchanged.
                switch (name)
                {
                    case "int":
                    case "uint":
                    case "byte":
                    case "float":
                    case "single":
                    case "double":
                    case "decimal":
                        name = "num";
                        break;

                    case "boolean":
                        name = "flag";
                        break;

                    case "char":
                        name = "ch";
                        break;

                    case "string":
                        name = "str";
                        break;

                    case "object":
                        name = "obj";
                        break;
                }
                return name;
            }

            /// <summary>
            /// Walks the name from the end, skipping digits and lowercasing each letter, and stops
            /// after a letter whose case differs from the next letter's. XmlReader gives reader; an
            /// all-caps or all-lowercase name is used whole.
            /// </summary>
            private static string CreateTypeBaseName(string typeName)
            {
                string result = string.Empty;
                for (int i = typeName.Length - 1; i >= 0; i--)
                {
                    char ch = typeName[i];
                    if (!char.IsDigit(ch))
                    {
                        char lower = char.ToLower(ch, CultureInfo.InvariantCulture);
                        result = lower + result;
                        // A space or angle bracket in the trailing word returns empty, so the
                        // caller keeps its default name.
                        switch (lower)
                        {
                            case ' ':
                            case '>':
                            case '<':
                                return string.Empty;
                        }
                        // The check is skipped when the next character is a digit, so in Int32 the
                        // t is not compared with 3 and the walk continues to I.
                        if ((typeName.Length > 1) && ((i + 1) < typeName.Length) && !char.IsDigit(typeName[i + 1]) && (char.IsLower(typeName[i]) != char.IsLower(typeName[i + 1])))
                        {
                            break;
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// True only for a type reference whose namespace and name both match exactly.
            /// </summary>
            private static bool IsType(IType type, string namespaceName, string name)
            {
                ITypeReference reference = type as ITypeReference;
                return ((reference != null) && ((reference.Namespace == namespaceName) && (reference.Name == name)));
            }
        }
    }
}
