/*
 * Models indexing into an array as a target expression plus an ordered list of index expressions.
 * Equality compares the target and the indices position by position, while the hash uses the
 * target alone. The start IL offset comes from the target when it has one.
 */
using System;
using System.IO;
using System.Globalization;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
public class ArrayIndexerExpression : Expression, IArrayIndexerExpression, IExpression, IHasIlOffset
{
	private IExpression target;
	private IExpressionCollection indices;
	
	public IExpression Target 
	{
		get { return this.target; }
		set { this.target = value; }
	}

	public IExpressionCollection Indices 
	{
		get 
		{ 
			// Created lazily, so Indices is never null.
			if (this.indices == null)
				this.indices = new ExpressionCollection();

			return this.indices; 
		}
	}
	
	public override bool Equals(object obj)
	{
		if (this == obj) return true;

		IArrayIndexerExpression arrayIndexerExpression = obj as IArrayIndexerExpression;
		if (arrayIndexerExpression != null)
		{
			if (Target.Equals(arrayIndexerExpression.Target) == false)
				return false;
			
			// Indices must match in count and order, so a[i, j] differs from a[j, i].
			if (Indices.Count != arrayIndexerExpression.Indices.Count)
				return false;
			
			for(int i = 0; i < Indices.Count; i++)
			{
				if (Indices[i].Equals(arrayIndexerExpression.Indices[i]) == false)
					return false;
			}
			
			return true;
		}
		
		return false;
	}
	
	public override int GetHashCode()
	{		
		// Hashing only the target keeps hashes equal for equal expressions, whatever their
		// indices.
		return Target.GetHashCode();
	}
	
	public override string ToString()
	{
		using(StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
		{
			writer.Write(Target.ToString());
			writer.Write("[");
			
			// A target printing "a" with indices "i" and "j" renders as "a[i, j]".
			for(int i = 0; i < Indices.Count; i++)
			{
				if (i != 0)
					writer.Write(", ");
					
				writer.Write(Indices[i].ToString());
			}
			
			writer.Write("]");
			
			return writer.ToString();
		}
	}
		
	public override int StartIlOffset
	{
		// With no target this reads base.IlOffset; a target offset below zero falls back to
		// base.StartIlOffset, and otherwise the target's offset is used.
		get { return (this.target == null) ? base.IlOffset : (this.target.StartIlOffset < 0) ? base.StartIlOffset : this.target.StartIlOffset; }
	}

}
}
