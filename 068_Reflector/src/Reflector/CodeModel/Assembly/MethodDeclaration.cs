/*
 * Models a method defined in the assembly being read. It is built from a token, a flags word, a
 * name, a signature handle and an opaque body reader, and it fills in signature details only when
 * they are first asked for. The signature blob is parsed through the declaring type's module in
 * two passes. DecodeMethodSignatureCount reads the calling convention and creates empty slots for
 * the parameters, the generic parameters and the return type. DecodeMethodSignature then parses
 * the actual types, and one bit of the flags word marks each pass as finished so it is not
 * repeated. While loading metadata, the module feeds names, parameter flags, overrides, attributes
 * and generic parameters through internal setters, and nested read-only collections expose the
 * internal arrays.
 */
namespace Reflector.CodeModel.Assembly {
    using System;
    using System.Collections;
    
    
    internal class MethodDeclaration : IMethodDeclaration, IMethodReference, IMetadataItem, IMethodSignature, IMemberDeclaration, IMemberReference, ICustomAttributeProvider, IDocumentationProvider, IGenericArgumentProvider, IComparable {
        private int token;
        private string name;
        /// <summary>
        /// Handle passed to module.AllocateByteArrayReader to get a reader over the signature blob.
        /// Each decode pass opens its own reader from it and reads from the start.
        /// </summary>
        private int signature;
        /// <summary>
        /// Holds the method attribute bits plus internal state. 512 marks the full decode as done,
        /// 8192 and 16384 hold HasThis and ExplicitThis from the signature, and 32768 marks the
        /// count pass as done.
        /// </summary>
        private ushort flags;
        private TypeDeclaration declaringType;
        /// <summary>
        /// Null until the first AddCustomAttribute; TranslatePreserveSigAttribute can later shrink
        /// it, down to an empty array.
        /// </summary>
        private ICustomAttribute[] customAttributes;
        private MethodCallingConvention callingConvention;
        /// <summary>
        /// Null when the count pass saw a Void return element type, unless SetParameterFlags later
        /// creates one for the return value. Otherwise it is a MethodReturnType that is linked back
        /// to this method and resolves its type lazily.
        /// </summary>
        private MethodReturnType returnType;
        /// <summary>
        /// Null until AddOverride is first called.
        /// </summary>
        private IMethodReference[] overrides;
        /// <summary>
        /// Created by the count pass with one ParameterDeclaration per signature parameter, or left
        /// null for zero parameters. The types and names in these slots are filled in later.
        /// </summary>
        private MethodDeclaration.ParameterDeclaration[] parameters;
        /// <summary>
        /// Sized by the count pass from the signature's generic parameter count, or null when that
        /// count is zero. Slots stay null until AddGenericParameter stores them.
        /// </summary>
        private GenericParameter[] genericParameters;
        /// <summary>
        /// Handed unchanged to MethodBody. Null means Body returns null.
        /// </summary>
        private object methodBodyReader;
        
        public MethodDeclaration(TypeDeclaration declaringType, int token, ushort flags, string name, int signature, object methodBodyReader) {
            this.declaringType = declaringType;
            this.token = token;
            this.name = name;
            this.signature = signature;
            this.methodBodyReader = methodBodyReader;
            // 7671 keeps the bit values 1, 2, 4, 16, 32, 64, 128, 256, 1024, 2048 and 4096, which
            // are exactly the bits the attribute properties below read. It clears 8, 512, 8192,
            // 16384 and 32768. For example, an input of 0xFFFF becomes 7671, so neither decode
            // marker and neither this-flag starts out set.
            this.flags = ((ushort)((flags & 7671)));
        }
        
        /// <summary>
        /// A declaration resolves to itself.
        /// </summary>
        public IMethodDeclaration Resolve() {
            return this;
        }
        
        /// <summary>
        /// This type reports no generic method and rejects setting one.
        /// </summary>
        public IMethodReference GenericMethod {
            get {
                return null;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// Wraps the current overrides array without copying it. AddOverride replaces the array
        /// rather than growing it in place, so a collection returned earlier keeps showing the
        /// older, shorter array.
        /// </summary>
        public IMethodReferenceCollection Overrides {
            get {
                if ((overrides == null)) {
                    return Reflector.CodeModel.Assembly.MethodDeclaration.MethodReferenceCollection.Empty;
                }
                return new Reflector.CodeModel.Assembly.MethodDeclaration.MethodReferenceCollection(overrides);
            }
        }
        
        /// <summary>
        /// Creates a new MethodBody on every read from this method and the stored reader; nothing
        /// is cached here.
        /// </summary>
        public object Body {
            get {
                if ((methodBodyReader != null)) {
                    return new MethodBody(this, methodBodyReader);
                }
                return null;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// Runs the full decode, not just the count pass, before wrapping the generic parameter
        /// slots. Slots that AddGenericParameter has not filled yet appear as null entries.
        /// </summary>
        public ITypeCollection GenericArguments {
            get {
                this.DecodeMethodSignature();
                if ((genericParameters == null)) {
                    return TypeCollection.Empty;
                }
                return new TypeCollection(genericParameters);
            }
        }
        
        /// <summary>
        /// After the count pass, a null returnType means the return is Void, and the module's void
        /// return type is returned. Any other return type is the lazy MethodReturnType, whose Type
        /// getter triggers the full decode.
        /// </summary>
        public IMethodReturnType ReturnType {
            get {
                this.DecodeMethodSignatureCount();
                if ((returnType == null)) {
                    return declaringType.GetModule().ReadVoidMethodReturnType();
                }
                return returnType;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// Only the count pass is needed here, because each ParameterDeclaration decodes its own
        /// type on demand through ParameterType.
        /// </summary>
        public IParameterDeclarationCollection Parameters {
            get {
                this.DecodeMethodSignatureCount();
                if ((parameters == null)) {
                    return Reflector.CodeModel.Assembly.MethodDeclaration.ParameterDeclarationCollection.Empty;
                }
                return new Reflector.CodeModel.Assembly.MethodDeclaration.ParameterDeclarationCollection(parameters);
            }
        }
        
        /// <summary>
        /// The count pass stores the calling convention from the low four bits of the first
        /// signature value.
        /// </summary>
        public MethodCallingConvention CallingConvention {
            get {
                this.DecodeMethodSignatureCount();
                return callingConvention;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// The count pass writes this bit through the setter below. That setter never triggers
        /// decoding, so the decode call in this getter cannot recurse.
        /// </summary>
        public bool HasThis {
            get {
                this.DecodeMethodSignatureCount();
                return ((flags & 8192) 
                            != 0);
            }
            // The count pass also uses this setter. A value set by a caller after that pass stays
            // in place, because the pass does not run again.
            set {
                flags = ((ushort)(((flags & -8193) 
                                | (value ? 8192 : 0))));
            }
        }
        
        public bool ExplicitThis {
            get {
                this.DecodeMethodSignatureCount();
                return ((flags & 16384) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -16385) 
                                | (value ? 16384 : 0))));
            }
        }
        
        public IType DeclaringType {
            get {
                return declaringType;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        public string Name {
            get {
                return name;
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// The low three bits of the flags are cast straight to MethodVisibility; for example,
        /// flags 22 gives 22 &amp; 7 = 6.
        /// </summary>
        public MethodVisibility Visibility {
            get {
                return ((MethodVisibility)((flags & 7)));
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        /// <summary>
        /// Each attribute property from here to RuntimeSpecialName reads and writes one bit of the
        /// flags word and, unlike HasThis, needs no signature decode. Each setter clears its bit
        /// with the complementary mask and then ORs it back in, leaving the other bits untouched.
        /// </summary>
        public bool Static {
            get {
                return ((flags & 16) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -17) 
                                | (value ? 16 : 0))));
            }
        }
        
        public bool Final {
            get {
                return ((flags & 32) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -33) 
                                | (value ? 32 : 0))));
            }
        }
        
        public bool Virtual {
            get {
                return ((flags & 64) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -65) 
                                | (value ? 64 : 0))));
            }
        }
        
        public bool HideBySignature {
            get {
                return ((flags & 128) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -129) 
                                | (value ? 128 : 0))));
            }
        }
        
        public bool NewSlot {
            get {
                return ((flags & 256) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -257) 
                                | (value ? 256 : 0))));
            }
        }
        
        public bool Abstract {
            get {
                return ((flags & 1024) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -1025) 
                                | (value ? 1024 : 0))));
            }
        }
        
        public bool SpecialName {
            get {
                return ((flags & 2048) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -2049) 
                                | (value ? 2048 : 0))));
            }
        }
        
        public bool RuntimeSpecialName {
            get {
                return ((flags & 4096) 
                            != 0);
            }
            set {
                flags = ((ushort)(((flags & -4097) 
                                | (value ? 4096 : 0))));
            }
        }
        
        public int Token {
            get {
                return token;
            }
        }
        
        /// <summary>
        /// Asks the module to decode member custom attributes on every read before looking at the
        /// array. A null array is reported as the empty collection.
        /// </summary>
        public ICustomAttributeCollection Attributes {
            get {
                this.declaringType.GetModule().DecodeMemberCustomAttributes();
                if ((customAttributes == null)) {
                    return CustomAttributeCollection.Empty;
                }
                return new CustomAttributeCollection(customAttributes);
            }
        }
        
        /// <summary>
        /// Looked up through the module on every read, using this method as the key.
        /// </summary>
        public string Documentation {
            get {
                return this.GetModule().GetDocumentation(this);
            }
            set {
                throw new NotSupportedException();
            }
        }
        
        internal Module GetModule() {
            return declaringType.GetModule();
        }
        
        /// <summary>
        /// Returns 0 when the signature has no parameters, because the count pass leaves the array
        /// null in that case.
        /// </summary>
        internal int GetParameterCount() {
            this.DecodeMethodSignatureCount();
            if ((this.parameters != null)) {
                return this.parameters.Length;
            }
            return 0;
        }
        
        /// <summary>
        /// Throws ArgumentException with an empty message when there are no parameters or the index
        /// is at or past the end.
        /// </summary>
        internal IParameterDeclaration GetParameter(int index) {
            this.DecodeMethodSignatureCount();
            if (((this.parameters == null) 
                        || (index >= this.parameters.Length))) {
                throw new ArgumentException(string.Empty);
            }
            return this.parameters[index];
        }
        
        /// <summary>
        /// Sequence is 1-based, so sequence 1 names parameters[0]. The count pass runs first so
        /// that the slots exist.
        /// </summary>
        internal void SetParameterName(int sequence, int name) {
            this.DecodeMethodSignatureCount();
            sequence = (sequence - 1);
            this.parameters[sequence].SetParameterName(name);
        }
        
        /// <summary>
        /// Each call copies everything into a new array one element longer, keeping the order of
        /// addition. Adding n overrides therefore copies O(n squared) elements in total.
        /// </summary>
        internal void AddOverride(IMethodReference methodReference) {
            if ((this.overrides == null)) {
                this.overrides = new IMethodReference[1];
                this.overrides[0] = methodReference;
                return;
            }
            IMethodReference[] overridesArray = this.overrides;
            this.overrides = new IMethodReference[(overridesArray.Length + 1)];
            overridesArray.CopyTo(this.overrides, 0);
            this.overrides[overridesArray.Length] = methodReference;
        }
        
        /// <summary>
        /// Sequence 0 means the return value, and sequence n means the n-th parameter. If bit 16 is
        /// set, bit 4 is added, and then only the low three bits are kept; for example, 18 becomes
        /// 22 and then 6. For a parameter, the three bits go into its packed name word. For the
        /// return value, the module builds attributes from them, and those attributes are appended
        /// to the return type.
        /// </summary>
        internal void SetParameterFlags(int sequence, ushort flags) {
            this.DecodeMethodSignatureCount();
            if (((flags & 16) 
                        != 0)) {
                flags = ((ushort)((flags | 4)));
            }
            flags = ((ushort)((flags & 7)));
            if ((sequence != 0)) {
                Reflector.CodeModel.Assembly.MethodDeclaration.ParameterDeclaration parameter = this.parameters[(sequence - 1)];
                parameter.SetParameterFlags(flags);
                return;
            }
            // A void method has no return type object yet, so one that wraps the module's void
            // type is created to hold the attributes.
            if ((this.returnType == null)) {
                this.returnType = new MethodReturnType(this.declaringType.GetModule().ReadVoidMethodReturnType().Type);
            }
            // The module builds an attribute list from the three flag bits; a null result adds
            // nothing.
            ICustomAttribute[] customAttributeList = this.declaringType.GetModule().ReadParameterCustomAttributeList(null, flags);
            if ((customAttributeList != null)) {
                int i = 0;
                for (; (i < customAttributeList.Length); i = (i + 1)) {
                    this.returnType.AddCustomAttribute(customAttributeList[i]);
                }
            }
        }
        
        /// <summary>
        /// The count pass runs first because it allocates the generic parameter array from the
        /// signature's count. That array exists only when the count is nonzero, and index must be
        /// below the count.
        /// </summary>
        internal void AddGenericParameter(int index, GenericParameter parameter) {
            this.DecodeMethodSignatureCount();
            this.genericParameters[index] = parameter;
        }
        
        /// <summary>
        /// Uses the same grow-by-one copy as AddOverride, so attributes keep the order in which
        /// they were added.
        /// </summary>
        internal void AddCustomAttribute(ICustomAttribute customAttribute) {
            if ((this.customAttributes == null)) {
                this.customAttributes = new ICustomAttribute[1];
                this.customAttributes[0] = customAttribute;
                return;
            }
            ICustomAttribute[] customAttributesArray = this.customAttributes;
            this.customAttributes = new ICustomAttribute[(customAttributesArray.Length + 1)];
            customAttributesArray.CopyTo(this.customAttributes, 0);
            this.customAttributes[customAttributesArray.Length] = customAttribute;
        }
        
        /// <summary>
        /// Removes the first attribute whose constructor equals the given reference, shifts the
        /// rest down one place, and returns true; it returns false if none matches. For example,
        /// with three attributes and a match at index 1, entries 0 and 2 are copied into a
        /// two-element array. Only one match is removed per call.
        /// </summary>
        internal bool TranslatePreserveSigAttribute(IMethodReference constructor) {
            if ((customAttributes != null)) {
                int i = 0;
                for (; (i < customAttributes.Length); i = (i + 1)) {
                    if (constructor.Equals(customAttributes[i].Constructor)) {
                        ICustomAttribute[] temp = new ICustomAttribute[(customAttributes.Length - 1)];
                        System.Array.Copy(customAttributes, 0, temp, 0, i);
                        System.Array.Copy(customAttributes, (i + 1), temp, i, ((customAttributes.Length - i) 
                                        - 1));
                        customAttributes = temp;
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// First decode pass, which runs until bit 32768 is set. In the first value, the low four
        /// bits are the calling convention, 16 means a generic count follows, and 32 and 64 are the
        /// this flags. The pass then reads the parameter count and allocates empty slots. It peeks
        /// at the return element type only to choose between a null return type and a lazy
        /// MethodReturnType.
        /// </summary>
        private void DecodeMethodSignatureCount() {
            if (((flags & 32768) 
                        == 0)) {
                Module module = this.GetModule();
                ByteArrayReader reader = module.AllocateByteArrayReader(this.signature);
                int convention = reader.ReadCompressedInt32();
                this.callingConvention = ((MethodCallingConvention)((convention & 15)));
                this.HasThis = ((convention & 32) 
                            != 0);
                this.ExplicitThis = ((convention & 64) 
                            != 0);
                // The generic count is present in the blob only when bit 16 is set. Reading it
                // unconditionally would shift every value after it.
                int genericParameterCount = (((convention & 16) 
                            != 0) 
                            ? reader.ReadCompressedInt32() : 0);
                int parameterCount = reader.ReadCompressedInt32();
                // Zero parameters leave the array null, which every reader in this class treats as
                // an empty list.
                this.parameters = ((parameterCount == 0) 
                            ? null : new MethodDeclaration.ParameterDeclaration[parameterCount]);
                int i = 0;
                for (; (i < parameterCount); i = (i + 1)) {
                    this.parameters[i] = new MethodDeclaration.ParameterDeclaration(this);
                }
                this.genericParameters = ((genericParameterCount == 0) 
                            ? null : new GenericParameter[genericParameterCount]);
                // Only the first value of the return type is read. That is enough to recognise
                // Void; the full type is parsed later by DecodeMethodSignature.
                ElementType elementType = ((ElementType)(reader.ReadCompressedInt32()));
                if ((elementType != ElementType.Void)) {
                    this.returnType = new MethodReturnType(this);
                }
                // The marker bit is set only after the whole read, so an exception part way
                // through leaves this pass unmarked.
                module.FreeByteArrayReader(reader);
                this.flags = ((ushort)((flags | 32768)));
            }
        }
        
        /// <summary>
        /// Second decode pass, which runs until bit 512 is set. It runs the count pass first so the
        /// slots exist, then rereads the blob from the start. It parses the return type and then
        /// each parameter type, passing the declaring type and this method to ReadTypeSignature.
        /// </summary>
        internal void DecodeMethodSignature() {
            if (((flags & 512) 
                        == 0)) {
                this.DecodeMethodSignatureCount();
                Module module = this.GetModule();
                ByteArrayReader reader = module.AllocateByteArrayReader(signature);
                int convention = reader.ReadCompressedInt32();
                // Calling conventions above 5 are rejected only in this pass; the count pass
                // accepts any value.
                if (((convention & 15) 
                            > 5)) {
                    throw new InvalidOperationException(@"Unknown calling convention");
                }
                // The count pass already used the generic count, so it is skipped here only to
                // keep the reader aligned.
                if (((convention & 16) 
                            != 0)) {
                    reader.ReadCompressedInt32();
                }
                int parameterCount = reader.ReadCompressedInt32();
                // A null return type object means the count pass saw Void, whose single byte is
                // skipped. Otherwise, assigning Type replaces the method link inside
                // MethodReturnType with the parsed type.
                if ((this.returnType != null)) {
                    this.returnType.Type = module.ReadTypeSignature(reader, declaringType, this);
                } else {
                    reader.ReadByte();
                }
                int i = 0;
                for (; (i < parameterCount); i = (i + 1)) {
                    IType type = module.ReadTypeSignature(reader, declaringType, this);
                    // A null type ends parsing early. That parameter and every later one keep a
                    // null type, and because the done bit is still set below, they are not
                    // retried.
                    if ((type == null)) {
                        break;
                    }
                    this.parameters[i].SetParameterType(type);
                }
                module.FreeByteArrayReader(reader);
                this.flags = ((ushort)((flags | 512)));
            }
        }
        
        /// <summary>
        /// Checks identity first, then compares any IMethodReference through
        /// Equality.MethodReferenceEquals; null and any other object give false.
        /// </summary>
        public override bool Equals(object obj) {
            if ((this == obj)) {
                return true;
            }
            IMethodReference methodReference = (obj as IMethodReference);
            if ((methodReference != null)) {
                return Equality.MethodReferenceEquals(this, methodReference);
            }
            return false;
        }
        
        /// <summary>
        /// Hashes only the name, so overloads of a method share a hash code.
        /// </summary>
        public override int GetHashCode() {
            return this.name.GetHashCode();
        }
        
        public override string ToString() {
            return Equality.MethodReferenceToString(this);
        }
        
        /// <summary>
        /// Null and any object that is not an IMethodReference throw ArgumentException instead of
        /// being ordered.
        /// </summary>
        public int CompareTo(object obj) {
            if ((this == obj)) {
                return 0;
            }
            IMethodReference methodReference = (obj as IMethodReference);
            if ((methodReference != null)) {
                return Equality.MethodReferenceCompareTo(this, methodReference);
            }
            throw new ArgumentException(string.Empty, "obj");
        }
        
        /// <summary>
        /// One parameter slot of its owning method. The owner's full decode fills in its type, and
        /// its name index and three flag bits share one packed uint.
        /// </summary>
        private class ParameterDeclaration : IParameterDeclaration, IParameterReference, ICustomAttributeProvider {
            /// <summary>
            /// The low 29 bits hold the name's string index, and all 29 bits set (536870911) means
            /// no name. The top three bits hold the parameter flags. The starting value is unnamed
            /// with no flags.
            /// </summary>
            private uint name = 536870911u;
            private MethodDeclaration method;
            private IType parameterType;
            
            public ParameterDeclaration(MethodDeclaration method) {
                this.method = method;
            }
            
            public IParameterDeclaration Resolve() {
                return this;
            }
            
            public string Name {
                get {
                    // Only the low 29 bits are passed to GetString; the flag bits above them must
                    // be masked off first.
                    if (((name & 536870911) 
                                != 536870911)) {
                        return method.GetModule().GetString(((int)(name)) 
                                        & 536870911);
                    }
                    return string.Empty;
                }
                set {
                    throw new NotSupportedException();
                }
            }
            
            public IType ParameterType {
                get {
                    // A null type triggers the owner's full decode, which fills every parameter.
                    // If that decode stopped early at this slot, the result is still null.
                    if ((parameterType == null)) {
                        method.DecodeMethodSignature();
                    }
                    return parameterType;
                }
                set {
                    parameterType = value;
                }
            }
            
            public ICustomAttributeCollection Attributes {
                get {
                    // Merges two attribute lists from the module. One is read for this parameter;
                    // the other is derived from the three flag bits in name >> 29. When both
                    // exist, the flag-derived attributes come first.
                    ICustomAttribute[] parameterAttributes = method.GetModule().ReadParameterCustomAttributeList(this);
                    ICustomAttribute[] dataAttributes = method.GetModule().ReadParameterCustomAttributeList(this, ((int)((name >> 29))));
                    if (((parameterAttributes == null) 
                                && (dataAttributes == null))) {
                        return CustomAttributeCollection.Empty;
                    }
                    if ((dataAttributes == null)) {
                        return new CustomAttributeCollection(parameterAttributes);
                    }
                    if ((parameterAttributes == null)) {
                        return new CustomAttributeCollection(dataAttributes);
                    }
                    int length = (parameterAttributes.Length + dataAttributes.Length);
                    ICustomAttribute[] customAttributes = new ICustomAttribute[length];
                    dataAttributes.CopyTo(customAttributes, 0);
                    parameterAttributes.CopyTo(customAttributes, dataAttributes.Length);
                    return new CustomAttributeCollection(customAttributes);
                }
            }
            
            internal void SetParameterType(IType parameterType) {
                this.parameterType = parameterType;
            }
            
            internal void SetParameterName(int value) {
                // -1 resets the name to the no-name value while keeping the flag bits.
                if ((value == -1)) {
                    name = (name | 536870911);
                    return;
                }
                // An index with any of the top three bits set would overlap the flag bits, so it
                // is rejected.
                if (((((long)(value)) & 3758096384L) 
                            != 0L)) {
                    throw new NotSupportedException("Invalid value");
                }
                // Keeps only the flag bits, then ORs in the new index.
                name = (uint)((name & 3758096384));
                name = (uint)((name | ((uint)(value))));
            }
            
            internal void SetParameterFlags(ushort value) {
                // Clears the old flags and stores the value in the top three bits. The outer
                // SetParameterFlags masks the value to 0-7 first; any higher bits would fall off
                // the 32-bit word.
                name = (uint)((name & 536870911));
                name = (uint)((name | ((uint)((((int)(value)) 
                                << 29)))));
            }
        }
        
        /// <summary>
        /// Read-only view that shares the method's parameter array instead of copying it. Clear
        /// only drops this view's own reference and leaves the method's array untouched.
        /// </summary>
        private class ParameterDeclarationCollection : IParameterDeclarationCollection, ICollection, IEnumerable {
            /// <summary>
            /// A single shared instance with a null array serves as the empty collection.
            /// </summary>
            private static readonly IParameterDeclarationCollection empty = new MethodDeclaration.ParameterDeclarationCollection(null);
            private IParameterDeclaration[] array;
            
            public ParameterDeclarationCollection(IParameterDeclaration[] array) {
                this.array = array;
            }
            
            public IEnumerator GetEnumerator() {
                if ((array == null)) {
                    return EmptyEnumerator.Empty;
                }
                return array.GetEnumerator();
            }
            
            public void Clear() {
                array = null;
            }
            
            public void Add(IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public void AddRange(ICollection values) {
                throw new NotSupportedException();
            }
            
            public void Remove(IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public void Insert(int index, IParameterDeclaration value) {
                throw new NotSupportedException();
            }
            
            public void RemoveAt(int index) {
                throw new NotSupportedException();
            }
            
            /// <summary>
            /// Contains and IndexOf use Array.IndexOf, which relies on Equals. ParameterDeclaration
            /// does not override Equals, so only the very same slot objects match.
            /// </summary>
            public bool Contains(IParameterDeclaration value) {
                if ((array == null)) {
                    return false;
                }
                return (System.Array.IndexOf(array, value, 0, array.Length) != -1);
            }
            
            public int IndexOf(IParameterDeclaration value) {
                if ((array == null)) {
                    return -1;
                }
                return System.Array.IndexOf(array, value, 0, array.Length);
            }
            
            public int Count {
                get {
                    if ((array == null)) {
                        return 0;
                    }
                    return array.Length;
                }
            }
            
            public IParameterDeclaration this[int index] {
                get {
                    return array[index];
                }
                set {
                    throw new NotSupportedException();
                }
            }
            
            /// <summary>
            /// With no array, the view reports that it is not synchronized and returns a null
            /// SyncRoot.
            /// </summary>
            public bool IsSynchronized {
                get {
                    if ((array != null)) {
                        return array.IsSynchronized;
                    }
                    return false;
                }
            }
            
            public object SyncRoot {
                get {
                    if ((array != null)) {
                        return array.SyncRoot;
                    }
                    return null;
                }
            }
            
            /// <summary>
            /// An empty view copies nothing, leaving the destination untouched.
            /// </summary>
            public void CopyTo(System.Array array, int index) {
                if ((this.array != null)) {
                    this.array.CopyTo(array, index);
                }
            }
            
            public static IParameterDeclarationCollection Empty {
                get {
                    return empty;
                }
            }
        }
        
        /// <summary>
        /// The same read-only pattern over the overrides array, except that Clear also throws here.
        /// </summary>
        private class MethodReferenceCollection : IMethodReferenceCollection, ICollection, IEnumerable {
            private static readonly IMethodReferenceCollection empty = new MethodDeclaration.MethodReferenceCollection(null);
            private IMethodReference[] array;
            
            public MethodReferenceCollection(IMethodReference[] array) {
                this.array = array;
            }
            
            public IEnumerator GetEnumerator() {
                if ((array == null)) {
                    return EmptyEnumerator.Empty;
                }
                return array.GetEnumerator();
            }
            
            public void Clear() {
                throw new NotSupportedException();
            }
            
            public void Add(IMethodReference value) {
                throw new NotSupportedException();
            }
            
            public void AddRange(ICollection value) {
                throw new NotSupportedException();
            }
            
            public void Remove(IMethodReference value) {
                throw new NotSupportedException();
            }
            
            public void Insert(int index, IMethodReference value) {
                throw new NotSupportedException();
            }
            
            public void RemoveAt(int index) {
                throw new NotSupportedException();
            }
            
            public bool Contains(IMethodReference value) {
                if ((array == null)) {
                    return false;
                }
                return (System.Array.IndexOf(array, value, 0, array.Length) != -1);
            }
            
            public int IndexOf(IMethodReference value) {
                if ((array == null)) {
                    return -1;
                }
                return System.Array.IndexOf(array, value, 0, array.Length);
            }
            
            public IMethodReference this[int index] {
                get {
                    return array[index];
                }
                set {
                    throw new NotSupportedException();
                }
            }
            
            public int Count {
                get {
                    if ((array == null)) {
                        return 0;
                    }
                    return array.Length;
                }
            }
            
            public bool IsSynchronized {
                get {
                    if ((array != null)) {
                        return array.IsSynchronized;
                    }
                    return false;
                }
            }
            
            public object SyncRoot {
                get {
                    if ((array != null)) {
                        return array.SyncRoot;
                    }
                    return null;
                }
            }
            
            public void CopyTo(System.Array array, int index) {
                if ((this.array != null)) {
                    this.array.CopyTo(array, index);
                }
            }
            
            public static IMethodReferenceCollection Empty {
                get {
                    return empty;
                }
            }
        }
    }
}
