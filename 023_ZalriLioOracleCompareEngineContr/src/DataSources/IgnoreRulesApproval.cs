/*
 * Turns ignore-rule text into a set of regular expressions and tests object names against all of
 * them. PrepareRegex splits the text on the literal sequence \&. ParseSinglePattern rewrites each
 * trimmed segment into an anchored or negated regex, and the compiled results are stored in
 * RegexGroup, where IsMatch requires every one to match. ValidateRegexPattern runs the same split
 * and rewrite only to check that compilation succeeds. PrepareRegex must run before IsMatch or
 * GetRegexList, because RegexGroup is null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Shared.Utils.Exceptions;

namespace ZalriLio.Oracle.Compare.EngineController.Shared.DataSources
{
    public class IgnoreRulesApproval : IIgnoreRulesApproval
    {
        private readonly IEnumerable<Regex> m_DbObjectNamesRegexList;
        private string m_InputPattern;
        private readonly RegexOptions m_RegexOptions;
        /// <summary>
        /// Together these two patterns define a plain object name: only letters, digits, _, $ and
        /// #, with no trailing $. Such a name, for example EMP, is rewritten to the exact match
        /// ^EMP$.
        /// </summary>
        private readonly string[] m_PatternsList =
        {
           @"^[a-zA-Z0-9_\$#]+$", 
           @".*(?<!\$)$"
        };
        private IList<Regex> RegexGroup { get; set; }
        public bool IsNegative { get; private set; }
        public IgnoreRulesApproval(RegexOptions regexOptions)
        {
            m_RegexOptions = regexOptions;
            m_DbObjectNamesRegexList = m_PatternsList.Select(x => new Regex(x, RegexOptions.Compiled | RegexOptions.IgnoreCase)).ToList();
        }

        public IList<Regex> GetRegexList
        {
            get { return RegexGroup; }
        }
        public IIgnoreRulesApproval PrepareRegex(string inputPattern)
        {
            SetUp(inputPattern);

            var patterns = inputPattern.Split(new[] { @"\&" }, StringSplitOptions.None);
            if (patterns.Length == 0)
                return this;

            var custPatterns = ParsePatterns(patterns);
            try
            {
                // ParsePatterns can yield an empty string, for example for a trailing \& segment.
                // It is replaced by a single space, so that segment matches only names containing
                // a space rather than every name.
                var regexPatterns = custPatterns.Select(c => string.IsNullOrEmpty(c) ? " " : c).ToList();
                foreach (var pattern in regexPatterns)
                {
                    RegexGroup.Add(new Regex(pattern, m_RegexOptions));
                }
            }
            catch (Exception exception)
            {
                throw new DataCompareException("Ignore Rules custom regex pattern compilation exception.", exception);
            }
            return this;
        }

        public bool ValidateRegexPattern(string inputPattern)
        {
            // Unlike PrepareRegex, this changes neither IsNegative nor RegexGroup, and it compiles
            // empty rewrites as they are. A null input throws here, before the try.
            var patterns = inputPattern.Split(new[] { @"\&" }, StringSplitOptions.None);
            if (patterns.Length == 0)
                return false;

            var custPatterns = ParsePatterns(patterns);
            try
            {
                foreach (var pattern in custPatterns)
                {
                     new Regex(pattern, m_RegexOptions);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool IsMatch(string stringToMatch)
        {
            // Segments joined by \& act as AND: a name matches only when it satisfies every
            // compiled regex.
            return RegexGroup.All(regex => regex.IsMatch(stringToMatch));
        }

        private void SetUp(string inputPattern)
        {
            m_InputPattern = inputPattern;
            // Only a leading \! on the whole input sets this flag, and IsMatch never reads it.
            // Each segment's own \! is handled in ParseSinglePattern.
            IsNegative = m_InputPattern.StartsWith(@"\!"); 
            RegexGroup = new List<Regex>();
        }
        private static bool HasStart(string inputString)
        {
            return inputString.StartsWith("^"); 
        }
        private static bool HasEnd(string inputString)
        {
            // A trailing \$ is an escaped literal dollar, not an end anchor.
            return inputString.EndsWith("$") && (!(inputString.EndsWith(@"\$"))); 
        }
        private static bool HasPlus(string inputString)
        {
            return inputString.Replace(@"\+", "").Contains("+"); 
        }
        private static bool IsStartsNegative(string inputString)
        {
            return inputString.StartsWith(@"\!"); 
        }
        /// <summary>
        /// Strips the markers from a segment: every \!, a leading ^ and a trailing unescaped $. For
        /// example, \!^TMP$ becomes TMP.
        /// </summary>
        private static string PatternWithoutMarks(string inputPattern)
        {
            inputPattern = inputPattern.Replace(@"\!", string.Empty); 
            if (HasStart(inputPattern))
            {
                inputPattern = inputPattern.Substring(1);
            }
            if (HasEnd(inputPattern))
            {
                var last = inputPattern.LastIndexOf("$", StringComparison.Ordinal);
                inputPattern = inputPattern.Remove(last, 1);
            }
            return inputPattern;
        }
        private IEnumerable<string> ParsePatterns(IEnumerable<string> patternsList)
        {
            var uniqueValues = new HashSet<string>();
            foreach (var pattern in patternsList)
            {
                uniqueValues.Add(ParseSinglePattern(pattern.Trim()));
            }
            return uniqueValues;
        }

        private string ParseSinglePattern(string pattern)
        {
            var cleanPattern = PatternWithoutMarks(pattern);
            var result = new StringBuilder();
            // Positive segment examples: EMP becomes ^EMP$, ^EMP stays ^EMP, and EMP.* stays
            // unanchored so it matches anywhere. A+B with no anchors becomes ^.*A+B.*$, where the
            // + is still a regex quantifier.
            if (!IsStartsNegative(pattern))
            {
                if (HasStart(pattern) || IsValidDbObjectName(pattern))
                {
                    result.Append("^"); 
                }
                if (HasPlus(pattern) && !HasStart(pattern) && !HasEnd(pattern))
                {
                    result.Append("^.*" + cleanPattern + ".*$"); 
                }
                else
                {
                    result.Append(cleanPattern);
                }
                if (HasEnd(pattern) || IsValidDbObjectName(pattern))
                {
                    result.Append("$"); 
                }
            }
            else
            {
                // Negative segments are anchored at both ends. \!TMP+ gives ^((?!TMP+).)*$, which
                // rejects names containing TMP. \!TMP$ gives ^(?!.*TMP$).*$, which rejects names
                // ending in TMP. \!TMP gives ^(?!TMP).*$, which rejects names starting with TMP.
                result.Append("^"); 
                if (HasPlus(pattern))
                {
                    result.Append("((?!" + cleanPattern + ").)*"); 
                }
                else if (HasEnd(pattern))
                {
                    result.Append("(?!.*" + cleanPattern + "$).*"); 
                }
                else
                {
                    result.Append("(?!" + cleanPattern + ").*"); 
                }
                result.Append("$"); 
            }
            return result.ToString();
        }

        private bool IsValidDbObjectName(string name)
        {
            return m_DbObjectNamesRegexList.All(x => x.IsMatch(name));
        }
    }
}
