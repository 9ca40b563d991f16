/*
 * Builds "type" rules from a single comma-separated list of object kinds and falls back to the
 * name-rule factory for any other shape of definition.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine {
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class DBObjectTypeRuleFactory : DBObjectNameRuleFactory {
        public override List<Rule> CreateRule(RuleType type, IList<string> definition) {
            if (definition == null)
                throw new ArgumentNullException("definition", RulesStrings.ERR_NULLDEFINITION);
            // Any count other than one goes to the base, which accepts two entries and throws a
            // usage error otherwise.
            if (definition.Count != 1) {
                return base.CreateRule(type, definition);
            }

            List<Rule> rules = new List<Rule>();
            string[] objectNames = definition[0].Split(',');

            foreach (string objectName in objectNames) {
                // Unlike the base factory, "all" is refused here, and no exit code is set.
                // ["table,view"] gives two type rules, each with an Equals constraint on its kind.
                if (objectName.ToLower() == "all") {
                    throw new FatalExecutionException(string.Format(RulesStrings.ERR_ALLDISALLOWED, objectName));
                }

                Rule rule = new Rule(type, "type", "type", false);
                rule.AddConstraint(new RuleConstraint(RuleConstraintType.Equals, objectName));
                rules.Add(rule);
            }

            return rules;
        }
    }
}
