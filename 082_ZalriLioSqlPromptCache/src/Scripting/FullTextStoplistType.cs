/*
 * Full-text stoplist kinds: None 0, System 1, UserDefined 2.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
  internal enum FullTextStoplistType
  {
    None = 0,
    System = 1,
    UserDefined = 2,
  }
}
