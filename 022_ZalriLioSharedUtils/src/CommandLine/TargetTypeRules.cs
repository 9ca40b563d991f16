using System;
using System.Security.Permissions;
using System.Collections.Generic;
using ZalriLio.Shared.Utils.Collections;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// Defines a list of rules applying to a given target type.
    /// </summary>
    /// <since>2.2</since>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]    
    public class TargetTypeRules : ICloneable
    {
        private readonly string m_TargetType;
        private readonly IList<Rule> m_GlobalIncludes;
        private readonly IList<Rule> m_GlobalExcludes;
        private readonly IDictionary<string, IList<Rule>> m_Includes;
        private readonly IDictionary<string, IList<Rule>> m_Excludes;

        #region Public interface
        /// <summary>
        /// Creates a copy of a TargetTypeRules.
        /// </summary>
        /// <param name="original">Original rule set</param>
        internal TargetTypeRules(TargetTypeRules original)
        {
            m_TargetType = original.m_TargetType;
            // Lists, dictionaries and the per-target rule lists are new, but the Rule objects
            // are shared with the original.
            m_GlobalIncludes = new List<Rule>(original.m_GlobalIncludes);
            m_GlobalExcludes = new List<Rule>(original.m_GlobalExcludes);
            m_Includes = CopyTargets(original.m_Includes);
            m_Excludes = CopyTargets(original.m_Excludes);
        }

        private static IDictionary<string, IList<Rule>> CopyTargets(IDictionary<string, IList<Rule>> source)
        {
            IDictionary<string, IList<Rule>> copy = new Dictionary<string, IList<Rule>>(StringComparer.InvariantCultureIgnoreCase);
            foreach (KeyValuePair<string, IList<Rule>> entry in source)
                copy[entry.Key] = new List<Rule>(entry.Value);
            return copy;
        }

        private static int CountRules(IDictionary<string, IList<Rule>> targets)
        {
            int count = 0;
            foreach (IList<Rule> rules in targets.Values)
                count += rules.Count;
            return count;
        }

        /// <summary>
        /// Creates a new rule set with no rules.
        /// </summary>
        internal TargetTypeRules(string targetType)
        {
            m_TargetType = targetType;
            m_GlobalIncludes = new List<Rule>();
            m_GlobalExcludes = new List<Rule>();
            m_Includes = new Dictionary<string, IList<Rule>>(StringComparer.InvariantCultureIgnoreCase);
            m_Excludes = new Dictionary<string, IList<Rule>>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Returns count of how many rules are currently known about, including
        /// excludes for the target type.
        /// </summary>
        public int Count
        {
            get
            {
                // Keyed includes and excludes count rules, so a target with three rules adds
                // three.
                return m_GlobalExcludes.Count + m_GlobalIncludes.Count + CountRules(m_Includes) + CountRules(m_Excludes);
            }
        }

        /// <summary>
        /// Added a rule to the target type rule set.
        /// </summary>
        /// <param name="rule">Rule to be added</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the target type doesn't match the target type of the rule set.</exception>
        internal void AddRule(Rule rule)
        {
            // Target types are compared ignoring case, matching the case-insensitive keys of
            // RuleSet.
            if (rule.TargetType.ToLower() != m_TargetType.ToLower())
                throw new ArgumentOutOfRangeException("rule", rule.TargetType, string.Format(RulesStrings.ERR_INVALIDTARGETTYPE, rule.TargetType, m_TargetType));

            IList<Rule> globalTarget;
            IDictionary<string, IList<Rule>> targets;

            RuleType type = rule.Type;
            if (type == RuleType.Include)
            {
                globalTarget = m_GlobalIncludes;
                targets = m_Includes;
            }
            else
            {
                globalTarget = m_GlobalExcludes;
                targets = m_Excludes;
            }

            // Only adding takes the lock; readers do not take it.
            lock (this)
            {
                if (rule.IsGlobal)
                {
                    globalTarget.Add(rule);
                }
                else
                {
                    if (!targets.TryGetValue(rule.Target, out IList<Rule> ruleList))
                    {
                        ruleList = new List<Rule>();
                        targets[rule.Target] = ruleList;
                    }
                    ruleList.Add(rule);
                }
            }
        }

        /// <summary>
        /// Gets the ruleset controlling a project of a given ruletype and target
        /// </summary>
        /// <param name="type">Rule type.</param>
        /// <param name="target">Target.</param>
        /// <returns>Rule set for the given type and target</returns>
        public IList<Rule> this[RuleType type, string target]
        {
            get
            {
                IDictionary<string, IList<Rule>> targetedRules = (type == RuleType.Include) ? m_Includes : m_Excludes;
                
                // Global rules come first, then rules keyed by this target; an unknown target adds
                // an empty list, so the count can still be zero.
                return new ListChain<Rule>(
                    (type == RuleType.Include)  ? m_GlobalIncludes : m_GlobalExcludes,
                    targetedRules.TryGetValue(target, out IList<Rule> rules) ? rules : new List<Rule>());
            }
        }

        /// <overloads>
        /// <summary>
        /// Determines if a given target should be included in a
        /// particular message sink.
        /// </summary>
        /// </overloads>
        /// <summary>
        /// Determines if a given target should be included in a
        /// particular message sink.
        /// </summary>
        /// <inheritdoc cref="IRuleSet.ShouldInclude(string, string, object[])" />
        public bool ShouldInclude(bool isIncludedInProject, string target, params object[] targetValue)
        {
            // A target already in the project stays unless an exclude rule matches; otherwise it
            // needs a matching include and no matching exclude.
            if (isIncludedInProject)
            {
                // Passing false means an empty exclude list does not exclude.
                return !IsExcluded(false, target, targetValue);
            }
            else
            {
                return IsIncluded(false, target, targetValue) && !IsExcluded(false, target, targetValue);
            }
        }

        /// <inheritdoc cref="IRuleSet.ShouldInclude(string, string, object[])" />
        public bool ShouldInclude(string target, params object[] targetValue)
        {
            // An empty include list counts as included here, because true is passed.
            return IsIncluded(true, target, targetValue) && !IsExcluded(false, target, targetValue);
        }

        /// <inheritdoc cref="IRuleSet.IsIncluded(bool, string, string, object[])" />
        internal bool IsIncluded(bool isIncludedInProject, string target, params object[] targetValue)
        {
            IList<Rule> rules = this[RuleType.Include, target];

            // With no include rules the caller's default is returned.
            if (rules.Count == 0)
                return isIncludedInProject;

            int noMatch = 0;

            foreach(Rule rule in rules)
            {
                RuleMatchResult match = rule.Matcher.Matches(rule, target, targetValue);
                switch(match)
                {
                    case RuleMatchResult.Matches: return true;
                    // NoMatch stops nothing; DoesNotApply is counted. A result other than Matches
                    // and DoesNotApply leaves the count short, so any such rule makes the answer
                    // false.
                    case RuleMatchResult.DoesNotApply: noMatch++; break;
                }
            }
            // Included when every rule returned DoesNotApply; for example 3 rules all not applying
            // gives true.
            return rules.Count == noMatch;
        }

        /// <inheritdoc cref="IRuleSet.IsExcluded(bool, string, string, object[])" />
        internal bool IsExcluded(bool isIncludedInProject, string target, params object[] targetValue)
        {
            IList<Rule> rules = this[RuleType.Exclude, target];

            // With no exclude rules the passed flag is returned unchanged.
            if (rules.Count == 0)
                return isIncludedInProject;

            foreach(Rule rule in rules)
            {
                // The first matching exclude rule decides; rules are checked globals first.
                if (rule.Matcher.Matches(rule, target, targetValue) == RuleMatchResult.Matches)
                    return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Clone the ruleset
        /// </summary>
        public object Clone()
        {
            return new TargetTypeRules(this);
        }
    }
}
