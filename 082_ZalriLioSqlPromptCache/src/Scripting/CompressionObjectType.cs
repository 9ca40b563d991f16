/*
 * The kind of compressed object: Table (0) or Index (1).
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum CompressionObjectType
  {
    Table = 0,
    Index = 1,
  }
}
