/*
 * Names a type by name, namespace, owner and optional arguments, and finds its declaration on
 * demand. GenericType is always null here and cannot be set. Resolve asks
 * Equality.ResolveTypeReference for the declaration and keeps only a weak reference, so repeated
 * calls reuse it until the collector reclaims it. Comparison and equality go to Equality helpers,
 * and the hash uses the name.
 */
using System;
using System.IO;
using System.Globalization;

namespace Reflector.CodeModel.Memory
{
	public class TypeReference : ITypeReference, IComparable, IGenericArgumentProvider
	{
		/// <summary>
		/// Starts at -1 until a token is assigned.
		/// </summary>
		private int token = -1;
		
		public ITypeDeclaration Resolve()
		{
			object resolve = (this.weakReference == null) ? null : this.weakReference.Target;
			if (resolve == null)
			{
				resolve = Equality.ResolveTypeReference(this);
				// A failed resolution is not cached, so later calls retry.
				if (resolve == null)
					return null;

				this.weakReference = new WeakReference(resolve);
			}
			return (ITypeDeclaration)resolve;
		}	

		public int Token
		{
			get { return this.token; }
			set { this.token = value; }
		}

		public object Owner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		public ITypeReference GenericType
		{
			get { return null; }
			set { throw new NotSupportedException(); }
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

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public string Namespace
		{
			get { return this.namespaceName; }
			set { this.namespaceName = value; }
		}

		public bool ValueType
		{
			get { return this.valueType; }
			set { this.valueType = value; }
		}

		public int CompareTo(object obj)
		{
			ITypeReference typeReference = obj as ITypeReference;
			if (typeReference != null)
				return Equality.TypeReferenceCompareTo(this, typeReference);

			return -1;
		}

		/// <summary>
		/// Accepts any IType, not only type references; null and objects that are not types are
		/// unequal.
		/// </summary>
		public override bool Equals(object obj)
		{
			IType type = obj as IType;
			if (type != null)
				return Equality.TypeEquals(this, type);

			return false;
		}

		/// <summary>
		/// Name must be non-null here, or hashing throws.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Name.GetHashCode();
		}

		public override string ToString()
		{
			// Without arguments only the name is returned. Example: Name "List" with one argument
			// printing as T gives "List<T>".
			ITypeCollection arguments = this.GenericArguments;
			if (arguments.Count == 0)
			{
				return this.Name;
			}
			else
			{
				using (StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture))
				{
					for (int i = 0; i < arguments.Count; i++)
					{
						if (i > 0) stringWriter.Write(", ");
						stringWriter.Write(arguments[i].ToString());
					}
					return this.Name + "<" + stringWriter.ToString() + ">";
				}
			}
		}

		/// <summary>
		/// Weak cache of the resolved declaration; null until the first successful Resolve.
		/// </summary>
		private WeakReference weakReference;

		private object owner;
        private string name;
        private string namespaceName;
        private ITypeCollection genericArguments;
		private bool valueType;
	}
}	
