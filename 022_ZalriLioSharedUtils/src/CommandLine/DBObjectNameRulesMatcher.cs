/*
 * Tests a rule's single regex constraint against one object name, with case sensitivity fixed at
 * construction. A factory hands out one shared instance of this matcher for every rule. Rules that
 * do not have exactly one Matches constraint are reported as not applying instead of failing.
 */
using System;
using System.Security.Permissions;
using System.Text.RegularExpressions;

namespace ZalriLio.Shared.Utils.CommandLine
{
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class DBObjectNameRuleMatcher : IRuleMatcher
    {
        public DBObjectNameRuleMatcher(bool caseSensitive)
        {
            m_CaseSensitive = caseSensitive;
        }

        /// <summary>
        /// objectName must hold exactly one string. Any other length, or a value that is not a
        /// string, throws ArgumentOutOfRangeException.
        /// </summary>
        public RuleMatchResult Matches(Rule rule, string target, params object[] objectName)
        {
            string name = objectName[0] as string;
            if (objectName.Length != 1)
                throw new ArgumentOutOfRangeException("objectName", objectName, string.Format(RulesStrings.ERR_OBJECTNAMEARRAYLENGTH, objectName.Length));
            if (name == null)
                throw new ArgumentOutOfRangeException("objectName", objectName[0], string.Format(RulesStrings.ERR_OBJECTNAMENOTASTRING, objectName[0]));

            if ((objectName.Length != 1)
                || (rule.ConstraintCount != 1)
                || (rule[0].Type != RuleConstraintType.Matches)) {
                return RuleMatchResult.DoesNotApply;
            }

            // The regex is rebuilt from the constraint's text on every call.
            Regex regex;
            try {
                if (m_CaseSensitive)
                    regex = new Regex(rule[0].Value);
                else
                    regex = new Regex(rule[0].Value, RegexOptions.IgnoreCase);
            } catch (ArgumentException e) {
                // A pattern that fails to parse sets a usage exit code and is rethrown as fatal,
                // keeping the parser's message.
                ExitCode.Value = ExitCodes.Usage;
                throw new FatalExecutionException(string.Format(RulesStrings.ERR_REGEXPARSE, rule[0].Value, e.Message), e);
            }

            // IsMatch is unanchored, so a raw REGEX pattern "emp" matches "employee". DOS and SQL
            // conversions add ^ and $, so the whole name must fit.
            if (!regex.IsMatch(name))
                return RuleMatchResult.DoesNotMatch;

            return RuleMatchResult.Matches;
        }

        private readonly bool m_CaseSensitive;
    }

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class DBObjectNameRuleMatcherFactory : IRuleMatcherFactory
    {
        public DBObjectNameRuleMatcherFactory(bool caseSensitive)
        {
            m_Matcher = new DBObjectNameRuleMatcher(caseSensitive);
        }

        public virtual IRuleMatcher CreateMatcher(Rule rule)
        {
            // The same matcher is returned whatever the rule, so its case setting applies to every
            // rule.
            return m_Matcher;
        }

        private IRuleMatcher m_Matcher;
    }
}
