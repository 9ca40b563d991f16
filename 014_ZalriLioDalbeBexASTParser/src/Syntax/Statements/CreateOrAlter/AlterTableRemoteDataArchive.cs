/*
 * Models an ALTER TABLE remote data archive switch whose first child is the ON or OFF token. IsOn
 * and IsOff compare that token, and CheckStructure rejects any other first child once the base
 * check has passed.
 */
using System;
using antlr.collections;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    public class AlterTableRemoteDataArchive : AlterCommand
    {
        public bool IsOn
        {
            get
            {
                return FirstChild.Type == ANTLRASTTokenTypes.ON;
            }
        }

        public bool IsOff {
            get
            {
                return FirstChild.Type == ANTLRASTTokenTypes.OFF;
            }
        }

        public override AST CheckStructure()
        {
            var baseExplanation = base.CheckStructure();

            // The token test runs only when the base check passed, so a failure from the base
            // check is returned unchanged.
            if (baseExplanation == null && (FirstChild.Type != ANTLRASTTokenTypes.ON && FirstChild.Type != ANTLRASTTokenTypes.OFF))
            {
                baseExplanation = this;
            }

            return baseExplanation;
        }
    }
}
