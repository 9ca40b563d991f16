/*
 * Wraps a non-null ITypeDeclaration as a type definition. Its method and field lists start empty
 * and are filled through AddMethod and AddField. Name, namespace, token and the value-type flag
 * are read straight from the declaration on each call.
 */
using System;
using System.Collections.Generic;
using Reflector;
using Reflector.CodeModel;
using Contracts;
using App.Resources;

namespace Adapters
{
	sealed class TypeDefinitionAdapter : ITypeInfo, ITypeDefinition, ITypeReference2, IHasToken
	{
		readonly ITypeDeclaration _t;
		readonly List<MethodDefinition> _methods_;
		readonly List<FieldDefinition> _fields_;

		public TypeDefinitionAdapter(ITypeDeclaration t)
		{
			this._methods_ = new List<MethodDefinition>();
			this._fields_ = new List<FieldDefinition>();
			if (t == null)
			{
				throw new ArgumentNullException((string)StringTable2.TextAt4170Len8());
			}
			this._t = t;
		}
		public ElementKind ElementType
		{
			get
			{
				return ElementKind.Boolean;
			}
		}
		public string Name
		{
			get
			{
				return this._t.Name;
			}
		}
		public string Namespace
		{
			get
			{
				return this._t.Namespace;
			}
		}
		public int GetToken()
		{
			return this._t.Token;
		}
		/// <summary>
		/// Returns the declaration's ValueType flag.
		/// </summary>
		public bool IsStatic()
		{
			return this._t.ValueType;
		}
		/// <summary>
		/// A definition is treated as its own owner.
		/// </summary>
		public ITypeDefinition GetOwnerType()
		{
			return this;
		}
		/// <summary>
		/// Yields from the live list, so adding a field while an enumeration is running makes the
		/// List enumerator throw InvalidOperationException; Methods behaves the same way.
		/// </summary>
		public IEnumerable<IMethodBodyInfo> Fields
		{
			get
			{
				foreach (IMethodBodyInfo field in this._fields_)
				{
					yield return field;
				}
			}
		}
		public IEnumerable<IMethodDebugInfo> Methods
		{
			get
			{
				foreach (MethodDefinition method in this._methods_)
				{
					yield return method;
				}
			}
		}
		/// <summary>
		/// ToString returns this same identifier.
		/// </summary>
		public string GetTypeName()
		{
			return new CodeIdentifier(this._t).Identifier;
		}
		internal void AddMethod(MethodDefinition element)
		{
			this._methods_.Add(element);
		}
		internal void AddField(FieldDefinition element)
		{
			this._fields_.Add(element);
		}
		public override string ToString()
		{
			return this.GetTypeName();
		}
	}
}
