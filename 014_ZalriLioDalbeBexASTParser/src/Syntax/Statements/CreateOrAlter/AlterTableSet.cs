/*
 * Models an ALTER TABLE SET command whose first child names the setting and whose grandchild holds
 * its value. Command recognises only LOCK_ESCALATION, by an exact, case-sensitive text match, and
 * reports anything else as UNKNOWN. Value returns the text of the first child's own first child.
 */
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public sealed class AlterTableSet : AlterCommand
    {

        public AlterTableSetType Command
        {
            get
            {
                var commandType = AlterTableSetType.UNKNOWN;
                if (FirstChild.getText() == "LOCK_ESCALATION")
                {
                    commandType = AlterTableSetType.LOCK_ESCALATION;
                }
                return commandType;
            }        
        }

        public string Value
        {
            get
            {
                return FirstChild.FirstChild.getText();
            }
        }

        public override AST CheckStructure()
        {
            var baseExplanation = base.CheckStructure();
            if (baseExplanation != null)
                return baseExplanation;

            var setCommand = getFirstChild();
            // Only the presence of a setting is checked; its name and value are not validated
            // here.
            if (setCommand == null)
                return this;
           
            return null;
        }      
    }
}
