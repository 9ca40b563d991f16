/*
 * Holds a method's return type and its custom attributes. The type is either already known or
 * still owned by an undecoded MethodDeclaration.
 */
namespace Reflector.CodeModel.Assembly {
    using System;
    
    
    internal class MethodReturnType : IMethodReturnType, ICustomAttributeProvider {
        /// <summary>
        /// Holds either the owning MethodDeclaration while the type is not parsed yet, or the IType
        /// itself once it is known.
        /// </summary>
        private object type;
        private ICustomAttribute[] customAttributes;
        
        internal MethodReturnType(MethodDeclaration declaringMethod) {
            this.type = declaringMethod;
        }
        
        internal MethodReturnType(IType type) {
            this.type = type;
        }
        
        public IType Type {
            get {
                // Decoding the owner assigns the parsed type through the setter below, which
                // replaces the method link. The nested ReturnType.Type read then returns that
                // IType instead of recursing.
                Reflector.CodeModel.Assembly.MethodDeclaration method = (this.type as Reflector.CodeModel.Assembly.MethodDeclaration);
                if ((method != null)) {
                    method.DecodeMethodSignature();
                    return method.ReturnType.Type;
                }
                return ((IType)(type));
            }
            set {
                type = value;
            }
        }
        
        public ICustomAttributeCollection Attributes {
            get {
                Reflector.CodeModel.Assembly.MethodDeclaration method = (this.type as Reflector.CodeModel.Assembly.MethodDeclaration);
                if ((method != null)) {
                    // Only while still linked to its method does it ask the module to decode
                    // member attributes first.
                    method.GetModule().DecodeMemberCustomAttributes();
                }
                if ((customAttributes == null)) {
                    return CustomAttributeCollection.Empty;
                }
                return new CustomAttributeCollection(customAttributes);
            }
        }
        
        /// <summary>
        /// Grows the array by one on each call, keeping the order of addition.
        /// </summary>
        internal void AddCustomAttribute(ICustomAttribute customAttribute) {
            if ((customAttributes == null)) {
                customAttributes = new ICustomAttribute[1];
                customAttributes[0] = customAttribute;
                return;
            }
            ICustomAttribute[] customAttributesArray = customAttributes;
            customAttributes = new ICustomAttribute[(customAttributesArray.Length + 1)];
            customAttributesArray.CopyTo(customAttributes, 0);
            customAttributes[customAttributesArray.Length] = customAttribute;
        }
        
        public override string ToString() {
            return this.Type.ToString();
        }
    }
}
