/*
 * Models an ALTER TABLE CHECK/NOCHECK CONSTRAINT command. The first child is a check-option node
 * that holds WITH CHECK or WITH NOCHECK and CHECK or NOCHECK tokens. The second child is either
 * the ALL token or a list of constraint names. Check and ConstraintCheck scan the check-option
 * children for their tokens, while IsAll and ConstraintNames read the second child. CheckStructure
 * verifies both shapes and that the check tokens resolve.
 */
using System.Collections.Generic;
using System.Linq;
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterTableConstraint : AlterCommand
    {
        /// <summary>
        /// Returns the first WITH_CHECK or WITH_NOCHECK token found among the check-option
        /// children. Unknown means the first child is missing or is of another rule; NotSpecified
        /// means the rule is present but carries no WITH token.
        /// </summary>
        public override AlterTableWith Check
        {
            get
            {
                var checkOption = getFirstChild();
                if (checkOption == null || checkOption.Type != ANTLRASTTokenTypes.RULE_check_option)
                    return AlterTableWith.Unknown;

                var optionChildren = checkOption.GetChildren();
                foreach (var child in optionChildren)
                {
                    if (child.Type == ANTLRASTTokenTypes.WITH_CHECK)
                        return AlterTableWith.Check;

                    if (child.Type == ANTLRASTTokenTypes.WITH_NOCHECK)
                        return AlterTableWith.NoCheck;
                }

                return AlterTableWith.NotSpecified;
            }
        }

        /// <summary>
        /// Unlike Check, a check option with no CHECK or NOCHECK token also gives Unknown, and
        /// CheckStructure rejects that case.
        /// </summary>
        public AlterConstraintCheck ConstraintCheck
        {
            get
            {
                var checkConstraint = getFirstChild();
                if (checkConstraint == null || checkConstraint.Type != ANTLRASTTokenTypes.RULE_check_option)
                    return AlterConstraintCheck.Unknown;

                var optionChildren = checkConstraint.GetChildren();
                foreach (var child in optionChildren)
                {
                    if (child.Type == ANTLRASTTokenTypes.CHECK)
                        return AlterConstraintCheck.Check;

                    if (child.Type == ANTLRASTTokenTypes.NOCHECK)
                        return AlterConstraintCheck.NoCheck;
                }

                return AlterConstraintCheck.Unknown;
            }
        }

        public bool IsAll
        {
            get
            {
                // True when the second child is the ALL token, not a list of names.
                var allOrNames = getFirstChild().getNextSibling();
                return allOrNames.Type == ANTLRASTTokenTypes.ALL;
            }
        }

        /// <summary>
        /// Null for ALL. Otherwise it is a new list with each child's text passed through
        /// Name.RemoveQuotesFromIdentifier, in child order.
        /// </summary>
        public ICollection<string> ConstraintNames
        {
            get
            {
                var allOrNames = getFirstChild().getNextSibling() as Element;
                if (allOrNames.Type == ANTLRASTTokenTypes.ALL)
                    return null;
                return allOrNames.GetChildren().Select(x => Name.RemoveQuotesFromIdentifier(x.getText())).ToList();
            }
        }

        public override AST CheckStructure()
        {
            var baseExplanation = base.CheckStructure();
            if (baseExplanation != null)
                return baseExplanation;

            var withOption = getFirstChild();
            if (withOption == null)
                return this;

            var checkOrNoCheckOrAll = withOption.getNextSibling();
            if (checkOrNoCheckOrAll == null)
                return this;

            if (checkOrNoCheckOrAll.getNextSibling() != null)
                return this;

            if (withOption.Type != ANTLRASTTokenTypes.RULE_check_option)
                return this;

            // The second child must be either a check-constraint name list or the ALL token.
            if (checkOrNoCheckOrAll.Type != ANTLRASTTokenTypes.RULE_check_constraint
                && checkOrNoCheckOrAll.Type != ANTLRASTTokenTypes.ALL)
                return this;

            // Check gives Unknown only for a missing first child or a first child of another rule,
            // and both cases are already rejected above. A missing WITH token (NotSpecified) is
            // accepted, so in practice ConstraintCheck decides the result here.
            if (Check == AlterTableWith.Unknown)
                return this;
            if (ConstraintCheck == AlterConstraintCheck.Unknown)
                return this;

            return null;
        }
    }
}
