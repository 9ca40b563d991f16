/*
 * Byte-backed compression kinds, from None (0) through ColumnStoreArchive (4).
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum DataCompression : byte
  {
    None = 0,
    Row = 1,
    Page = 2,
    ColumnStore = 3,
    ColumnStoreArchive = 4,
  }
}
