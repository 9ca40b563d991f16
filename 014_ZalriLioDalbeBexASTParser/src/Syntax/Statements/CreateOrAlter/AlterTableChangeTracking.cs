/*
 * Models an ALTER TABLE change-tracking command whose node has exactly two children: an action
 * node that is read as Enable or Disable, and an options clause. The properties read the first
 * child without checking it for null, so CheckStructure should pass before they are used.
 */
using antlr.collections;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterTableChangeTracking : AlterCommand
    {
        public AlterTableChangeTrackingAction Action
        {
            get
            {
                // The text is compared without regard to case, so ENABLE, enable and Enable all
                // give Enable. Any other text gives Unknown rather than an error.
                string action = getFirstChild().getText();
                if (action.Equals("enable",System.StringComparison.OrdinalIgnoreCase))
                    return AlterTableChangeTrackingAction.Enable;
                if (action.Equals("disable", System.StringComparison.OrdinalIgnoreCase))
                    return AlterTableChangeTrackingAction.Disable;

                return AlterTableChangeTrackingAction.Unknown;
            }
        }

        public Element Options
        {
            get
            {
                // Null if the second child is not an Element.
                return getFirstChild().getNextSibling() as Element;
            }
        }

        /// <summary>
        /// Returns null when the node is well formed, and otherwise the node itself as the
        /// explanation. A failure from the base check is passed on first.
        /// </summary>
        public override AST CheckStructure()
        {
            var baseExplanation = base.CheckStructure();
            if (baseExplanation != null)
                return baseExplanation;

            var actionOrOption = getFirstChild();
            if (actionOrOption == null)
                return this;

            var optionClause = actionOrOption.getNextSibling();
            if (optionClause == null)
                return this;

            // A third child makes the shape invalid.
            if (optionClause.getNextSibling() != null)
                return this;

            if (actionOrOption.Type != ANTLRASTTokenTypes.RULE_change_tracking_action)
                return this;

            if (optionClause.Type != ANTLRASTTokenTypes.RULE_options_clause)
                return this;

            return null;
        }
    }
}
