using System;
using System.Numerics;

namespace GraphLayout
{
	/// <summary>
	/// Arbitrary-precision integer of the layout library (exact geometry and the licence
	/// signature), over System.Numerics.BigInteger.
	/// </summary>
	internal class BigNumber : IComparable
	{
		public static readonly BigNumber class955_2 = new BigNumber(BigInteger.Zero);

		private readonly BigInteger value;

		public BigNumber(string value)
		{
			this.value = BigInteger.Parse(value);
		}

		private BigNumber(BigInteger value)
		{
			this.value = value;
		}

		public static BigNumber smethod_0(long value)
		{
			return new BigNumber(new BigInteger(value));
		}

		public virtual BigNumber Abs()
		{
			return new BigNumber(BigInteger.Abs(value));
		}

		public virtual BigNumber Negate()
		{
			return new BigNumber(-value);
		}

		public virtual BigNumber vmethod_3(BigNumber other)
		{
			return new BigNumber(value + other.value);
		}

		public virtual BigNumber Subtract(BigNumber other)
		{
			return new BigNumber(value - other.value);
		}

		public virtual int GetSign()
		{
			return value.Sign;
		}

		public virtual int ToInt32()
		{
			return (int)(long)(value & uint.MaxValue);
		}

		public virtual long ToInt64()
		{
			return (long)value;
		}

		public virtual float ToFloat()
		{
			return (float)value;
		}

		public virtual double ToDouble()
		{
			return (double)value;
		}

		public virtual BigNumber Gcd(BigNumber other)
		{
			return new BigNumber(BigInteger.GreatestCommonDivisor(value, other.value));
		}

		public virtual BigNumber vmethod_31(BigNumber other)
		{
			return new BigNumber(value * other.value);
		}

		public virtual BigNumber Pow(int exponent)
		{
			return new BigNumber(BigInteger.Pow(value, exponent));
		}

		public virtual BigNumber Divide(BigNumber other)
		{
			return new BigNumber(BigInteger.Divide(value, other.value));
		}

		public virtual BigNumber vmethod_37(BigNumber exponent, BigNumber modulus)
		{
			return new BigNumber(BigInteger.ModPow(value, exponent.value, modulus.value));
		}

		public int CompareTo(object obj)
		{
			return value.CompareTo(((BigNumber)obj).value);
		}

		public override bool Equals(object obj)
		{
			BigNumber other = obj as BigNumber;
			return other != null && value.Equals(other.value);
		}

		public override int GetHashCode()
		{
			return value.GetHashCode();
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
