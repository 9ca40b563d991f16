/*
 * Models an assignment as a target and a value expression. Its start IL offset is the smallest
 * non-negative offset among itself, the value and the target. Equality and hashing combine both
 * parts.
 */
using System;
using System.IO;
using System.Globalization;
using Reflector.CodeModel;

namespace Reflector.CodeModel.Memory
{
public class AssignExpression : Expression, IAssignExpression, IExpression, IHasIlOffset
{
	private IExpression target;
	private IExpression expression;


	public override int StartIlOffset 
	{
		get 
		{ 
			// Negative offsets mean none is known; a known offset always beats an unknown one.
			// With a base of -1, a value at 10 and a target at 4, the offset goes -1, 10, 4, so 4
			// is returned.
			int offset = base.StartIlOffset;
			int value;

			value = this.expression.StartIlOffset;
			if (value >= 0) if (offset < 0 || value < offset) offset = value;
			
			value = this.target.StartIlOffset;
			if (value >= 0) if (offset < 0 || value < offset) offset = value;
			
			return offset;
		}
	}

	public IExpression Target 
	{
		get { return this.target; }
		set { this.target = value; }
	}

	public IExpression Expression 
	{
		get { return this.expression; }
		set { this.expression = value; }
	}
	
	public override bool Equals(object obj)
	{
		if (this == obj) return true;

		IAssignExpression assignExpression = obj as IAssignExpression;
		if (assignExpression != null)
		{
			if (Target.Equals(assignExpression.Target) == false)
				return false;
			
			return (this.Expression.Equals(assignExpression.Expression));
		}
		return false;
	}
	
	public override int GetHashCode()
	{		
		// The two hashes are added, so swapping the target and the value keeps the hash, although
		// Equals tells such expressions apart.
		return Target.GetHashCode() + this.Expression.GetHashCode();
	}
	
	public override string ToString()
	{
		using(StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
		{
			// A target printing "x" and a value printing "y" render as "x = y".
			writer.Write(Target.ToString());
			writer.Write(" = ");			
			writer.Write(this.Expression.ToString());
			
			return writer.ToString();
		}
	}
}
}
