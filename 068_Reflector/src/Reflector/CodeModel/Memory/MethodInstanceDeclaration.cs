/*
 * Presents a generic method instantiated with concrete type arguments as a read-only method
 * declaration. Nearly every member reads through the resolved generic method held in
 * genericMethod, so GenericMethod must be set before anything else is read.
 * MethodInstanceReference.Resolve sets it, then fills GenericArguments and DeclaringType.
 * ReturnType, Parameters and Body are rebuilt on each read, with each type passed through
 * InstantiateType.BindGenericType together with the declaring type and this instance. Most setters
 * throw NotSupportedException; only GenericMethod and DeclaringType can be assigned.
 */
namespace Reflector.CodeModel.Memory
{
	using System;
	using System.Runtime.InteropServices;
	using System.Reflection;
    using System.Globalization;

    public class MethodInstanceDeclaration : IMethodDeclaration
	{        
		/// <summary>
		/// Given by the caller and passed, cast to ITypeReference, to every BindGenericType call; a
		/// value that is not a type reference is passed as null.
		/// </summary>
		private IType declaringType = null;
		/// <summary>
		/// The resolved generic method. Nearly every member reads through it, so reading them
		/// before it is set throws a NullReferenceException.
		/// </summary>
		private IMethodDeclaration genericMethod = null;

        private IMethodReferenceCollection overrides = null;
        private ITypeCollection genericArguments = null;

        /// <summary>
        /// Orders this against any IMethodReference through Equality.MethodReferenceCompareTo. The
        /// same instance gives 0 without that call, and any other argument, null included, raises
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
			if (object.ReferenceEquals(this, obj)) return 0;

            IMethodReference methodReference = obj as IMethodReference;
            if (methodReference != null) return Equality.MethodReferenceCompareTo(this, methodReference);            

            throw new ArgumentException(My.Resources.Strings.ArgumentTypeNotSupported, "obj");
        }

        public IMethodReference GenericMethod
		{
			get { return this.genericMethod; }
			set 
			{ 
                // Stores the resolved declaration rather than the reference, so later reads need
                // no further resolving. The value must not be null, and if its Resolve returns
                // null the instance is left without a method.
                this.genericMethod = value.Resolve();
			}
		}

        /// <summary>
        /// Hashes the name only, and the name comes from the generic method, so all instantiations
        /// of one generic method share a hash; Equals then tells them apart by their type
        /// arguments.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }		

		public override bool Equals(object obj)
		{            
			IMethodReference methodReference = obj as IMethodReference;
			if (methodReference != null)
			{
				if (!Equality.MethodReferenceEquals(this, methodReference)) return false;				
				
				// Beyond the shared method check, type arguments must match position by position:
				// Foo<int> against Foo<string> differs at index 0 and gives false.
				for (int i = 0; i < this.GenericArguments.Count; i++)
				{
					if (!this.GenericArguments[i].Equals(methodReference.GenericArguments[i])) return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Kept on this instance rather than taken from the generic method; it is created empty on
		/// first read.
		/// </summary>
		public IMethodReferenceCollection Overrides
		{
			get 
			{
                if (this.overrides == null) this.overrides = new MethodReferenceCollection();
				return this.overrides;
			}
		}
        
        public ITypeCollection GenericArguments
		{
			get 
			{
                // Created empty on first read; MethodInstanceReference.Resolve fills it through
                // AddRange.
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
		/// This and the flag, convention, name and documentation properties below only read through
		/// to the generic method, and their setters throw NotSupportedException.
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
        /// Builds a fresh object on each read. The attributes are copied and the type is bound
        /// against the declaring type and this instance, so any change made to the returned object
        /// is lost.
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

        /// <summary>
        /// Rebuilt on each read, with one new parameter for each parameter of the generic method,
        /// in the same order. Names and attributes are copied; only the parameter type is bound.
        /// </summary>
        public IParameterDeclarationCollection Parameters 
		{ 
			get
			{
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

		/// <summary>
		/// This is already a declaration, so resolving yields the instance itself.
		/// </summary>
		public IMethodDeclaration Resolve()
		{
			return this;
		}
				
		/// <summary>
		/// Returns null when the generic method's body is not an IMethodBody. Otherwise each read
		/// builds a complete new copy of the body.
		/// </summary>
		public object Body 
		{ 
			get 
			{
                IMethodBody methodBody = this.genericMethod.Body as IMethodBody;
                if (methodBody != null)
                {
                    IMethodBody body = new MethodBody();
                    body.InitializeLocalVariables = methodBody.InitializeLocalVariables;
                    body.MaxStack = methodBody.MaxStack;
                    // Locals keep their identifier, name, token, symbol and pinning; only the
                    // variable type is bound.
                    foreach (IVariableDeclaration variable in methodBody.LocalVariables)
                    {
                        VariableDeclaration vd = new VariableDeclaration();
                        vd.Identifier = variable.Identifier;
                        vd.Pinned = variable.Pinned;
                        vd.Name = variable.Name;
                        vd.Token = variable.Token;
                        vd.VariableType = InstantiateType.BindGenericType(variable.VariableType, this.DeclaringType as ITypeReference, this);
                        vd.Symbol = variable.Symbol;
                        IDynamicVariableDeclaration dynamicVariable = variable as IDynamicVariableDeclaration;
                        // Dynamic is true only when the source variable implements
                        // IDynamicVariableDeclaration and reports it; every other local gets
                        // false.
                        vd.Dynamic = (dynamicVariable != null) && dynamicVariable.Dynamic;
                        body.LocalVariables.Add(vd);
                    }
                    foreach (IExceptionHandler source in methodBody.ExceptionHandlers)
                    {
                        IExceptionHandler handler = new ExceptionHandler();
                        handler.Type = source.Type;
                        handler.HandlerOffset = source.HandlerOffset;
                        handler.HandlerLength = source.HandlerLength;
                        handler.TryOffset = source.TryOffset;
                        handler.TryLength = source.TryLength;
                        // Offsets and lengths are copied unchanged. A catch type is bound only
                        // when present, so a handler without one keeps a null CatchType.
                        if (source.CatchType != null) handler.CatchType = InstantiateType.BindGenericType(source.CatchType, this.DeclaringType as ITypeReference, this);
                        body.ExceptionHandlers.Add(handler);
                    }
                    foreach (IInstruction instruction in methodBody.Instructions)
                    {
                        IInstruction newInstruction = new Instruction();
                        newInstruction.Offset = instruction.Offset;
                        newInstruction.Code = instruction.Code;

                        // Field and method reference operands are reused unchanged and type
                        // operands are bound. Any other operand is copied as it is.
                        if (instruction.Value is IFieldReference) newInstruction.Value = instruction.Value;
                        else if (instruction.Value is IMethodReference) newInstruction.Value = instruction.Value;                        
                        else if (instruction.Value is IType) newInstruction.Value = InstantiateType.BindGenericType((IType)instruction.Value, this.DeclaringType as ITypeReference, this);
                        else newInstruction.Value = instruction.Value;
                        body.Instructions.Add(newInstruction);
                    }
                    return body;
                }

                return null;
			} 
			set { throw new NotSupportedException(); }	
		}

		public ICustomAttributeCollection Attributes 
		{ 
			get { return this.genericMethod.Attributes; } 			
		}
		
		public string Documentation 
		{ 
			get { return this.genericMethod.Documentation; } 
			set { throw new NotSupportedException(); }	
		}

		public MethodVisibility Visibility 
		{ 
			get { return this.genericMethod.Visibility; } 
			set { throw new NotSupportedException(); }	
		}

		public bool Static 
		{ 
			get { return this.genericMethod.Static; } 
			set { throw new NotSupportedException(); }	
		}

		public bool Final 
		{ 
			get { return this.genericMethod.Final; } 
			set { throw new NotSupportedException(); }	
		}

		public bool Virtual 
		{ 
			get { return this.genericMethod.Virtual; } 
			set { throw new NotSupportedException(); }	
		}

		public bool NewSlot 
		{ 
			get { return this.genericMethod.NewSlot; } 
			set { throw new NotSupportedException(); }	
		}

		public bool Abstract 
		{ 
			get { return this.genericMethod.Abstract; } 
			set { throw new NotSupportedException(); }	
		}

		public bool SpecialName 
		{ 
			get { return this.genericMethod.SpecialName; } 
			set { throw new NotSupportedException(); }	
		}

		public bool RuntimeSpecialName 
		{ 
			get { return this.genericMethod.RuntimeSpecialName; } 
			set { throw new NotSupportedException(); }	
		}

		public bool HideBySignature 
		{ 
			get { return this.genericMethod.HideBySignature; } 
			set { throw new NotSupportedException(); }	
		}

		/// <summary>
		/// Writes the declaring type, a dot, the name, any type arguments in angle brackets, the
		/// parameter types in parentheses, then "=&gt;" and the return type; varargs get a trailing
		/// "...". With types printing as C, int and string, this gives
		/// C.M&lt;int&gt;(string)=&gt;int. DeclaringType must be non-null.
		/// </summary>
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
                    writer.Write("...");
                }
                writer.Write(")");
                writer.Write("=>");
                // Write(object) prints the type's ToString, and nothing at all when the bound
                // return type is null.
                writer.Write(this.ReturnType.Type);

				return writer.ToString();
			}
		}
	}	
}
