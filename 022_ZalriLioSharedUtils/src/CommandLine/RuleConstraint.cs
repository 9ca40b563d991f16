using System;
using System.Text;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// Defines a RuleConstraint which is a constraint on a projects target.
    /// </summary>
    /// <remarks>
    /// Rule constraints are one more more constraints on the matching of a
    /// project.  These constraints are specified via the -rules option.
    /// </remarks>
    /// <example>
    /// The following is an example of a ruleset that could be written at the
    /// beginning of an update:
    /// <example><![CDATA[
    ///
    ///  -rules "${rules}"
    /// ]]></example>
    ///
    /// In addition to the definition of the ruleset, the following is an example of
    /// the ruleset for excluding all projects in the personal, test, and demos folders
    /// except for projects called Common.
    /// <code><![CDATA[
    /// rules=exclude directory Personal|exclude directory Test -show
    /// rules=${rules}|exclude directory Demos -showundermatch
    /// rules=${rules}|include global Common -show
    /// ]]></code>
    /// </example>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]    
    public class RuleConstraint
    {
        /// <summary>
        /// Constant value for the post process variable for no postprocessing
        /// flags set.
        /// </summary>
        public const int POSTPROCESS_NONE = 0;

        /// <summary>
        /// The subtarget for the rule.        
        /// </summary>
        /// <example>
        /// The rule constraint
        /// <code><![CDATA[
        ///         exclude folder mydirectory
        /// ]]></code>
        /// "folder" is an example of a subtarget while "mydirectory" is the
        /// name of the target.
        /// </example>
        private object m_SubTarget;

        /// <summary>
        /// The type of comparison to be performed on the target.
        /// </summary>
        private RuleConstraintType m_Type;

        /// <summary>
        /// The string value for the match.  This can be a regular expression
        /// that starts and ends with slashes, <b>/</b><i>regex</i><b>/</b>, or it
        /// can be a string way card.
        /// </summary>
        /// <example>
        /// The rule constraint
        /// <code><![CDATA[
        ///         exclude folder mydirectory
        /// ]]></code>
        /// This constraint would exclude all folders names of "mydirectory",
        /// <code><![CDATA[
        ///         include global build*
        /// ]]></code>
        /// This constraint would include all targets that start with the name
        /// "build".
        /// </example>
        private string m_Value;

        /// <summary>
        /// A bitset indicating the type of postprocessing that needs to be
        /// performed by the matcher.
        /// </summary>
        private int m_PostProcessStatus = POSTPROCESS_NONE;

        /// <summary>
        /// Creates a new instance of the <c>RuleConstraint</c> class.
        /// </summary>
        /// <param name="type">
        /// The type of match that needs to be performed.
        /// </param>
        /// <param name="val">
        /// The match string.  This can be a regular expression or a string
        /// with wild cards.
        /// </param>
        public RuleConstraint(RuleConstraintType type, string val) : this(null, type, val)
        {}
	
        /// <summary>
        /// Creates a new instance of the <c>RuleConstraint</c> class.        
        /// </summary>
        /// <param name="subTarget">
        /// The sub target that needs to be checked.
        /// </param>
        /// <param name="type">
        /// The type of check that needs to be performed.
        /// </param>
        /// <param name="val">
        /// The value to be used for the test.
        /// </param>
        public RuleConstraint(object subTarget, RuleConstraintType type, string val)
        {
            // The subtarget may be null; the two-argument constructor passes null, and ToString
            // then leaves it out.
            m_SubTarget = subTarget;
            m_Type = type;
            m_Value = val;
        }

        /// <summary>
        /// The SubTarget of this RuleConstraint.
        /// </summary>
        public object SubTarget
        {
            get { return m_SubTarget; }
        }

        /// <summary>
        /// Get the type of RuleConstraint.
        /// </summary>     
        public RuleConstraintType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Gets/Sets the value of this RuleConstraint.
        /// </summary>
        public string Value
        {
            get { return m_Value; }
            // Value stays writable after construction, so the match string can be replaced after
            // the rule is built.
            set { m_Value = value; }
        }

        /// <summary>
        /// Gets/sets the post process bit set that indicates what postprocessing
        /// has to be done for this constraint.
        /// </summary>
        public int PostProcessStatus
        {
            get
            {
                return m_PostProcessStatus;
            }
            set
            {
                // Bit flags for the matcher; POSTPROCESS_NONE, zero, means no bits are set.
                m_PostProcessStatus = value;
            }
        }
        
        /// <inheritdoc />
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            
            // Parts are joined with no separator between them.
            if(SubTarget != null)
                builder.Append(SubTarget);
                
            // Matches and DoesNotMatch are left out of the text, so only the other constraint
            // types show their type name.
            if(Type != RuleConstraintType.Matches && Type != RuleConstraintType.DoesNotMatch)
                builder.Append(Type);
            
            builder.Append(Value);
            return builder.ToString();
        }
    }
}
