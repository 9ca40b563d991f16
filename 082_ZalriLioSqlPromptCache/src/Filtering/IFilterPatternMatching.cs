/*
 * Tests whether a value matches a filter pattern.
 */
namespace ZalriLio.SqlPrompt.Cache.Filtering
{
  public interface IFilterPatternMatching
  {
    bool IsMatch(string value, string pattern);
  }
}
