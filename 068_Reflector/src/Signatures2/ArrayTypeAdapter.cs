/*
 * Presents an array type as a function-like signature: the element type plays the role of the
 * return type, and each dimension supplies one parameter entry. The constructor converts the
 * element once through TypeConverter, so nested arrays and pointers are converted up front.
 */
using System.Collections.Generic;
using Reflector;
using Reflector.CodeModel;
using Adapters;
using Contracts;
using App.Resources;

namespace Signatures2
{
	class ArrayTypeAdapter : IFunctionType, ITypeReference2
	{
		readonly IArrayType _arrayType;
		readonly ITypeReference2 _elementType;
		public ArrayTypeAdapter(IArrayType arrayType)
		{
			this._arrayType = arrayType;
			this._elementType = TypeConverter.ConvertType(arrayType.ElementType);
		}
		public ElementKind ElementType
		{
			get
			{
				return ElementKind.Character;
			}
		}
		public string Name
		{
			get
			{
				return this._elementType.Name + (string)StringTable2.ReadFragment97220Len4();
			}
		}
		public string Namespace
		{
			get
			{
				return this._elementType.Namespace;
			}
		}
		public ITypeReference2 GetReturnType()
		{
			return this._elementType;
		}
		public int GetParameterCount()
		{
			return this._arrayType.Dimensions.Count;
		}
		/// <summary>
		/// Each entry is UpperBound minus LowerBound; for example, bounds 0 and 9 give 9. The list
		/// is returned only when at least one entry is zero or more; otherwise an empty array comes
		/// back.
		/// </summary>
		public IEnumerable<int> GetParameterTokens()
		{
			List<int> list = new List<int>();
			bool flag = false;
			foreach (IArrayDimension arrayDimension in this._arrayType.Dimensions)
			{
				int num = arrayDimension.UpperBound - arrayDimension.LowerBound;
				if (num >= 0)
				{
					flag = true;
				}
				list.Add(num);
			}
			if (flag)
			{
				return list;
			}
			return new int[0];
		}
		/// <summary>
		/// Applies the same rule to the lower bounds themselves: the list is returned only if at
		/// least one bound is zero or more.
		/// </summary>
		public IEnumerable<int> GetModifierTokens()
		{
			List<int> list = new List<int>();
			bool flag = false;
			foreach (IArrayDimension arrayDimension in this._arrayType.Dimensions)
			{
				int lowerBound = arrayDimension.LowerBound;
				if (lowerBound >= 0)
				{
					flag = true;
				}
				list.Add(lowerBound);
			}
			if (flag)
			{
				return list;
			}
			return new int[0];
		}
	}
}
