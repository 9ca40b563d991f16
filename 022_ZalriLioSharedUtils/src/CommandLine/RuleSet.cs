using System;
using System.Security.Permissions;
using System.Collections.Generic;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// Defines a rule set.
    /// </summary>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]    
    public class RuleSet : ICloneable
    {
        private IRuleFactory m_RuleFactory;
        private IRuleMatcherFactory m_MatcherFactory;
        private IDictionary<string, TargetTypeRules> m_Rules;

        /// <summary>
        /// Creates a copy of a RuleSet.
        /// </summary>
        /// <param name="original">Original rule set</param>
        public RuleSet(RuleSet original)
        {
            // The factories are shared with the original, but each TargetTypeRules is cloned so
            // rules added to the copy do not reach the original.
            m_RuleFactory = original.m_RuleFactory;
            m_MatcherFactory = original.m_MatcherFactory;
            // Target types are compared ignoring case in the invariant culture, so "Project" and
            // "project" share one entry.
            m_Rules = new Dictionary<string, TargetTypeRules>(StringComparer.InvariantCultureIgnoreCase);

            foreach (KeyValuePair<string, TargetTypeRules> pair in original.m_Rules)
                m_Rules[pair.Key] = (TargetTypeRules)pair.Value.Clone();
        }

        /// <summary>
        /// Creates a new instance of <c>RuleSet</c>, class.
        /// </summary>
        public RuleSet(IRuleFactory ruleFactory, IRuleMatcherFactory matcherFactory)
        {
            m_RuleFactory = ruleFactory;
            m_MatcherFactory = matcherFactory;
            m_Rules = new Dictionary<string, TargetTypeRules>(StringComparer.InvariantCultureIgnoreCase);
        }

        internal RuleSet(Parameters parms, IRuleFactory ruleFactory, IRuleMatcherFactory matcherFactory) : this(ruleFactory, matcherFactory)
        {
            // Include rules are created before exclude rules; each kind lives in separate lists,
            // so this order only affects the order within the set.
            CreateRules(parms, RuleType.Include);
            CreateRules(parms, RuleType.Exclude);
        }
        
        /// <summary>
        /// Adds a rule to the rule set.
        /// </summary>
        public void AddRule(Rule rule)
        {
            //get the target type rule set.
            TargetTypeRules result;

            // The first rule for a target type creates its TargetTypeRules entry.
            if (!m_Rules.TryGetValue(rule.TargetType, out result))
            {
                result = new TargetTypeRules(rule.TargetType);
                m_Rules[rule.TargetType] = result;
            }

            result.AddRule(rule);
        }

        /// <summary>
        /// Parse the parameters, and create the rules.
        /// </summary>
        private void CreateRules(Parameters parms, RuleType type)
        {
            // A missing or non-list "include"/"exclude" parameter means no rules of that kind, not
            // an error.
            System.Collections.IList allRules = parms[type == RuleType.Include ? "include" : "exclude"] as System.Collections.IList;
            if (allRules == null)
                return;

            // Each entry must itself be a list; its items are turned into strings before going to
            // the rule factory, which may return several rules for one definition.
            foreach (System.Collections.IList ruleDef in allRules)
            {
                List<string> parms2 = new List<string>();
                foreach (object obj in ruleDef)
                {
                    parms2.Add(obj.ToString());
                }

                IList<Rule> rules = m_RuleFactory.CreateRule(type, parms2);
                foreach (Rule newRule in rules)
                {
                    // The matcher is set before the rule is stored, and Matcher keeps the first
                    // value it gets.
                    newRule.Matcher = m_MatcherFactory.CreateMatcher(newRule);
                    AddRule(newRule);
                }
            }
        }

        /// <summary>
        /// The rule factory this rule set is using
        /// </summary>
        /// <example>
        /// MyIRuleFactory r = (MyIRuleFactory) ruleSet.RuleFactory;
        /// </example>
        public IRuleFactory RuleFactory
        {
            get
            {
                return m_RuleFactory;
            }
        }

        /// <summary>
        /// Gets the TargetTypeRules for a given targetType.
        /// </summary>
        public TargetTypeRules this[string targetType]
        {
            get
            {
                // Returns null for an unknown target type instead of throwing; every caller below
                // checks for null.
                m_Rules.TryGetValue(targetType, out var result);
                return result;
            }
        }

        /// <overloads>Determines if a given target should be included in a
        /// particular message sink.</overloads>
        /// <summary>
        /// Determines if a given target should be included in a
        /// particular message sink.
        /// </summary>
        /// <inheritdoc cref="ShouldInclude(string, string, object[])" />
        public bool ShouldInclude(bool isIncludedInProject, string targetType, string target, params object[] targetValue)
        {
            TargetTypeRules rules = this[targetType];

            if (rules != null)
                return rules.ShouldInclude(isIncludedInProject, target, targetValue);

            // With no rules for this type, the project's own inclusion decides.
            return isIncludedInProject;
        }

        /// <summary>
        /// Determines if a given target should be included in a
        /// particular message sink.
        /// </summary>
        /// <param name="targetType">
        /// Target type.
        /// </param>
        /// <param name="target">
        /// Target name.
        /// </param>
        /// <param name="targetValue">
        /// Object containing target information.  This value is passed to
        /// the IRuleMatcher for this ruleset.
        /// </param>
        /// <example>
        /// Exclude projects in a Personal directory from compilation
        /// <code><![CDATA[
        /// RuleSet rules = new RuleSet();
        /// rules.AddRule(new Rule(RuleType.Exclude, "Project", "Personal", false));
        /// rules.AddRules(new Rule(RuleType.Exclude, "Project", "Personal", true));
        /// if (ruleSet.ShouldInclude("Project", "Common", getProjectName()))
        /// {
        ///     compile(getProjectName());
        /// }
        /// ]]></code>
        /// </example>
        public bool ShouldInclude(string targetType, string target, params object[] targetValue)
        {
            TargetTypeRules rules = this[targetType];
            // With no rules for this type the target is always included.
            return rules == null
                       ? true
                       : rules.ShouldInclude(target, targetValue);
        }

        /// <inheritdoc cref="IsIncluded(bool, string, string, object[])" />
        public bool IsIncluded(bool isIncludedInProject, string targetType, string target, params object[] targetValue)
        {
            TargetTypeRules rules = this[targetType];

            // Unlike IsIncludedEx, an unknown target type yields true regardless of
            // isIncludedInProject.
            return rules == null ? true : rules.IsIncluded(isIncludedInProject, target, targetValue);
        }

        /// <overloads>
        /// <summary>
        /// Determine if a projects target is included according to this rule set.  A project
        /// is included if it is not excluded from the project and it is included in the list
        /// for the target type.
        /// </summary>
        /// <summary>
        /// Determine if a projects target is included according to this rule set.  A project
        /// is included if it is not excluded from the project and it is included in the list
        /// for the target type.  Unlike IsIncluded, it assumes it is included if no rules
        /// exist for the target type.
        /// </summary>
        /// </overloads>
        /// <inheritdoc cref="IRuleSet.IsIncludedEx(bool, string, string, object[])" />
        public bool IsIncludedEx(bool isIncludedInProject, string targetType, string target, params object[] targetValue)
        {
            TargetTypeRules rules = this[targetType];

            if (rules != null)
                return rules.IsIncluded(isIncludedInProject, target, targetValue);

            // With no rules the project's own inclusion is returned, not true.
            return isIncludedInProject;
        }

        /// <inheritdoc cref="IsExcluded(bool, string, string, object[])" />
        public bool IsExcluded(bool isIncludedInProject, string targetType, string target, params object[] targetValue)
        {
            TargetTypeRules rules = this[targetType];

            // An unknown target type is never excluded here.
            return rules == null ? false : rules.IsExcluded(isIncludedInProject, target, targetValue);
        }

        /// <inheritdoc cref="IRuleSet.IsExcludedEx(bool, string, string, object[])" />
        public bool IsExcludedEx(bool isIncludedInProject, string targetType, string target, params object[] targetValue)
        {
            TargetTypeRules rules = this[targetType];

            if (rules != null)
                return rules.IsExcluded(!isIncludedInProject, target, targetValue);

            // Without rules, exclusion is the opposite of project inclusion.
            return !isIncludedInProject;
        }

        /// <summary>
        /// Clone the ruleset
        /// </summary>
        public object Clone()
        {
            return new RuleSet(this);
        }
    }
}
