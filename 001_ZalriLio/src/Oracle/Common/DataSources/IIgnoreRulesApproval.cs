/*
 * Regex-based rule: PrepareRegex builds one from a pattern, IsMatch tests a string, and IsNegative
 * flags negation.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ZalriLio.Oracle.Common.DataSources
{
  public interface IIgnoreRulesApproval
  {
    IList<Regex> GetRegexList { get; }
    IIgnoreRulesApproval PrepareRegex(string inputPattern);
    bool IsMatch(string stringToMatch);
    bool IsNegative { get; }
  }
}
