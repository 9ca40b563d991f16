/*
 * Models an array-creation expression as an element type, a list of dimension-size expressions and
 * an optional initializer block. Its start IL offset is taken from the dimensions, and
 * base.StartIlOffset is used only when there are none. Equals compares the type, the initializer
 * and each dimension in order. GetHashCode uses only the type, and ToString renders C#-like source
 * text.
 */
using System;
using System.IO;
using System.Globalization;
using Reflector;
using Reflector.CodeModel;


namespace Reflector.CodeModel.Memory
{
public class ArrayCreateExpression : Expression, IArrayCreateExpression, IExpression, IHasIlOffset
{
	private IType type;
	private IBlockExpression initializer;
	private IExpressionCollection dimensions;
	

	public override int StartIlOffset 
	{
		get 
		{
			// Starting with no candidate makes the first dimension always taken, even at offset
			// -1; the initializer's own offset is never consulted.
			IExpression expressionWithMinimumIlOffset = null;
			int minimumIlOffset = -1;
			
			
			foreach (IExpression expression in this.Dimensions)
			{
				int ilOffset = expression.StartIlOffset;
				// The guard applies only once a non-negative minimum exists; until then each
				// dimension replaces the candidate. Offsets [-1, 12, 5] take -1, then 12, then 5,
				// giving 5; offsets [7, -1] skip the -1 and give 7.
				if ((expressionWithMinimumIlOffset != null) && (minimumIlOffset >= 0))
				{
					if (ilOffset < 0) continue;
					if (ilOffset >= minimumIlOffset) continue;
				}
				
				expressionWithMinimumIlOffset = expression;
				minimumIlOffset = ilOffset;
			}
			
			// With dimensions present this is non-null, so -1 can come back when every dimension
			// lacks an offset; with none, the base offset is returned.
			if (expressionWithMinimumIlOffset != null)
				return minimumIlOffset;
				
			
			return base.StartIlOffset;
		}
	}

	public IType Type
	{ 
		get { return this.type; }
		set { this.type = value; }
	}

	public IBlockExpression Initializer
	{ 
		get { return this.initializer; }
		set { this.initializer = value; }
	}
	
	public IExpressionCollection Dimensions 
	{ 
		get 
		{ 
			// Created on first read, so Dimensions is never null and callers can add to it
			// directly.
			if (this.dimensions == null)
				this.dimensions = new ExpressionCollection();

			return this.dimensions; 
		}
	}
	
	
	public override bool Equals(object obj)
	{	
		if (this == obj) return true;
		
		IArrayCreateExpression arrayCreateExpression = obj as IArrayCreateExpression;
		if (arrayCreateExpression != null)
		{
			if (Type.Equals(arrayCreateExpression.Type) == false)
				return false;
				
			// Two null initializers count as equal, but a null on only one side makes the
			// expressions differ.
			if (Initializer != null)
			{
				if (Initializer.Equals(arrayCreateExpression.Initializer) == false)
					return false;
			}
			else if (arrayCreateExpression.Initializer != null)
				return false;
			
			
			// Dimensions must match in count and in order, so [2, 3] differs from [3, 2].
			if (Dimensions.Count != arrayCreateExpression.Dimensions.Count)
				return false;
			
			for(int i = 0; i < Dimensions.Count; i++)
			{
				if (Dimensions[i].Equals(arrayCreateExpression.Dimensions[i]) == false)
					return false;
			}
			
			return true;
		}
		
		return false;
	}
	
	public override int GetHashCode()
	{		
		// Only Type is hashed, so expressions that are equal under Equals also share a hash even
		// when their dimensions differ.
		return Type.GetHashCode();
	}
	
	public override string ToString()
	{
		using(StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
		{
			writer.Write("new ");		
			writer.Write(Type.ToString());
			writer.Write("[");
			
			// Dimensions are comma-separated, so a type printing as "int" with sizes 2 and 3
			// renders as "new int[2, 3]".
			for(int i = 0; i < Dimensions.Count; i++)
			{
				if (i != 0)
					writer.Write(", ");
					
				writer.Write(Dimensions[i].ToString());
			}
			
			writer.Write("]");
			
			if (Initializer != null)
			{
				// The initializer goes on a new line after an opening brace.
				writer.Write("\r\n{");
				writer.Write(Initializer.ToString());
			}
			
			return writer.ToString();
		}
	}
}
}
