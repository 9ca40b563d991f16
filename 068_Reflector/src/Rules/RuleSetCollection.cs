/*
 * Groups named RuleSet objects with a provider and a handler, and supports copying in which the
 * sets are cloned while provider and handler are shared.
 */
using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Security.Permissions;
using Configuration2;

namespace Rules
{
    using ZalriLio.Shared.Utils.CommandLine;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal class RuleSetCollection : ICloneable
    {
        private IRuleProvider provider;
        private IRuleHandler handler;
        private IDictionary<string, RuleSet> ruleSets;

        /// <summary>
        /// Provider and handler references are shared with the source, while each RuleSet is
        /// replaced by the result of its own Clone in a new dictionary, so adding or removing sets
        /// in the copy leaves the source unchanged.
        /// </summary>
        public RuleSetCollection(RuleSetCollection other)
        {
            this.provider = other.provider;
            this.handler = other.handler;
            this.ruleSets = new Dictionary<string, RuleSet>();
            foreach (KeyValuePair<string, RuleSet> pair in other.ruleSets)
            {
                this.ruleSets[pair.Key] = (RuleSet) pair.Value.Clone();
            }
        }


        public object Clone()
        {
            return new RuleSetCollection(this);
        }



        /// <summary>
        /// Returns null for a name that has no set, since TryGetValue leaves the output at its
        /// default.
        /// </summary>
        public RuleSet this[string name]
        {
            get
            {
                RuleSet ruleSet;
                this.ruleSets.TryGetValue(name, out ruleSet);
                return ruleSet;
            }
        }

    }
}
