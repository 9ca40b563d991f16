/*
 * Short-backed grid density levels, with the values 16, 64 and 256.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum GridDensity : short
  {
    LOW = 16, // 0x0010
    MEDIUM = 64, // 0x0040
    HIGH = 256, // 0x0100
  }
}
