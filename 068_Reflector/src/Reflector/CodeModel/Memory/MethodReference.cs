/*
 * Describes a method by its signature and declaring type, and finds the matching declaration on
 * demand. Resolve walks from the declaring type up through its base types, comparing each method
 * with Equality.MethodReferenceWithoutDeclaringTypeEquals, and keeps the first match only through
 * a weak reference. Token falls back to the resolved declaration when none was assigned.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	using System.Runtime.InteropServices;

    public class MethodReference : IMethodReference
	{
        /// <summary>
        /// Weak cache of the last declaration Resolve found; if its target has been collected,
        /// Resolve searches again.
        /// </summary>
        private WeakReference weakReference = null;
        private ICustomAttributeCollection customAttributes = null;
        private IType declaringType = null;
        private string name = null;
        private ITypeCollection genericArguments = null;
        private IMethodReturnType returnType = null;
        private IParameterDeclarationCollection parameters = null;
        /// <summary>
        /// The defaults describe an instance method with the default calling convention. A token of
        /// -1 marks it as not yet known.
        /// </summary>
        private bool hasThis = true;
        private bool explicitThis = false;
        private MethodCallingConvention callingConvention = MethodCallingConvention.Default;
        private int token = -1;
        private IMethodReference genericMethod = null;
        
        public IMethodDeclaration Resolve()
        {
            if (this.weakReference != null)
            {
                IMethodDeclaration cached = (IMethodDeclaration)this.weakReference.Target;
                if (cached != null)
                    return cached;
            }

            // A declaring type that is not an ITypeReference cannot be searched, so null is
            // returned.
            ITypeReference childTypeReference = this.DeclaringType as ITypeReference;
            if (childTypeReference == null) return null;
            
            // Searches the type, then its BaseType, and so on; a method inherited from a base
            // class, for example, is found on the second pass. The loop ends with null when a type
            // fails to resolve or the chain has no more base types.
            while (true)
            {
                ITypeDeclaration childType = childTypeReference.Resolve();
                if (childType == null) break;

                IMethodDeclarationCollection methods = childType.Methods;
                for (int i = 0; i < methods.Count; i++)
                {
                    IMethodDeclaration method = methods[i];
                    if (Equality.MethodReferenceWithoutDeclaringTypeEquals(this, method))
                    {
                        this.weakReference = new WeakReference(method);
                        // Target is read back while method is still held in a local, so the weak
                        // reference cannot yet be empty here.
                        return (IMethodDeclaration)this.weakReference.Target;
                    }
                }
                
                childTypeReference = childType.BaseType;
                if (childTypeReference == null) break;
            }

			return null;
		}

		public int Token 
		{ 
			get 
			{ 
				// Resolves lazily and stores the result, so -1 is replaced on the first read.
				// Resolve must find a declaration, or this read throws.
				if (this.token == -1) this.token = this.Resolve().Token;
				return token; 
			} 
			set { this.token = value; } 
		}

        public IMethodReference GenericMethod
		{
			get { return this.genericMethod; }
			set { this.genericMethod = value; }
		}
        
        public ITypeCollection GenericArguments
		{
			get 
			{
                if (this.genericArguments == null) this.genericArguments = new TypeCollection();
				return this.genericArguments;
			}
		}		

		public IType DeclaringType
		{
			get { return this.declaringType; }
			set { this.declaringType = value; }
		}

        public IMethodReturnType ReturnType 
		{ 
			get { return this.returnType; } 
			set { this.returnType = value; }	
		}

        public IParameterDeclarationCollection Parameters 
		{ 
			get 
			{
                if (this.parameters == null) this.parameters = new ParameterDeclarationCollection();
                return this.parameters;
			}
		}

		public string Name 
		{ 
			get { return this.name; } 
			set { this.name = value; }	
		}

		public MethodCallingConvention CallingConvention 
		{ 
			get { return this.callingConvention; } 
			set { this.callingConvention = value; }	
		}
		
		public bool HasThis 
		{ 
			get { return this.hasThis; } 
			set { this.hasThis = value; }	
		}

		public bool ExplicitThis 
		{ 
			get { return this.explicitThis; } 
			set { this.explicitThis = value; }	
		}

		public ICustomAttributeCollection Attributes 
		{ 
			get 
			{
				if (this.customAttributes == null) this.customAttributes = new CustomAttributeCollection();
				return this.customAttributes;
			} 			
		}

		public override bool Equals(object obj)
		{
			if (object.ReferenceEquals(this, obj)) return true;

			IMethodReference methodReference = obj as IMethodReference;
            if (methodReference != null) return Equality.MethodReferenceEquals(this, methodReference);            

			return false;
		}

        public override int GetHashCode()
        {
            // The hash comes from Name alone, so Name must be set before hashing.
            return this.Name.GetHashCode();
        }

		public int CompareTo(object obj)
		{
			if (object.ReferenceEquals(this, obj)) return 0;

			IMethodReference methodReference = obj as IMethodReference;
			if (methodReference != null) return Equality.MethodReferenceCompareTo(this, methodReference);            

			// Unlike the instance classes, this class raises NotSupportedException rather than
			// ArgumentException for an argument that is not a method reference.
			throw new NotSupportedException();
		}
	}
}
