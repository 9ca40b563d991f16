/*
 * Matches object-type rules by comparing the first constraint value with a type name. The factory
 * sends each rule to the right matcher: "type" rules to this comparison, all others to the regex
 * name matcher built by the base factory.
 */
using System;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine {
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class DBObjectTypeRuleMatcher : IRuleMatcher {
        public RuleMatchResult Matches(Rule rule, string target, params object[] objectName) {
            // Both sides are lowercased, so "Table" matches "TABLE". This matcher never returns
            // DoesNotApply.
            if (!(rule[0].Value.ToLower() == objectName[0].ToString().ToLower())) {
                return RuleMatchResult.DoesNotMatch;
            }
            return RuleMatchResult.Matches;
        }
    }

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class DBObjectTypeRuleMatcherFactory : DBObjectNameRuleMatcherFactory {
        public DBObjectTypeRuleMatcherFactory(bool caseSensitive)
            : base(caseSensitive) {
            // This field is separate from the base's private matcher, which is still built from
            // caseSensitive and serves non-type rules.
            m_Matcher = new DBObjectTypeRuleMatcher();
        }

        public override IRuleMatcher CreateMatcher(Rule rule) {
            // Only rules whose TargetType is exactly "type", compared case-sensitively, get the
            // comparison matcher.
            if (rule.TargetType == "type") {
                return m_Matcher;
            }
            return base.CreateMatcher(rule);
        }
        private IRuleMatcher m_Matcher;
    }
}
