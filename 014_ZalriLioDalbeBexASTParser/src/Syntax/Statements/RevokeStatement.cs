/*
 * Reports revoke-specific flags by scanning the shared options list for GrantOptionFor and Cascade
 * nodes; StatementType comes from the inherited switch on Type.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public sealed class RevokeStatement : GrantOrRevoke
    {
        public Boolean GrantOptionFor
        {
            get
            {
                // Any matching option sets the flag; neither the order nor repeats matter.
                foreach (Element option in Options.GetChildren())
                {
                    if (option.Type == ASTParserConstants.GrantOptionFor)
                        return true;
                }
                return false;
            }
        }

        public Boolean Cascade
        {
            get
            {
                foreach (Element option in Options.GetChildren())
                {
                    if (option.Type == ASTParserConstants.Cascade)
                        return true;
                }
                return false;
            }
        }
    }
}
