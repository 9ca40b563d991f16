/*
 * Adds an offset to an angle in radians and wraps the sum once into the range from 0 up to 2π.
 */
namespace GraphLayout
{
	internal class AngleMath
	{
		public static double AddAngles(double angle, double delta)
		{
			double sum = angle + delta;
			if (sum >= 6.2831853071795862)
			{
				sum -= 6.2831853071795862;
			}
			if (sum < 0.0)
			{
				sum += 6.2831853071795862;
			}
			return sum;
		}
	}
}
