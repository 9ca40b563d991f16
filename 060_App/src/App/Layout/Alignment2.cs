/*
 * Three sbyte values from 0 to 2. Justification, Spacing and Wrapping declare the same names and
 * numbers as separate types.
 */
namespace  App.Layout
{
	internal enum Alignment2 : sbyte
	{
		UnfixedNodeLayout  = 0,
		UnfixedLabelLayout = 1,
		UnfixedPortLayout  = 2,
	}
}
