/*
 * XML index kinds: None 0, Value 1, Path 2, Property 3.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum XmlIndexType
  {
    None = 0,
    Value = 1,
    Path = 2,
    Property = 3,
  }
}
