/*
 * Pairs a key and value with a toggle and a list of conditions, exposing the conditions by
 * position and rendering the entry as one labelled line of text.
 */
namespace Rules
{
    using ZalriLio.Shared.Utils.CommandLine;
    using App.Resources;
    using System.Collections.Generic;
    using System.Security.Permissions;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal class LookupEntry
    {
        private Toggle toggle;
        private string key;
        private string value;
        private IList<RuleCondition> conditions;

        public RuleCondition this[int index]
        {
            get
            {
                return this.conditions[index];
            }
        }

        /// <summary>
        /// Concatenates fixed labels with the toggle, key and value; a null key or value
        /// contributes nothing to the string.
        /// </summary>
        public override string ToString()
        {
            return (StringTable2.TextAt50306Len12() + this.toggle + StringTable2.TextAt50290Len28() + this.key + StringTable2.TextAt161120Len20() + this.value);
        }
    }
}
