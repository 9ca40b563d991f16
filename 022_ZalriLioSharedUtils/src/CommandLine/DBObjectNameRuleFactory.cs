/*
 * Turns a two-part command-line definition into rules: a comma-separated list of object kinds and
 * a name pattern. Each kind gets an "object" rule with a Matches constraint on the pattern.
 * Include rules for a named kind also get a "type" rule requiring that kind.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine {
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class DBObjectNameRuleFactory : IRuleFactory {
        public virtual List<Rule> CreateRule(RuleType type, IList<string> definition) {
            if (definition == null)
                throw new ArgumentNullException("definition", RulesStrings.ERR_NULLDEFINITION);
            // Any count other than two marks the exit code as a usage error before throwing.
            if (definition.Count != 2) {
                ExitCode.Value = ExitCodes.Usage;
                throw new CommandLineException(string.Format(RulesStrings.ERR_INVALIDDEFINITION, (definition.Count < 2 ? RulesStrings.WORD_FEW : RulesStrings.WORD_MANY)));
            }

            List<Rule> rules = new List<Rule>();

            // For Include with ["table,view", "^A"] this yields four rules: one object rule and
            // one type rule per kind. Exclude yields two, and "all" in any case gives only an
            // object rule with its flag set.
            foreach (string objectName in definition[0].Split(',')) {
                Rule rule = new Rule(type, "object", objectName, (objectName.ToLower() == "all"));
                rule.AddConstraint(RuleConstraintType.Matches, definition[1]);
                rules.Add(rule);
                if (objectName.ToLower() != "all" && type == RuleType.Include) {
                    rule = new Rule(type, "type", "type", false);
                    rule.AddConstraint(new RuleConstraint(RuleConstraintType.Equals, objectName));
                    rules.Add(rule);
                }
            }

            return rules;
        }
    }
}
