/*
 * Validates a parsed ALTER PARTITION SCHEME node and reports it as a partition-scheme alteration.
 * The node has exactly three children: a PartitionSchemeName wrapping the scheme Name, a
 * PartitionSchemeFilegroups list, and a trailing node. The filegroup list may be empty. When it is
 * not empty, it must hold a single entry that is either an identifier or a string constant.
 */
using System;
using Expressions = ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Class that represents a T-SQL <c>ALTER PARTITION SCHEME</c> statement
    /// </summary>
    /// <remarks>
    /// <seealso href="http://msdn2.microsoft.com/en-us/library/ms187102.aspx"><c>ALTER PARTITION SCHEME</c> reference</seealso>
    /// </remarks>
    public sealed class AlterPartitionScheme: CreateOrAlterStatement
    {
        /// <summary>
        /// Returns null on success and this on any shape failure, after the base check passes.
        /// </summary>
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            if (result == null)
            {
                antlr.collections.AST partitionSchemeName = getFirstChild();
                if (partitionSchemeName == null)
                    return this;

                antlr.collections.AST alteration = partitionSchemeName.getNextSibling();
                if (alteration == null)
                    return this;

                antlr.collections.AST end = alteration.getNextSibling();
                if (end == null)
                    return this;

                // Exactly three children are allowed.
                if (end.getNextSibling() != null)
                    return this;

                if (partitionSchemeName.Type != StructureParserTokenTypes.PartitionSchemeName)
                    return this;

                if (!(partitionSchemeName.getFirstChild() is Name))
                    return this;

                if (alteration.Type != StructureParserTokenTypes.PartitionSchemeFilegroups)
                    return this;

                antlr.collections.AST filegroup = alteration.getFirstChild();
                // An empty filegroup list is accepted without further checks.
                if (filegroup != null)
                {
                    if (filegroup.Type != StructureParserTokenTypes.Identifier)
                    {
                        Expressions.Constant filegroupConstant = filegroup as Expressions.Constant;
                        if (filegroupConstant == null)
                            return this;

                        // ConstantType is tested as bit flags, so the entry passes when the
                        // StringValue bit is set even if other bits are set too.
                        if ((filegroupConstant.ConstantType & Expressions.ConstantType.StringValue) == 0)
                            return this;
                    }

                    // Only one filegroup entry is allowed.
                    if (filegroup.getNextSibling() != null)
                        return this;
                }
            }

            return result;
        }

        public override Name NewObjectNode { get { return (Name)getFirstChild().getFirstChild(); } }
        public override ZalriLio.DalbeBex.ASTParser.Resolvers.SqlObjectType NewObjectType { get { return SqlObjectType.PartitionScheme; } }
        public override bool IsAlter { get { return true; } }
    }
}
