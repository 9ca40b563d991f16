/*
 * Wraps one double as an INumber and does each arithmetic step with plain double operators,
 * returning a new instance so existing values never change. The zero and one results are shared
 * instances built once in the static constructor.
 */
namespace GraphLayout
{
	internal class DoubleNumber : INumber
	{
		private static DoubleNumber ZeroValue;

		private static DoubleNumber OneValue;

		private double value;

		public DoubleNumber(double number)
		{
			value = number;
		}

		public virtual INumber GetZero()
		{
			return ZeroValue;
		}

		public virtual INumber GetOne()
		{
			return OneValue;
		}

		/// <summary>
		/// Each binary operation casts the other operand to DoubleNumber, so passing another
		/// INumber type throws InvalidCastException.
		/// </summary>
		public virtual INumber Add(INumber other)
		{
			DoubleNumber number = (DoubleNumber)other;
			return new DoubleNumber(value + number.ToDouble());
		}

		public virtual INumber Subtract(INumber other)
		{
			DoubleNumber number = (DoubleNumber)other;
			return new DoubleNumber(value - number.ToDouble());
		}

		public virtual INumber Multiply(INumber other)
		{
			DoubleNumber number = (DoubleNumber)other;
			return new DoubleNumber(value * number.ToDouble());
		}

		public virtual INumber Divide(INumber other)
		{
			DoubleNumber number = (DoubleNumber)other;
			return new DoubleNumber(value / number.ToDouble());
		}

		public virtual INumber Negate()
		{
			return new DoubleNumber(-value);
		}

		public virtual INumber Power(INumber other)
		{
			return OneValue;
		}

		public virtual int GetSign()
		{
			if (value < 0.0)
			{
				return -1;
			}
			if (value > 0.0)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Orders by the sign of the difference. A NaN difference, as from a NaN value or from two
		/// equal infinities, falls through to 0.
		/// </summary>
		public virtual int CompareTo(INumber other)
		{
			if (other == this)
			{
				return 0;
			}
			DoubleNumber number = (DoubleNumber)other;
			if (value - number.ToDouble() < 0.0)
			{
				return -1;
			}
			if (value - number.ToDouble() > 0.0)
			{
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Equal means the same reference or the same double by ==, so a NaN value only equals its
		/// own instance.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == this)
			{
				return true;
			}
			if (!(obj is DoubleNumber))
			{
				return false;
			}
			return value == ((DoubleNumber)obj).ToDouble();
		}

		public virtual double ToDouble()
		{
			return value;
		}

		public override string ToString()
		{
			return string.Empty + value;
		}

		static DoubleNumber()
		{
			ZeroValue = new DoubleNumber(0.0);
			OneValue = new DoubleNumber(1.0);
		}
	}
}
