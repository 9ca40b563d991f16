/*
 * Turns double coordinates into exact homogeneous points. Each double is split into an integer
 * numerator and a power-of-two denominator, and Create combines the two fractions into X, Y and W
 * numbers over a shared denominator. One shared instance and the cached constants one and two are
 * set up once in the static constructor.
 */
using System;

namespace GraphLayout
{
	internal class ExpansionPredicates : DefaultKernel
	{
		private bool useIntegerNumbers = true;

		private static readonly ExpansionPredicates instance;

		private static BigNumber one;

		private static BigNumber two;

		static ExpansionPredicates()
		{
			ExpansionPredicates.instance = new ExpansionPredicates();
			ExpansionPredicates.one = BigNumber.smethod_0(1L);
			ExpansionPredicates.two = BigNumber.smethod_0(2L);
		}

		public ExpansionPredicates()
		{
		}

		public static ExpansionPredicates Instance()
		{
			return ExpansionPredicates.instance;
		}

		public override object Create(double x, double y)
		{
			BigNumber[] xParts = new BigNumber[2];
			BigNumber[] yParts = new BigNumber[2];
			ExpansionPredicates.SplitDouble(x, xParts);
			ExpansionPredicates.SplitDouble(y, yParts);
			INumber xNumerator;
			INumber yNumerator;
			INumber xDenominator;
			INumber yDenominator;
			// useIntegerNumbers starts true and nothing here changes it, so IntegerNumber parts
			// are built.
			if (this.useIntegerNumbers)
			{
				xNumerator = new IntegerNumber(xParts[0]);
				xDenominator = new IntegerNumber(xParts[1]);
				yNumerator = new IntegerNumber(yParts[0]);
				yDenominator = new IntegerNumber(yParts[1]);
			}
			else
			{
				xNumerator = new RationalNumber(xParts[0]);
				xDenominator = new RationalNumber(xParts[1]);
				yNumerator = new RationalNumber(yParts[0]);
				yDenominator = new RationalNumber(yParts[1]);
			}
			// For x = xn/xd and y = yn/yd, the triple (xn*yd, yn*xd, xd*yd) gives X/W = xn/xd and
			// Y/W = yn/yd.
			INumber pointX = xNumerator.Multiply(yDenominator);
			INumber pointY = yNumerator.Multiply(xDenominator);
			INumber pointW = xDenominator.Multiply(yDenominator);
			HomogeneousPoint result = new HomogeneousPoint(pointX, pointY, pointW, this);
			result.Normalize();
			return result;
		}

		private static void SplitDouble(double value, BigNumber[] parts)
		{
			// Reads the IEEE 754 fields so that value = sign * mantissa * 2^(exponent - 1075),
			// where 1075 is the bias 1023 plus 52 fraction bits. The mask 4503599627370495 is 2^52
			// - 1. Normal numbers add the hidden bit 2^52; subnormals shift left once, so 2m *
			// 2^-1075 equals m * 2^-1074.
			long bits = UtilityHelpers.ReinterpretDoubleAsLong(value);
			int sign = (bits >> 63 == 0L) ? 1 : -1;
			int exponent = (int)(bits >> 52 & 2047L);
			long mantissa = (exponent == 0) ? ((bits & 4503599627370495L) << 1) : ((bits & 4503599627370495L) | 4503599627370496L);
			// Example: 3.0 has exponent 1024 and mantissa 6755399441055744, so shift is -51 and
			// the parts are 6755399441055744 over 2^51, which is 3. A positive shift folds
			// two.Pow(shift) into the numerator with a denominator of one.
			int shift = exponent - 1075;
			parts[0] = BigNumber.smethod_0((long)sign * mantissa);
			if (shift == 0)
			{
				parts[1] = ExpansionPredicates.one;
			}
			else if (shift > 0)
			{
				parts[0] = parts[0].vmethod_31(ExpansionPredicates.two.Pow(shift));
				parts[1] = ExpansionPredicates.one;
			}
			else
			{
				shift = -shift;
				parts[1] = ExpansionPredicates.two.Pow(shift);
			}
		}
	}
}
