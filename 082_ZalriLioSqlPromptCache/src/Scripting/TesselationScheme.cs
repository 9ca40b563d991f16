/*
 * Byte-backed tessellation schemes; default zero matches neither member.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum TesselationScheme : byte
  {
    GeometryGrid = 1,
    GeographyGrid = 2,
  }
}
