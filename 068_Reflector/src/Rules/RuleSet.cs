/*
 * Holds two groups of lookup entries, chosen by a Toggle value. Each group has a general list and
 * a map from string keys to key-specific lists. The indexer returns both lists for a key chained
 * together. Clone makes copies through the copy constructor.
 */
namespace Rules
{
    using ZalriLio.Shared.Utils.Collections;
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using System.Security.Permissions;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal class RuleSet : ICloneable
    {
        private static readonly ResourceManager resourceManager;
        private readonly string name;
        private readonly IList<LookupEntry> primaryEntries;
        private readonly IList<LookupEntry> secondaryEntries;
        private readonly IDictionary<string, IList<LookupEntry>> primaryByKey;
        private readonly IDictionary<string, IList<LookupEntry>> secondaryByKey;

        /// <summary>
        /// The lists and dictionaries are new containers, but the dictionary copies hold the same
        /// per-key list objects as the source. Changing a per-key list through one instance is
        /// therefore seen by the other.
        /// </summary>
        internal RuleSet(RuleSet other)
        {
            this.name = other.name;
            this.primaryEntries = new List<LookupEntry>(other.primaryEntries);
            this.secondaryEntries = new List<LookupEntry>(other.secondaryEntries);
            this.primaryByKey = new Dictionary<string, IList<LookupEntry>>(other.primaryByKey);
            this.secondaryByKey = new Dictionary<string, IList<LookupEntry>>(other.secondaryByKey);
        }

        public object Clone()
        {
            return new RuleSet(this);
        }

        public IList<LookupEntry> this[Toggle toggle, string key]
        {
            get
            {
                // Only default(Toggle) selects the primary group, and every other value selects
                // the secondary group.
                IDictionary<string, IList<LookupEntry>> dictionary = (toggle == default(Toggle)) ? this.primaryByKey : this.secondaryByKey;
                IList<LookupEntry> list;
                // The general list is passed first and the key-specific list second. An unknown
                // key contributes a new empty list, so the result is never null.
                return new ListChain<LookupEntry>(new IList<LookupEntry>[] { (toggle == default(Toggle)) ? this.primaryEntries : this.secondaryEntries, dictionary.TryGetValue(key, out list) ? list : new List<LookupEntry>() });
            }
        }

        /// <summary>
        /// The ResourceManager is built once per type, from RuleSet's own resources.
        /// </summary>
        static RuleSet()
        {
            RuleSet.resourceManager = new ResourceManager(typeof(RuleSet));
        }
    }
}
