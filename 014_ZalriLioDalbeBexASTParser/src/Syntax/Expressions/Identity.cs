/*
 * IDENTITY node with a data type first, then optionally a seed and an increment, both integer
 * constants. CheckStructure requires the seed and increment to appear together, and Seed and
 * Increment read them by position.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Expressions
{
	[Serializable]
	public class Identity : Node
	{
		public override antlr.collections.AST CheckStructure()
		{
			antlr.collections.AST tmp;
			if((tmp = base.CheckStructure()) == null)
			{
				antlr.collections.AST type = FirstChild;
				if(type == null)
					return this;
				antlr.collections.AST seed = type.NextSibling;
				antlr.collections.AST increment = null;
				// A seed without an increment, or anything after the increment, is flagged.
				if(seed != null)
				{
					increment = seed.NextSibling;
					if(increment == null)
						return this;
					if(increment.NextSibling != null)
						return this;
				}

				if(!(type is DataType.DataType))
					return this;
				if(seed != null)
				{
					if(!(seed is Constant) || !(increment is Constant))
						return this;
					// Both constants must carry the IntegerValue flag.
					if((((Constant) seed).ConstantType & ConstantType.IntegerValue) == 0 || (((Constant) increment).ConstantType & ConstantType.IntegerValue) == 0 )
						return this;
				}
			}
			return tmp;
		}

		protected override Node[] CacheAppliesTo()
		{
			return null;
		}

		public override Node[] AppliesTo
		{
			get { return null; }
		}

		public DataType.DataType DataType
		{
			get { return (DataType.DataType) FirstChild; }
		}

		public bool HasSeedIncrement
		{
			get { return FirstChild.NextSibling != null; }
		}

		public int Seed
		{
			get
			{
				// A missing seed casts to null and triggers the exception; a child that is not a
				// Constant fails the cast instead.
				Constant seed = (Constant) FirstChild.NextSibling;
				if(seed == null)
					throw new InvalidOperationException("Tried to get the seed of an IDENTITY function which does not specify a seed value");
				return seed.IntValue;
			}
		}

		public int Increment
		{
			get
			{
				Constant seed = (Constant) FirstChild.NextSibling;
				if(seed == null)
					throw new InvalidOperationException("Tried to get the increment of an IDENTITY function which does not specify an increment");
				// The increment is the sibling after the seed; HasSeedIncrement tells callers
				// whether both exist.
				return ((Constant) seed.NextSibling).IntValue;
			}
		}
	}
}
