/*
 * Builds data-comparison rules from command-line definitions on top of DBObjectTypeRuleFactory.
 * Its helpers turn table-name patterns into regex constraints, honouring the case-sensitivity flag
 * given at construction. They also parse comparison clauses such as "Qty>=5", joined by "&&", into
 * RuleConstraint objects. CreateRule hands each definition to the base factory.
 */
using System;
using System.Resources;
using System.Text.RegularExpressions;
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLDataCompare.CommandLine
{
    public class SQLDataCompareRuleFactory : DBObjectTypeRuleFactory
    {
        private static readonly ResourceManager pResources = new ResourceManager(typeof(SQLDataCompareRuleFactory));
        private static readonly Regex pClauseRegex = new Regex("&&");
        /// <summary>
        /// The capturing group makes Split keep the operator in its result. "&lt;=" and "&gt;=" are
        /// listed before "&lt;" and "&gt;", so "a&lt;=b" is matched as one operator rather than
        /// stopping at "&lt;".
        /// </summary>
        private static readonly Regex pSubClauseRegex = new Regex("(!=|<=|>=|=|<|>)");

        /// <summary>
        /// Chooses whether the regexes built below are created with RegexOptions.IgnoreCase.
        /// </summary>
        private bool pCaseSensitive;

        public SQLDataCompareRuleFactory(bool caseSensitive)
        {
            pCaseSensitive = caseSensitive;
        }

        private RuleConstraint CreateRuleConstraint(string constraint)
        {
            // For example, "Qty >= 5" splits into "Qty ", ">=" and " 5". A clause with no operator
            // gives one part and "a=b=c" gives five; both are rejected.
            string[] parts = pSubClauseRegex.Split(constraint);
            if (parts.Length != 3)
            {
                throw new FatalExecutionException(String.Format(pResources.GetString("ERR_INVALIDSUBCLAUSE"), constraint));
            }

            RuleConstraintType eType;
            switch (parts[1])
            {
                case "!=":
                    eType = RuleConstraintType.NotEqualTo;
                    break;
                case "<=":
                    eType = RuleConstraintType.LessThanOrEquals;
                    break;
                case ">=":
                    eType = RuleConstraintType.GreaterThanOrEquals;
                    break;
                case "=":
                    eType = RuleConstraintType.EqualTo;
                    break;
                case "<":
                    eType = RuleConstraintType.LessThan;
                    break;
                case ">":
                    eType = RuleConstraintType.GreaterThan;
                    break;
                default:
                    throw new FatalExecutionException(String.Format(pResources.GetString("ERR_UNRECOGNISEDCOMPARISON"), parts[1]));
            }
            // Trimming removes the spaces left on either side of the operator.
            return new RuleConstraint(parts[0].Trim(), eType, parts[2].Trim());
        }

        private Rule CreateDataRuleForAllTables(RuleType type, string target, string[] parts)
        {
            // Only the exact, case-sensitive literal "All" is rejected as a target.
            if ("All" == target)
            {
                throw new FatalExecutionException(pResources.GetString("ERR_INVALIDRULETARGET"));
            }
            Rule rule = new Rule(type, "data", target, false);

            Regex regex = pCaseSensitive ? new Regex(parts[0]) : new Regex(parts[0], RegexOptions.IgnoreCase);
            rule.AddConstraint(RuleConstraintType.RegexMatch, regex);

            // parts[1] holds clauses joined by "&&", for example "a=1 && b<2". Blank pieces left
            // by doubled or trailing separators are skipped.
            string[] subClauses = pClauseRegex.Split(parts[1]);
            foreach (string clause in subClauses)
            {
                string cleanClause = clause.Trim();
                if (cleanClause.Length != 0)
                {
                    rule.AddConstraint(CreateRuleConstraint(cleanClause));
                }
            }
            return rule;
        }

        private Rule CreateDataRuleOverTableAndColumns(RuleType type, string target, string[] parts)
        {
            if ("All" == target)
            {
                throw new FatalExecutionException(pResources.GetString("ERR_INVALIDRULETARGET"));
            }
            Rule rule = new Rule(type, "data", target, false);

            Regex regex = pCaseSensitive ? new Regex(parts[0]) : new Regex(parts[0], RegexOptions.IgnoreCase);
            rule.AddConstraint(RuleConstraintType.RegexMatch, regex);

            // parts[2] is a second pattern, attached with parts[1] as the constraint's first
            // argument.
            regex = pCaseSensitive ? new Regex(parts[2]) : new Regex(parts[2], RegexOptions.IgnoreCase);
            rule.AddConstraint(new RuleConstraint(parts[1], RuleConstraintType.RegexMatch, regex));

            return rule;
        }

        public override Rule[] CreateRule(RuleType type, object definition)
        {
            // Every definition is passed to the base factory unchanged.
            return base.CreateRule(type, definition);
        }
    }
}
