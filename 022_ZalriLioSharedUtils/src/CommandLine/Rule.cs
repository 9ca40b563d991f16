using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// Defines a Rule
    /// </summary>
    /// <remarks>
    /// A rule governs if a project is inlcuded or excluded and how that
    /// project is viewed and interpreted by certain message sinks.
    /// A rule has one or more constraints that govern if a project is
    /// considered to match that rule.
    /// <br/>
    /// Rule with type <see cref="RuleType.Include"/> include a project
    /// for all message sinks.
    /// <br/>
    /// Rule with type <see cref="RuleType.Exclude"/> exclude a project
    /// for all message sinks.
    /// </remarks>
    /// <see cref="RuleSet"/>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]    
    public class Rule
    {
        /// <summary>
        /// Type of the rule
        /// </summary>
        private RuleType m_Type;

        /// <summary>
        /// Target type i.e. workspacerule project targets
        /// </summary>
        private string m_TargetType;

        /// <summary>
        /// Target for this rule
        /// </summary>
        private string m_Target;

        /// <summary>
        /// The constraints for this rule.
        /// </summary>
        private IList<RuleConstraint> m_Constraints;

        /// <summary>
        /// Is the rule global (contains no subtarget).  EG/
        /// exclude global *
        /// </summary>
        private bool m_IsGlobal;

        /// <summary>
        /// Matcher for the rule constraints.
        /// </summary>
        private IRuleMatcher m_Matcher;

        /// <summary>
        /// Creates a new instance of class <c>Rule</c>.
        /// </summary>
        /// <param name="type">
        /// Type of the rule.
        /// </param>
        /// <param name="targetType">
        /// Target type of the rule.
        /// </param>
        /// <param name="target">
        /// Target of the rule.
        /// </param>
        /// <param name="isGlobal">
        /// Is the target global (no subtarget).
        /// </param>
        public Rule(RuleType type, string targetType, string target, bool isGlobal)
        {
            // Constraints start empty; AddConstraint appends in call order and the indexer reads
            // them back in that order.
            m_Type = type;
            m_TargetType = targetType;
            m_Target = target;
            // A global rule is filed by TargetTypeRules under the global list for its type instead
            // of being keyed by Target.
            m_IsGlobal = isGlobal;
            
            m_Constraints = new List<RuleConstraint>();
        }
	
        /// <summary>
        /// Adds a constraint to the rule.
        /// </summary>
        /// <param name="constraint">
        /// The constraint to be added.
        /// </param>
        public void AddConstraint(RuleConstraint constraint)
        {
            m_Constraints.Add(constraint);
        }
	
        /// <summary>
        /// Adds a constraint to the rule.
        /// </summary>
        /// <param name="type">
        /// Type of constraint to be added.
        /// </param>
        /// <param name="val">
        /// Value of constraint to be added.
        /// </param>
        public void AddConstraint(RuleConstraintType type, string val)
        {
            // A constraint built this way has a null subtarget.
            AddConstraint(new RuleConstraint(type, val));
        }

        /// <summary>
        /// Indexer for retrieving the given constraint.
        /// </summary>
        public RuleConstraint this[int index]
        {
            get
            {
                return m_Constraints[index];
            }
        }

        /// <summary>
        /// Gets the number of constraints in this rule.
        /// </summary>
        public int ConstraintCount
        {
            get
            {
                return m_Constraints.Count;
            }
        }

        /// <summary>
        /// Gets the type of this rule.
        /// </summary>
        public RuleType Type
        {
            get
            {
                return m_Type;
            }
        }

        /// <summary>
        /// Gets the TargetType of this rule.
        /// </summary>
        public string TargetType
        {
            get
            {
                return m_TargetType;
            }
        }

        /// <summary>
        /// Gets the Target of this rule.
        /// </summary>
        public string Target
        {
            get
            {
                return m_Target;
            }
        }

        /// <summary>
        /// Is the rule global.
        /// </summary>
        public bool IsGlobal
        {
            get
            {
                return m_IsGlobal;
            }
        }

        /// <summary>
        /// Gets/Sets the Matcher for this rule.
        /// </summary>
        public IRuleMatcher Matcher
        {
            get
            {
                return m_Matcher;
            }
            set
            {
                // The matcher can be set only once; later assignments are ignored without error,
                // so the first non-null value stays for the rule's lifetime.
                if (m_Matcher == null)
                    m_Matcher = value;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return "Type: " + m_Type + ", TargetType: " + m_TargetType + ", Target: " + m_Target;
        }
    }
}
