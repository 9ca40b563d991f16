/*
 * Represents a constructed generic type as a reference to its generic definition plus an ordered
 * list of type arguments. Owner, Namespace, Name, ValueType and Token are all read through
 * GenericType, and the setters of the first four throw. GenericType must therefore be set before
 * any of them, or GetHashCode and ToString, is used. Resolve builds a TypeInstanceDeclaration from
 * the resolved definition and the arguments, and holds it only weakly so it is rebuilt after
 * collection. The static CompareTo and Equals helpers order and match two type references by
 * definition first and then argument by argument.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class TypeInstanceReference : ITypeReference, IComparable, IGenericArgumentProvider
	{
		/// <summary>
		/// Objects that are not type references, including null, get -1, so this instance sorts
		/// before them.
		/// </summary>
		public int CompareTo(object obj)
		{
			ITypeReference typeReference = obj as ITypeReference;
			if (typeReference != null)
			{
				return TypeInstanceReference.CompareTo(this, typeReference);
			}
			return -1;
		}

		public override bool Equals(object obj)
		{
			ITypeReference typeReference = obj as ITypeReference;
			if (typeReference != null)
			{
				return TypeInstanceReference.Equals(this, typeReference);
			}
			else
			{
				// A generic argument is compared through the type it resolves to. An argument
				// owned by a method reference whose GenericMethod is null never equals a type
				// instance.
				IGenericArgument argument = obj as IGenericArgument;
				if (argument != null)
				{
					IMethodReference method = argument.Owner as IMethodReference;
					if (method != null && method.GenericMethod == null)
					{
						return false;
					}
	
					ITypeReference typeInstanceReference = argument.Resolve() as ITypeReference;
					if (typeInstanceReference != null)
					{
						return TypeInstanceReference.Equals(this, typeInstanceReference);
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Hashes on the definition's name only, so instances of one definition with different
		/// arguments share a hash while Equals still tells them apart.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		public ITypeReference GenericType
		{
			get { return this.genericType; }
			set { this.genericType = value; }
		}

		public int Token
		{
			get { return this.genericType.Token; }
		}
	
		public ITypeCollection GenericArguments
		{
			get
			{
				if (this.genericArguments == null)
				{
					this.genericArguments = new TypeCollection();
				}
				return this.genericArguments;
			}
		}

        public object Owner
		{
			get { return this.genericType.Owner; }
			set { throw new NotSupportedException(); }
		}

		public string Namespace
		{
			get { return this.genericType.Namespace; }
			set { throw new NotSupportedException(); }
		}

		public string Name
		{
			get { return this.genericType.Name; }
			set { throw new NotSupportedException(); }
		}

		public bool ValueType
		{
			get { return this.genericType.ValueType; }
			set { throw new NotSupportedException(); }
		}
        
		public ITypeDeclaration Resolve()
		{
			// Reuses the cached declaration while the weak reference target is alive; a
			// declaration that was never built or was collected leads to a rebuild.
			ITypeDeclaration typeInstance = (this.weakReference == null) ? null : (ITypeDeclaration)this.weakReference.Target;
			if (typeInstance == null)
			{
				ITypeDeclaration type = this.GenericType.Resolve();
				if (type == null)
				{
					// An unresolvable definition yields null and nothing is cached, so the next
					// call tries again.
					return null;
				}

				typeInstance = new TypeInstanceDeclaration();
				typeInstance.GenericType = type;
				typeInstance.GenericArguments.AddRange(this.GenericArguments);
				this.weakReference = new WeakReference(typeInstance);
			}
			return typeInstance;
		}	
		
		public override string ToString()
		{
			// Writes the definition name, then the arguments in angle brackets separated by ", ".
			// Example: definition name Dictionary with arguments printing as A and B gives
			// "Dictionary<A, B>"; with no arguments only the name is written.
			StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
			stringWriter.Write(this.GenericType.Name.ToString());
			ITypeCollection arguments = this.GenericArguments;
			if (arguments.Count > 0)
			{
				stringWriter.Write("<");
				for (int i = 0; i < arguments.Count; i++)
				{
					if (i > 0)
					{
						stringWriter.Write(", ");
					}
					stringWriter.Write(arguments[i].ToString());
				}
				stringWriter.Write(">");
			}
			return stringWriter.ToString();
		}

		/// <summary>
		/// Orders by generic definition, then by argument count, with more arguments sorting later,
		/// then argument by argument; the first nonzero result decides. Example: equal definitions
		/// with 2 and 1 arguments give +1, and equal counts with the second arguments differing
		/// return that comparison.
		/// </summary>
		internal static int CompareTo(ITypeReference typeInstanceReference1, ITypeReference typeInstanceReference2)
		{		
			int result = typeInstanceReference1.GenericType.CompareTo(typeInstanceReference2.GenericType);
			if (result != 0)
				return result;

			if (typeInstanceReference1.GenericArguments.Count != typeInstanceReference2.GenericArguments.Count)
			{
				if (typeInstanceReference1.GenericArguments.Count >= typeInstanceReference2.GenericArguments.Count)
				{
					return +1;
				}
				else
				{
					return -1;
				}
			}

			for (int i = 0; i < typeInstanceReference1.GenericArguments.Count; i++)
			{
				int numbre = typeInstanceReference1.GenericArguments[i].CompareTo(typeInstanceReference2.GenericArguments[i]);
				if (numbre != 0)
				{
					return numbre;
				}
			}

			return 0;
		}

		internal static bool Equals(ITypeReference typeReference1, ITypeReference typeReference2)
		{
			// Equality.TypeEquals decides the definition part. The arguments must then match in
			// count and pairwise by Equals in the same order.
			if (!Equality.TypeEquals(typeReference1, typeReference2))
				return false;

			if (typeReference1.GenericArguments.Count != typeReference2.GenericArguments.Count)
			{
				return false;
			}

			for (int i = 0; i < typeReference1.GenericArguments.Count; i++)
			{
				if (!typeReference1.GenericArguments[i].Equals(typeReference2.GenericArguments[i]))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Weak cache of the declaration built by Resolve; it stays null until the first successful
		/// resolve.
		/// </summary>
		private WeakReference weakReference;

		private ITypeReference genericType;
		/// <summary>
		/// Created on the first read of GenericArguments, so that property never returns null.
		/// </summary>
		private ITypeCollection genericArguments;
	}
}
