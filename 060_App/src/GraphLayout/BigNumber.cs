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

		public virtual BigNumber vmethod_1()
		{
			return new BigNumber(BigInteger.Abs(value));
		}

		public virtual BigNumber vmethod_2()
		{
			return new BigNumber(-value);
		}

		public virtual BigNumber vmethod_3(BigNumber other)
		{
			return new BigNumber(value + other.value);
		}

		public virtual BigNumber vmethod_4(BigNumber other)
		{
			return new BigNumber(value - other.value);
		}

		public virtual int vmethod_5()
		{
			return value.Sign;
		}

		public virtual int vmethod_22()
		{
			return (int)(long)(value & uint.MaxValue);
		}

		public virtual long vmethod_23()
		{
			return (long)value;
		}

		public virtual float vmethod_24()
		{
			return (float)value;
		}

		public virtual double vmethod_25()
		{
			return (double)value;
		}

		public virtual BigNumber vmethod_30(BigNumber other)
		{
			return new BigNumber(BigInteger.GreatestCommonDivisor(value, other.value));
		}

		public virtual BigNumber vmethod_31(BigNumber other)
		{
			return new BigNumber(value * other.value);
		}

		public virtual BigNumber vmethod_32(int exponent)
		{
			return new BigNumber(BigInteger.Pow(value, exponent));
		}

		public virtual BigNumber vmethod_34(BigNumber other)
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
