/*
 * Represents the base keyword; every instance of IBaseReferenceExpression is equal to any other.
 */
using System;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
public class BaseReferenceExpression : Expression, IBaseReferenceExpression
{
	public override bool Equals(object obj)
	{
		if (this == obj) return true;
		IBaseReferenceExpression type = obj as IBaseReferenceExpression;
		if (type != null) return true; 
		return false;
	}
	
	public override int GetHashCode()
	{		
		// A constant hash matches Equals, under which all base references are equal.
		return 0;
	}
	
	public override string ToString()
	{
		return "base";
	}
}
}
