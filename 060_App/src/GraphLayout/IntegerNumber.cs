/*
 * Holds an integer as a BigNumber and, when it lies strictly between long.MinValue and
 * long.MaxValue, also as a long with its bit length. Arithmetic takes a fast long path when the
 * bit lengths rule out overflow and otherwise falls back to BigNumber calls. Every operation casts
 * the other operand to IntegerNumber and returns a new instance, except Multiply and Abs, which
 * can return an existing one. The static constructor builds the long bounds, One, Zero and
 * MinusOne.
 */
using System;
using Collections;

namespace GraphLayout
{
	internal class IntegerNumber : INumber
	{
		private const int MaxSmallBits = 62;

		private static readonly BigNumber LongMax;

		private static readonly BigNumber LongMin;

		public static readonly IntegerNumber One;

		public static readonly IntegerNumber Zero;

		private static readonly BigNumber MinusOne;

		protected bool IsSmall;

		protected long Value;

		/// <summary>
		/// Number of significant bits of the absolute Value; for example 5 (binary 101) gives 3,
		/// and 0 gives 0. The fast paths use it to bound overflow.
		/// </summary>
		protected int BitLength;

		protected BigNumber BigValue;

		public IntegerNumber(long value)
		{
			BigValue = BigNumber.smethod_0(value);
			IsSmall = true;
			Value = value;
			BitLength = 0;
			// Math.Abs throws OverflowException for long.MinValue, so that value cannot be passed
			// to this constructor.
			for (long rest = Math.Abs(Value); rest != 0L; rest >>= 1)
			{
				BitLength++;
			}
		}

		public IntegerNumber(BigNumber value)
		{
			BigValue = value;
			// Values at or beyond the long bounds leave IsSmall false, with Value and BitLength at
			// 0, so only BigValue is used for them.
			if (BigValue.CompareTo(LongMax) < 0 && BigValue.CompareTo(LongMin) > 0)
			{
				IsSmall = true;
				Value = BigValue.ToInt64();
				BitLength = 0;
				for (long rest = Math.Abs(Value); rest != 0L; rest >>= 1)
				{
					BitLength++;
				}
			}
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
			IntegerNumber number = (IntegerNumber)other;
			// Each operand then has at most 60 bits, so the sum or difference fits in 61 bits and
			// cannot overflow a long.
			if (IsSmall && number.IsSmall && BitLength + 1 < 62 && number.BitLength + 1 < 62)
			{
				return new IntegerNumber(Value + number.Value);
			}
			return new IntegerNumber(BigValue.vmethod_3(number.BigValue));
		}

		public virtual INumber Subtract(INumber other)
		{
			IntegerNumber number = (IntegerNumber)other;
			if (IsSmall && number.IsSmall && BitLength + 1 < 62 && number.BitLength + 1 < 62)
			{
				return new IntegerNumber(Value - number.Value);
			}
			return new IntegerNumber(BigValue.Subtract(number.BigValue));
		}

		public virtual INumber Multiply(INumber other)
		{
			IntegerNumber number = (IntegerNumber)other;
			// The product of an a-bit and a b-bit number has at most a+b bits, so a+b below 62
			// keeps it within a long; for example 3 (2 bits) times 5 (3 bits) gives 15 (4 bits).
			// Multiplying by 1 returns the other operand itself.
			if (IsSmall && number.IsSmall && BitLength + number.BitLength < 62)
			{
				if (Value == 1L)
				{
					return number;
				}
				if (number.Value == 1L)
				{
					return this;
				}
				return new IntegerNumber(Value * number.Value);
			}
			return new IntegerNumber(BigValue.vmethod_31(number.BigValue));
		}

		public virtual INumber Divide(INumber other)
		{
			IntegerNumber number = (IntegerNumber)other;
			return new IntegerNumber(BigValue.Divide(number.BigValue));
		}

		public virtual INumber Negate3()
		{
			return new IntegerNumber(BigValue.vmethod_31(MinusOne));
		}

		public virtual INumber Power(INumber other)
		{
			IntegerNumber number = (IntegerNumber)other;
			return new IntegerNumber(BigValue.Gcd(number.BigValue));
		}

		public virtual int GetSign()
		{
			return BigValue.GetSign();
		}

		public virtual INumber Abs()
		{
			if (CompareTo(Zero) >= 0)
			{
				return this;
			}
			if (IsSmall)
			{
				return new IntegerNumber(Math.Abs(Value));
			}
			return new IntegerNumber(BigValue.Abs());
		}

		public virtual INumber Negate()
		{
			return new IntegerNumber(BigValue.Negate());
		}

		public virtual int CompareTo(INumber other)
		{
			IntegerNumber number = (IntegerNumber)other;
			if (IsSmall && number.IsSmall && BitLength + 1 < 62 && number.BitLength + 1 < 62)
			{
				long difference = Value - number.Value;
				if (difference == 0L)
				{
					return 0;
				}
				if (Value - number.Value >= 0L)
				{
					return 1;
				}
				return -1;
			}
			return BigValue.CompareTo(number.BigValue);
		}

		public virtual double ToDouble()
		{
			if (IsSmall)
			{
				return Value;
			}
			return BigValue.ToDouble();
		}

		public virtual float ToFloat()
		{
			if (IsSmall)
			{
				return Value;
			}
			return BigValue.ToFloat();
		}

		/// <summary>
		/// Casts Value directly, with no range check.
		/// </summary>
		public virtual int ToInt32()
		{
			if (IsSmall)
			{
				return (int)Value;
			}
			return BigValue.ToInt32();
		}

		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is IntegerNumber))
			{
				return false;
			}
			IntegerNumber number = (IntegerNumber)obj;
			if (IsSmall && number.IsSmall)
			{
				return Value == number.Value;
			}
			return BigValue.Equals(number.BigValue);
		}

		public override string ToString()
		{
			if (IsSmall)
			{
				return Convert.ToString(Value);
			}
			return BigValue.ToString();
		}

		static IntegerNumber()
		{
			LongMax = BigNumber.smethod_0(long.MaxValue);
			LongMin = BigNumber.smethod_0(long.MinValue);
			One = new IntegerNumber(1L);
			Zero = new IntegerNumber(0L);
			MinusOne = new BigNumber("-1");
		}
	}
}
