/*
 * Stands for a generic method instantiated with type arguments, without holding a declaration
 * itself. Its shape and flags are read through the GenericMethod reference, while ReturnType and
 * Parameters are rebuilt on each read, with types bound through InstantiateType.BindGenericType.
 * Resolve turns it into a MethodInstanceDeclaration and holds that only through a weak reference,
 * so a declaration that has been collected is built again on the next call.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	using System.Runtime.InteropServices;
    using System.Globalization;

    public class MethodInstanceReference : IMethodReference
	{        
		/// <summary>
		/// Weak cache of the declaration built by Resolve; it does not keep that declaration alive.
		/// </summary>
		private WeakReference weakReference = null;
		private IType declaringType = null;
		/// <summary>
		/// Unlike in MethodInstanceDeclaration, the generic method is stored as given and is
		/// resolved only inside Resolve.
		/// </summary>
		private IMethodReference genericMethod = null;
        private ITypeCollection genericArguments = null;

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

		/// <summary>
		/// The flags, calling convention, token and name below come straight from the generic
		/// method; their setters throw NotSupportedException.
		/// </summary>
		public bool ExplicitThis 
		{ 
			get { return this.genericMethod.ExplicitThis; } 
			set { throw new NotSupportedException(); }	
		}
		
		public bool HasThis 
		{ 
			get { return this.genericMethod.HasThis; } 
			set { throw new NotSupportedException(); }	
		}

		public MethodCallingConvention CallingConvention 
		{ 
			get { return this.genericMethod.CallingConvention; } 
			set { throw new NotSupportedException(); }	
		}

        /// <summary>
        /// Each read yields a new object, with the attributes copied and the type bound against the
        /// declaring type and this reference.
        /// </summary>
        public IMethodReturnType ReturnType 
		{ 
			get 
			{ 
                IMethodReturnType returnType = new MethodReturnType();
                returnType.Attributes.AddRange(this.genericMethod.ReturnType.Attributes);
                returnType.Type = InstantiateType.BindGenericType(this.genericMethod.ReturnType.Type, this.DeclaringType as ITypeReference, this);
                return returnType;
			} 
			set { throw new NotSupportedException(); }	
		}

        public IParameterDeclarationCollection Parameters 
		{ 
			get
			{
                // Builds one new parameter for each parameter of the generic method, in the same
                // order, with the name and attributes copied and the type bound.
                IParameterDeclarationCollection parameters = new ParameterDeclarationCollection();
				for (int i = 0; i < this.genericMethod.Parameters.Count; i++)
				{
                    IParameterDeclaration parameter = new ParameterDeclaration();
                    parameter.Name = this.genericMethod.Parameters[i].Name;
                    parameter.ParameterType = InstantiateType.BindGenericType(this.genericMethod.Parameters[i].ParameterType, this.DeclaringType as ITypeReference, this);
                    parameter.Attributes.AddRange(this.genericMethod.Parameters[i].Attributes);
					parameters.Add(parameter);
				}

				return parameters;
			}
		}

		public int Token 
		{ 
			get { return this.genericMethod.Token; } 			
		}

		public string Name 
		{ 
			get { return this.genericMethod.Name; } 
			set { throw new NotSupportedException(); }	
		}

        public IMethodDeclaration Resolve()
        {            
            IMethodDeclaration cachedDeclaration = (this.weakReference == null) ? null : (IMethodDeclaration)this.weakReference.Target;
            if (cachedDeclaration == null)
            {                
                // When the generic method cannot be resolved, the result is null and nothing is
                // cached, so a later call tries again.
                IMethodDeclaration genericMethodDeclaration = this.GenericMethod.Resolve();
                if (genericMethodDeclaration == null) return null;

                // The new declaration gets the resolved generic method and a copy of this
                // reference's type arguments. When the declaring type is a type reference, it also
                // gets that type's resolved declaration; otherwise its DeclaringType stays null.
                IMethodDeclaration instanceMethodDeclaration = new MethodInstanceDeclaration();
                instanceMethodDeclaration.GenericMethod = genericMethodDeclaration;
                instanceMethodDeclaration.GenericArguments.AddRange(this.genericArguments);

                ITypeReference declaringTypeReference = this.DeclaringType as ITypeReference;
                if (declaringTypeReference != null) instanceMethodDeclaration.DeclaringType = declaringTypeReference.Resolve();

                this.weakReference = new WeakReference(instanceMethodDeclaration);
                cachedDeclaration = instanceMethodDeclaration;
            }

            // Returns the declaration just built, or the one still alive.
            return cachedDeclaration;
		}

        public override bool Equals(object obj)
		{            
			IMethodReference methodReference = obj as IMethodReference;
			if (methodReference != null)
			{
				// Matches only if the shared method check passes and every type argument of this
				// reference equals the one at the same position in the other.
				if (!Equality.MethodReferenceEquals(this, methodReference)) return false;				
				
				for (int i = 0; i < this.GenericArguments.Count; i++)
				{
					if (!this.GenericArguments[i].Equals(methodReference.GenericArguments[i])) return false;
				}

				return true;
			}

			return false;
		}

        public override int GetHashCode()
        {
            // The hash comes from the name alone, so every instantiation of the same generic
            // method shares it.
            return this.Name.GetHashCode();
        }

        public override string ToString()
		{
            using (System.IO.StringWriter writer = new System.IO.StringWriter(CultureInfo.InvariantCulture))
			{
				writer.Write(this.DeclaringType.ToString() + ".");
				writer.Write(this.Name.ToString());

                ITypeCollection genericArguments = this.GenericArguments;
                if (genericArguments.Count > 0)
                {
                    writer.Write("<");
                    for (int i = 0; i < genericArguments.Count; i++)
                    {
                        if (i != 0) writer.Write(", ");
                        writer.Write(genericArguments[i].ToString());
                    }
                    writer.Write(">");
                }

                writer.Write("(");
                IParameterDeclarationCollection parameters = this.Parameters;
                for (int i = 0; i < parameters.Count; i++)
                {
                    if (i != 0) writer.Write(", ");
                    writer.Write(parameters[i].ParameterType.ToString());
                }

                if (this.CallingConvention == MethodCallingConvention.VariableArguments)
                {
                    if (this.Parameters.Count > 0) writer.Write(", ");
                    // Varargs are shown here as "__arglist", where
                    // MethodInstanceDeclaration.ToString writes "..."; otherwise the format
                    // matches, for example C.M<int>(string)=>int.
                    writer.Write("__arglist");
                }
                writer.Write(")");
                writer.Write("=>");
                writer.Write(this.ReturnType.Type);

				return writer.ToString();
			}
		}

		public int CompareTo(object obj)
		{
			// The same instance gives 0. Other method references are ordered by
			// Equality.MethodReferenceCompareTo, and anything else, null included, raises
			// ArgumentException.
			if (object.ReferenceEquals(this, obj)) return 0;

			IMethodReference methodReference = obj as IMethodReference;
			if (methodReference != null) return Equality.MethodReferenceCompareTo(this, methodReference);            

			throw new ArgumentException(My.Resources.Strings.ArgumentTypeNotSupported, "obj");
		}
	}
}
