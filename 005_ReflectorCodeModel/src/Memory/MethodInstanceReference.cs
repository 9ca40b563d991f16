/*
 * Stands for a use of a generic method with given generic arguments, without resolving it.
 * Signature members forward to GenericMethod, and ReturnType and Parameters are bound on each read
 * with InstantiateType.BindGenericType. Resolve turns this reference into a
 * MethodInstanceDeclaration and keeps it only through a weak reference, so a collected result is
 * rebuilt on the next call. Equality, hashing, ToString and ordering match those of
 * MethodInstanceDeclaration, so a reference and its resolved declaration format the same way.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class MethodInstanceReference : IMethodReference, IMemberReference, IMetadataItem, IMethodSignature, IGenericArgumentProvider, IComparable
	{
		/// <summary>
		/// Weak cache of the resolved declaration: it does not keep the declaration alive, and
		/// Resolve rebuilds it after collection.
		/// </summary>
		private WeakReference m_weakReference;
		private IType m_declaringType;
		/// <summary>
		/// Stored exactly as assigned, unlike MethodInstanceDeclaration, whose setter resolves;
		/// resolving waits until Resolve is called.
		/// </summary>
		private IMethodReference m_genericMethod;
		private ITypeCollection m_genericArguments;
				
		public IMethodReference GenericMethod
		{
			get { return m_genericMethod; }
			set { m_genericMethod = value; }
		}

		public ITypeCollection GenericArguments
		{
			get 
			{
				if (m_genericArguments == null)
				{
					m_genericArguments = new TypeCollection();
				}
				return m_genericArguments;
			}
		}
		public IType DeclaringType
		{
			get { return m_declaringType;  }
			set { m_declaringType = value;  }
		}
		public bool ExplicitThis
		{
			get { return m_genericMethod.ExplicitThis;  }
			set { throw new NotSupportedException();  }
		}
		public bool HasThis
		{
			get { return m_genericMethod.HasThis;  }
			set { throw new NotSupportedException();  }
		}
		public MethodCallingConvention CallingConvention
		{
			get { return m_genericMethod.CallingConvention;  }
			set { throw new NotSupportedException();  }
		}
		public IMethodReturnType ReturnType
		{
			get 
			{
				IMethodReturnType returnType = new MethodReturnType();
				returnType.Attributes.AddRange(m_genericMethod.ReturnType.Attributes);
				returnType.Type = InstantiateType.BindGenericType(m_genericMethod.ReturnType.Type, this.DeclaringType as ITypeReference, this);
				return returnType;
			}
			set { throw new NotSupportedException();  }
		}
		public IParameterDeclarationCollection Parameters
		{
			get 
			{
				IParameterDeclarationCollection parameters = new ParameterDeclarationCollection();
				for (int i = 0; i < m_genericMethod.Parameters.Count; i++)
				{
					IParameterDeclaration parameter = new ParameterDeclaration();
					parameter.Name = m_genericMethod.Parameters[i].Name;
					parameter.ParameterType = InstantiateType.BindGenericType(m_genericMethod.Parameters[i].ParameterType, this.DeclaringType as ITypeReference, this);
					parameter.Attributes.AddRange(m_genericMethod.Parameters[i].Attributes);
					parameters.Add(parameter);
				}
				return parameters;
			}
		}

		public int Token
		{
			get { return m_genericMethod.Token;  }
		}
		
		public string Name
		{
			get { return m_genericMethod.Name;  }
			set { throw new NotSupportedException();  }
		}
		
		public IMethodDeclaration Resolve()
		{
			// Reads the weak target once into a local, so a collection between the check and the
			// return cannot turn the result into null.
			IMethodDeclaration cachedDeclaration = (m_weakReference == null) ? null : (IMethodDeclaration)m_weakReference.Target;
			if (cachedDeclaration == null)
			{
				// If the generic method cannot be resolved, neither can this instance, and null is
				// returned without caching anything.
				IMethodDeclaration genericMethodDeclaration = this.GenericMethod.Resolve();
				if (genericMethodDeclaration == null)
				{
					return null;
				}
			
				IMethodDeclaration methodDeclaration = new MethodInstanceDeclaration();
				// The declaration's GenericMethod setter calls Resolve again on the already
				// resolved value before storing it.
				methodDeclaration.GenericMethod = genericMethodDeclaration;
				// The generic arguments are copied into the new declaration's own collection, so
				// later changes to this reference's arguments do not reach an existing cached
				// result.
				methodDeclaration.GenericArguments.AddRange(this.m_genericArguments);
			
				ITypeReference reference = this.DeclaringType as ITypeReference;
				if (reference != null)
				{
					// The declaring type is resolved only when it is a type reference; otherwise
					// the declaration's DeclaringType stays null.
					methodDeclaration.DeclaringType = reference.Resolve();
				}
			
				// Caching happens only after the declaration is fully set up, so a cached
				// declaration always has its generic method and arguments.
				m_weakReference = new WeakReference(methodDeclaration);
				cachedDeclaration = methodDeclaration;
			}
			return cachedDeclaration;
		}
		
		public override bool Equals(object obj)
		{
			IMethodReference reference = obj as IMethodReference;
			if (reference != null) 
			{
				if (!Equality.MethodReferenceEquals(this, reference))
					return false;

				// Same comparison as the declaration class: indexed by this side's argument count,
				// so the other reference needs at least as many arguments.
				for (int i = 0; i < this.GenericArguments.Count; i++)
				{
					if (!this.GenericArguments[i].Equals(reference.GenericArguments[i]))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}
		public override int GetHashCode()
		{
			// Name comes from the generic method, so an unset GenericMethod throws here and in
			// every forwarding member.
			return this.Name.GetHashCode();
		}
		
		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
				// Output matches MethodInstanceDeclaration.ToString, for example "C.M<int>(int) :
				// int".
				writer.Write(this.DeclaringType.ToString() + ".");
				writer.Write(this.Name.ToString());

				ITypeCollection genericArguments = this.GenericArguments;
				if (genericArguments.Count > 0)
				{
					writer.Write("<");
					for (int i = 0; i < genericArguments.Count; i++)
					{
						if (i != 0)
						{
							writer.Write(", ");
						}
						writer.Write(genericArguments[i].ToString());
					}
					writer.Write(">");
				}

				writer.Write("(");

				IParameterDeclarationCollection parameters = this.Parameters;
				for (int i = 0; i < parameters.Count; i++)
				{
					if (i != 0)
					{
						writer.Write(", ");
					}
					writer.Write(parameters[i].ParameterType.ToString());
				}
				if (this.CallingConvention == MethodCallingConvention.VariableArguments)
				{
					if (this.Parameters.Count > 0)
					{
						writer.Write(", ");
					}
					writer.Write("...");
				}

				writer.Write(")");
				writer.Write(" : ");
				writer.Write(this.ReturnType.Type);

				return writer.ToString();
			}
		}
		public int CompareTo(object obj)
		{
			// Identity returns 0 before delegating; anything that is not a method reference throws
			// ArgumentException.
			if (this == obj) return 0;
			IMethodReference methodReference = obj as IMethodReference;
			if (methodReference != null)
				return Equality.MethodReferenceCompareTo(this, methodReference);
			else
				throw new ArgumentException("Argument must be method reference.", "obj");
		}
	}
}
