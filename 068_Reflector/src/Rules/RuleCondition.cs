/*
 * Holds one rule test as a target, a constraint type and a value, and renders it as text.
 */
using System.Text;
using Configuration2;

namespace Rules
{
    using ZalriLio.Shared.Utils.CommandLine;
    using System.Security.Permissions;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal class RuleCondition
    {
        private object target;
        private RuleConstraintType constraintType;
        private string value;

        public object GetTarget()
        {
            return this.target;
        }

        /// <summary>
        /// Returns the constraint kind that ToString checks to decide whether to print the type
        /// name.
        /// </summary>
        public RuleConstraintType get_Type()
        {
            return this.constraintType;
        }

        public string get_Value()
        {
            return this.value;
        }

        /// <summary>
        /// Builds target, then constraint name, then value; the name is left out for Matches and
        /// DoesNotMatch, so target "a", type Matches, value "b" renders as "ab". A null target or
        /// value adds nothing.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if (this.GetTarget() != null)
            {
                builder.Append(this.GetTarget());
            }
            if ((this.get_Type() != RuleConstraintType.Matches) && (this.get_Type() != RuleConstraintType.DoesNotMatch))
            {
                builder.Append(this.get_Type().ToString());
            }
            builder.Append(this.get_Value());
            return builder.ToString();
        }
    }
}
