/*
 * Defines a single compile-time constant, Epsilon, equal to 0.001.
 */
namespace GraphLayout
{
  internal static class GeometryConstants
  {
    public const double Epsilon = 0.001;
  }
}
