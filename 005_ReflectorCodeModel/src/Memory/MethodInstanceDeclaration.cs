/*
 * Presents a generic method declaration bound to concrete generic arguments as a method
 * declaration in its own right. Most signature and flag members forward to the wrapped declaration
 * in m_genericMethod, and their setters throw NotSupportedException. ReturnType, Parameters and
 * Body build new objects on every read. Each type in those objects is passed through
 * InstantiateType.BindGenericType together with the declaring type and this instance.
 * GenericMethod must be assigned before any forwarding member is read, because until then
 * m_genericMethod is null. Equality and ordering go through the shared Equality helpers, and the
 * hash depends only on the name.
 */
using System;
using System.Globalization;
using System.IO;

namespace Reflector.CodeModel.Memory
{
	public class MethodInstanceDeclaration : IMethodDeclaration, IMethodReference, IMetadataItem, IMethodSignature, IMemberDeclaration, IMemberReference, ICustomAttributeProvider, IDocumentationProvider, IGenericArgumentProvider, IComparable
	{
		/// <summary>
		/// Only used as a type reference when binding: if the assigned type is not an
		/// ITypeReference, the `as` casts below pass null to BindGenericType.
		/// </summary>
		private IType m_declaringType;
		/// <summary>
		/// Holds a resolved declaration, because the only writer is the GenericMethod setter, which
		/// resolves first.
		/// </summary>
		private IMethodDeclaration m_genericMethod;
		private IMethodReferenceCollection m_overrides;
		private ITypeCollection m_genericArguments;
				
		public int CompareTo(object obj)
		{
			// Identity short-circuit, so comparing an instance with itself never reaches the
			// Equality helper.
			if (this == obj) return 0;
			IMethodReference methodReference = obj as IMethodReference;
			if (methodReference != null)
				return Equality.MethodReferenceCompareTo(this, methodReference);
			else
				throw new ArgumentException("Argument must be method reference.", "obj");
		}

		public IMethodReference GenericMethod
		{
			get { return m_genericMethod; }
			// Resolve() runs on assignment, so the field always stores a declaration; assigning
			// null throws NullReferenceException here.
			set { m_genericMethod = value.Resolve(); }
		}

		public override int GetHashCode()
		{
			// Only the name is hashed, so instantiations of one method with different generic
			// arguments share a hash and are told apart by Equals.
			return this.Name.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			IMethodReference reference = obj as IMethodReference;
			if (reference != null) 
			{
				if (!Equality.MethodReferenceEquals(this, reference))
					return false;

				// Walks this instance's arguments by index and reads the other reference at the
				// same positions, so the other side must have at least this many; any extra
				// arguments it has are not compared.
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

		public IMethodReferenceCollection Overrides
		{
			get 
			{
				// Created lazily on first read, so a fresh instance starts with an empty, non-null
				// collection.
				if (m_overrides == null)
				{
					m_overrides = new MethodReferenceCollection();
				}
				return m_overrides;
			}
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
			// The calling-convention flags come from the generic method, because instantiating
			// generic arguments does not change them.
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
				// Built anew on each read: attributes are copied from the generic return type and
				// the type is bound, so writes to the result are not kept.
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
				// Each read makes a new collection of new parameter objects with names and
				// attributes copied and types bound, so adding to or editing the result does not
				// change this method.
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
			return this;
		}
		public object Body
		{
			get 
			{
				// A body is produced only when the generic method's body is an IMethodBody; any
				// other body, or none, yields null.
				IMethodBody source = m_genericMethod.Body as IMethodBody;
				if (source != null)
				{
					IMethodBody body = new MethodBody();
					body.InitializeLocalVariables = source.InitializeLocalVariables;
					body.MaxStack = source.MaxStack;
					foreach (IVariableDeclaration local in source.LocalVariables)
					{
						VariableDeclaration variableDeclaration = new VariableDeclaration();
						variableDeclaration.Identifier = local.Identifier;
						variableDeclaration.Pinned = local.Pinned;
						variableDeclaration.Name = local.Name;
						variableDeclaration.Token = local.Token;
						// Local variable types can mention generic parameters, so they are bound
						// like the signature types; the other local fields are copied unchanged.
						variableDeclaration.VariableType = InstantiateType.BindGenericType(local.VariableType, this.DeclaringType as ITypeReference, this);
						variableDeclaration.Symbol = local.Symbol;
						IDynamicVariableDeclaration dynamic = local as IDynamicVariableDeclaration;
						variableDeclaration.Dynamic = (dynamic != null)?dynamic.Dynamic:false;
						body.LocalVariables.Add(variableDeclaration);
					}
					foreach (IExceptionHandler handler in source.ExceptionHandlers)
					{
						ExceptionHandler exceptionHandler = new ExceptionHandler();
						exceptionHandler.Type = handler.Type;
						exceptionHandler.HandlerOffset = handler.HandlerOffset;
						exceptionHandler.HandlerLength = handler.HandlerLength;
						exceptionHandler.TryOffset = handler.TryOffset;
						exceptionHandler.TryLength = handler.TryLength;
						// Only handlers that carry a catch type get one bound; the rest keep a
						// null CatchType.
						if (handler.CatchType != null)
						{
							exceptionHandler.CatchType = InstantiateType.BindGenericType(handler.CatchType, this.DeclaringType as ITypeReference, this);
						}
						body.ExceptionHandlers.Add(exceptionHandler);
					}
					foreach (IInstruction instruction in source.Instructions)
					{
						Instruction newInstruction = new Instruction();
						newInstruction.Offset = instruction.Offset;
						newInstruction.Code = instruction.Code;
						// Field and method operands, and any non-type operand such as a number or
						// string, are passed through as the same object; only IType operands are
						// bound to this instantiation.
						if (instruction.Value is IFieldReference)
						{
							newInstruction.Value = instruction.Value;
						}
						else if (instruction.Value is IMethodReference)
						{
							newInstruction.Value = instruction.Value;
						}
						else if (instruction.Value is IType)
						{
							newInstruction.Value = InstantiateType.BindGenericType((IType)instruction.Value, this.DeclaringType as ITypeReference, this);
						}
						else
						{
							newInstruction.Value = instruction.Value;
						}
						body.Instructions.Add(newInstruction);
					}
					return body;
				}
				return null;
			}
			set { throw new NotSupportedException();  }
		}
		public ICustomAttributeCollection Attributes
		{
			// Returns the generic method's own collection rather than a copy, so adding attributes
			// here changes the generic declaration too.
			get { return m_genericMethod.Attributes;  }
		}
		public string Documentation
		{
			get { return m_genericMethod.Documentation;  }
			set { throw new NotSupportedException();  }
		}
		public MethodVisibility Visibility
		{
			get { return m_genericMethod.Visibility;  }
			set { throw new NotSupportedException();  }
		}
		public bool Static
		{
			get { return m_genericMethod.Static;  }
			set { throw new NotSupportedException();  }
		}
		public bool Final
		{
			get { return m_genericMethod.Final;  }
			set { throw new NotSupportedException();  }
		}
		public bool Virtual
		{
			get { return m_genericMethod.Virtual;  }
			set { throw new NotSupportedException();  }
		}
		public bool NewSlot
		{
			get { return m_genericMethod.NewSlot;  }
			set { throw new NotSupportedException();  }
		}
		public bool Abstract
		{
			get { return m_genericMethod.Abstract;  }
			set { throw new NotSupportedException();  }
		}
		public bool SpecialName
		{
			get { return m_genericMethod.SpecialName;  }
			set { throw new NotSupportedException();  }
		}
		public bool RuntimeSpecialName
		{
			get { return m_genericMethod.RuntimeSpecialName;  }
			set { throw new NotSupportedException();  }
		}
		public bool HideBySignature
		{
			get { return m_genericMethod.HideBySignature;  }
			set { throw new NotSupportedException();  }
		}

		/// <summary>
		/// Formats as "Declaring.Name&lt;Arg1, Arg2&gt;(Param1, Param2) : Return". For example, a
		/// method M on C with one argument int and one parameter of type int gives
		/// "C.M&lt;int&gt;(int) : int" once the parameter is bound. A null DeclaringType throws
		/// here.
		/// </summary>
		public override string ToString()
		{
			using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
			{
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
				// Varargs methods end their list with "...", after ", " only when parameters
				// exist, so a varargs method without parameters shows "(...)". Reading Parameters
				// here rebuilds the whole parameter list a second time.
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
				// Writes the IType through the writer's object overload, which uses its ToString.
				writer.Write(this.ReturnType.Type);

				return writer.ToString();
			}
		}
	}
}
