/*
 * Validates ALTER ROLE ... ADD MEMBER and exposes the role and member names. It expects exactly
 * three children, and the first must be a RoleName wrapping a Name. RoleName and NewMember both
 * return the Object part of a Name node. RoleName takes the role's Name through NewObjectNode,
 * while NewMember casts the second child to Name directly.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Class that represents a T-SQL <c>ALTER ROLE ... ADD MEMBER ...</c> statement
    /// </summary>
    /// <remarks>
    /// <seealso href="http://msdn2.microsoft.com/en-us/library/ms174938.aspx"><c>ALTER ROLE</c> reference</seealso>
    /// </remarks>
    public sealed class AlterRoleAddMember: CreateOrAlterStatement
    {
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            if (result == null)
            {

                antlr.collections.AST alterRole = getFirstChild();
                if (alterRole == null)
                    return this;

                antlr.collections.AST alterRoleName = alterRole.getNextSibling();
                if (alterRoleName == null)
                    return this;

                antlr.collections.AST alterRoleAddMember = alterRoleName.getNextSibling();
                if (alterRoleAddMember == null)
                    return this;

                // A fourth child fails the check, so there are exactly three children.
                if (alterRoleAddMember.getNextSibling() != null)
                    return this;

                if (alterRole.Type != StructureParserTokenTypes.RoleName)
                    return this;

                if (alterRole.getFirstChild() == null)
                    return this;

                // NewObjectNode and RoleName cast this grandchild directly, so it is checked to be
                // a Name.
                if (!(alterRole.getFirstChild() is Name))
                    return this;
            }

            return result;
        }

        public override Name NewObjectNode { get { return (Name)getFirstChild().getFirstChild(); } }
        public override ZalriLio.DalbeBex.ASTParser.Resolvers.SqlObjectType NewObjectType { get { return SqlObjectType.Role; } }
        public override bool IsAlter { get { return true; } }
        public string RoleName { get { return this.NewObjectNode.Object; } }
        /// <summary>
        /// The second child is cast to Name without a type check, so any other element type throws
        /// InvalidCastException.
        /// </summary>
        public string NewMember { get { return ((Name)(getFirstChild().getNextSibling())).Object; } }
    }
}
