/*
 * Specialises the grant statement so that its kind is GrantWithGrant when the options list
 * contains a WithGrant node and Grant otherwise, without consulting the node's Type.
 */
using System;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements
{
    public sealed class GrantStatement : GrantOrRevoke
    {
        public override PermissionStatementType StatementType
        {
            get
            {
                if (WithGrantOption) return PermissionStatementType.GrantWithGrant;
                return PermissionStatementType.Grant;
            }
        }

        public Boolean WithGrantOption
        {
            get
            {
                // Any matching option sets the flag; neither the order nor the number of options
                // matters.
                foreach (Element option in Options.GetChildren())
                {
                    if (option.Type == ASTParserConstants.WithGrant)
                        return true;
                }
                return false;
            }
        }
    }
}
