/*
 * Wraps a single BigNumber as an INumber. Each operation casts the other operand to
 * RationalNumber, calls the matching BigNumber method and returns a new instance, so values are
 * never changed in place. One, Zero and the MinusOne factor are built once in the static
 * constructor.
 */
using System;
using Collections;

namespace GraphLayout
{
	internal class RationalNumber : INumber
	{
		public static readonly RationalNumber One;

		public static readonly RationalNumber Zero;

		protected BigNumber Value;

		private static readonly BigNumber MinusOne;

		/// <summary>
		/// The long is converted through BigNumber.smethod_0, as IntegerNumber does.
		/// </summary>
		public RationalNumber(long value)
		{
			Value = BigNumber.smethod_0(value);
		}

		public RationalNumber(BigNumber value)
		{
			Value = value;
		}

		public virtual INumber GetZero()
		{
			return Zero;
		}

		public virtual INumber GetOne()
		{
			return One;
		}

		public virtual INumber Add(INumber other)
		{
			RationalNumber rational = (RationalNumber)other;
			return new RationalNumber(Value.vmethod_3(rational.Value));
		}

		public virtual INumber Subtract(INumber other)
		{
			RationalNumber rational = (RationalNumber)other;
			return new RationalNumber(Value.Subtract(rational.Value));
		}

		public virtual INumber Multiply(INumber other)
		{
			RationalNumber rational = (RationalNumber)other;
			return new RationalNumber(Value.vmethod_31(rational.Value));
		}

		public virtual INumber Divide(INumber other)
		{
			RationalNumber rational = (RationalNumber)other;
			return new RationalNumber(Value.Divide(rational.Value));
		}

		/// <summary>
		/// Negates by multiplying with MinusOne through vmethod_31, while Negate below calls
		/// BigNumber.Negate.
		/// </summary>
		public virtual INumber Negate2()
		{
			return new RationalNumber(Value.vmethod_31(MinusOne));
		}

		public virtual INumber Power(INumber other)
		{
			RationalNumber rational = (RationalNumber)other;
			return new RationalNumber(Value.Gcd(rational.Value));
		}

		public virtual int GetSign()
		{
			return Value.GetSign();
		}

		public virtual INumber Abs()
		{
			return new RationalNumber(Value.Abs());
		}

		public virtual INumber Negate()
		{
			return new RationalNumber(Value.Negate());
		}

		/// <summary>
		/// Ordering is left entirely to BigNumber.CompareTo.
		/// </summary>
		public virtual int CompareTo(INumber other)
		{
			RationalNumber rational = (RationalNumber)other;
			return Value.CompareTo(rational.Value);
		}

		/// <summary>
		/// Builds a new wrapper around the same Value. Any INumber that is not a RationalNumber
		/// throws InvalidCastException.
		/// </summary>
		public static RationalNumber FromNumber(INumber number)
		{
			return new RationalNumber(((RationalNumber)number).Value);
		}

		public virtual double ToDouble()
		{
			return Value.ToDouble();
		}

		public virtual float ToFloat()
		{
			return Value.ToFloat();
		}

		public virtual int ToInt32()
		{
			return Value.ToInt32();
		}

		/// <summary>
		/// Equality is by reference first, then by BigNumber.Equals on the wrapped values; objects
		/// of other types are never equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is RationalNumber))
			{
				return false;
			}
			RationalNumber rational = (RationalNumber)obj;
			return Value.Equals(rational.Value);
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		static RationalNumber()
		{
			One = new RationalNumber(1L);
			Zero = new RationalNumber(0L);
			MinusOne = new BigNumber("-1");
		}
	}
}
