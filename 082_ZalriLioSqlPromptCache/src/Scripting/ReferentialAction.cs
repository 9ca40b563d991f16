/*
 * Byte-backed referential actions, implicitly numbered NoAction 0 to SetDefault 3.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum ReferentialAction : byte
  {
    NoAction,
    Cascade,
    SetNull,
    SetDefault,
  }
}
