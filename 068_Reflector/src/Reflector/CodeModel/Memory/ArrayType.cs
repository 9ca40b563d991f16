/*
 * Describes an array type as an element type plus a list of dimensions. Equality, ordering and
 * text are delegated to the Equality helpers.
 */
using System;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
public class ArrayType : IArrayType, IType, IComparable
{
	private IType elementType;
	private IArrayDimensionCollection dimensions;
	
	public IType ElementType 
	{
		get { return this.elementType; }
		set { this.elementType = value; }
	}

	public IArrayDimensionCollection Dimensions 
	{
		get 
		{ 
			// Created on first read, so Dimensions is never null.
			if (this.dimensions == null)
				this.dimensions = new ArrayDimensionCollection();

			return this.dimensions; 
		}
	}
	
	public override int GetHashCode() 
	{
		// The hash uses only the element type, so arrays of the same element type but a different
		// rank share it.
		return this.ElementType.GetHashCode();
	}
	
	public override bool Equals(object obj) 
	{
		if (this == obj) return true;
		IType type = obj as IType;
		if (type != null) return Equality.TypeEquals(this, type);
		return false; 
	}

	public int CompareTo(object obj) 
	{
		IArrayType arrayType = obj as IArrayType;
		if (arrayType != null) 
			return Equality.ArrayTypeCompareTo(this, arrayType);
		// Any object that is not an IArrayType, null included, sorts after this one.
		return -1; 
	}
	
	
	public override string ToString()
	{
		return Equality.ArrayTypeToString(this);
	}
	
}
}
