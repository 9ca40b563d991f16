/*
 * Represents a generic parameter by two values: a shape, which TypeConverter sets by whether a
 * type or a method declares the parameter, and the parameter's position.
 */
using System;
using Contracts;
using App.Resources;

namespace Signatures2
{
	sealed class GenericParameterType : IIndexedTypeReference, ITypeReference2
	{
		readonly ArrayShape shape;
		readonly int index;

		public GenericParameterType(ArrayShape shape, int index)
		{
			this.shape = shape;
			this.index = index;
		}

		#region ITypeReference2 Members

		public ElementKind ElementType => ElementKind.Text;

		public string Name => (string)StringTable2.TextAt1118Len2();

		public string Namespace => "";

		public ArrayShape Type => this.shape;

		public int Index => this.index;

		#endregion

	}
}
