/*
 * Byte-backed spatial index kinds; default zero matches neither member.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum SpatialIndexType : byte
  {
    Geometry = 1,
    Geography = 2,
  }
}
