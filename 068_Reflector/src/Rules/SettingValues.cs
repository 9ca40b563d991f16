/*
 * Stores setting values by name, ignoring letter case, and falls back to schema defaults when a
 * defined setting has no stored value. Cloning copies the value map and the rule sets while
 * sharing the schema.
 */
using Configuration2;
using System;
using System.Collections.Generic;
using System.Resources;
using System.Text.RegularExpressions;
using App.Resources;

namespace Rules
{
    using ZalriLio.Shared.Utils.CommandLine;
    using System.Security.Permissions;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    internal class SettingValues : ICloneable
    {
        private static readonly ResourceManager resourceManager;
        private static readonly Regex firstPattern = new Regex(StringTable2.TextAt162656Len28(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex secondPattern = new Regex(StringTable2.TextAt76002Len34(), RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private SettingsSchema schema;
        private RuleSetCollection ruleSets;
        /// <summary>
        /// Names differing only in letter case refer to the same entry.
        /// </summary>
        private IDictionary<string, object> values = new Dictionary<string, object>(StringComparer.InvariantCultureIgnoreCase);

        static SettingValues()
        {
            resourceManager = new ResourceManager(typeof(SettingValues));
        }

        /// <summary>
        /// The new dictionary copies entries, not the objects they refer to; rule sets are copied
        /// through RuleSetCollection's copy constructor only when present.
        /// </summary>
        public SettingValues(SettingValues other)
        {
            this.schema = other.schema;
            this.values = new Dictionary<string, object>(other.values, StringComparer.InvariantCultureIgnoreCase);
            if (other.ruleSets != null)
            {
                this.ruleSets = new RuleSetCollection(other.ruleSets);
            }
        }

        public object this[string name]
        {
            get
            {
                // A stored value is returned only when the schema defines the name; with no schema
                // or an unknown name the getter yields null. For a defined name with no stored
                // value, the schema default is used if there is one.
                SettingDefinition definition = null;
                if (this.schema != null)
                {
                    this.schema.GetSettings().TryGetValue(name, out definition);
                }
                object value = null;
                if ((definition != null) && (!this.values.TryGetValue(name, out value) && definition.HasDefaultValue()))
                {
                    value = definition.GetDefaultValue();
                }
                return value;
            }
            set
            {
                // Assigning null removes the entry, so a later read falls back to the default.
                if (value == null)
                {
                    this.values.Remove(name);
                }
                else
                {
                    this.values[name] = value;
                }
            }
        }

        public object Clone()
        {
            return new SettingValues(this);
        }
    }
}
