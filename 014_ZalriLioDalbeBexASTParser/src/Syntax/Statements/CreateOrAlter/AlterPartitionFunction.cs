/*
 * Reads a parsed ALTER PARTITION FUNCTION node by position. The first child is a PartitionName
 * wrapping the function Name, the second is a PartitionAlterType whose first child is a MERGE or
 * SPLIT token, and the third is a PartitionAlterBoundary wrapping the boundary Expression. A
 * fourth trailing node ends the list. CheckStructure verifies each of these before the accessors
 * walk them with direct casts and no null checks. NewObjectType and IsAlter report a
 * partition-function alteration to code that handles create and alter statements alike.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Class that represents a T-SQL <c>ALTER PARTITION FUNCTION</c> statement
    /// </summary>
    /// <remarks>
    /// <seealso href="http://msdn2.microsoft.com/en-us/library/ms186323.aspx"><c>ALTER PARTITION FUNCTION</c> reference</seealso>
    /// </remarks>
    public sealed class AlterPartitionFunction: CreateOrAlterStatement
    {
        /// <summary>
        /// Returns null if the node matches the expected shape, and this otherwise. A base failure
        /// is returned as is.
        /// </summary>
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            if (result == null)
            {
                antlr.collections.AST partitionFunctionName = getFirstChild();
                if (partitionFunctionName == null)
                    return this;

                antlr.collections.AST alteration = partitionFunctionName.getNextSibling();
                if (alteration == null)
                    return this;

                antlr.collections.AST alterationType = alteration.getNextSibling();
                if (alterationType == null)
                    return this;

                antlr.collections.AST whereRenameTo = alterationType.getNextSibling();
                if (whereRenameTo == null)
                    return this;

                // There are exactly four children, and anything after the trailing node fails.
                if (whereRenameTo.getNextSibling() != null)
                    return this;

                if (partitionFunctionName.Type != StructureParserTokenTypes.PartitionName)
                    return this;

                // NewObjectNode casts this grandchild directly, so it is checked to be a Name.
                if (!(partitionFunctionName.getFirstChild() is Name))
                    return this;

                if (alteration.Type != StructureParserTokenTypes.PartitionAlterType)
                    return this;

                // An empty PartitionAlterType node fails here, before its first child's type is
                // read.
                if (alteration.getFirstChild() == null)
                    return this;

                // Only MERGE and SPLIT pass, so on a checked node AlterationType never returns
                // Unknown.
                switch (alteration.getFirstChild().Type)
                {
                    case StructureParserTokenTypes.PartitionMerge:
                    case StructureParserTokenTypes.PartitionSplit:
                        break;

                    default:
                        return this;
                }

                if (alterationType.Type != StructureParserTokenTypes.PartitionAlterBoundary)
                    return this;

                // BoundaryValue casts this grandchild directly, so it must be an Expression.
                if (!(alterationType.getFirstChild() is Expression))
                    return this;
            }

            return result;
        }

        public override ZalriLio.DalbeBex.ASTParser.Resolvers.SqlObjectType NewObjectType { get { return SqlObjectType.PartitionFunction; } }
        public override bool IsAlter { get { return true; } }
        public override Name NewObjectNode { get { return (Name)getFirstChild().getFirstChild(); } }

        /// <summary>
        /// Gets the type of partition alteration that this statement specifies.
        /// </summary>
        public AlterPartitionType AlterationType
        {
            get
            {
                // Reads the first child of the second child. On an unchecked node with a missing
                // level this throws NullReferenceException.
                switch (getFirstChild().getNextSibling().getFirstChild().Type)
                {
                    case StructureParserTokenTypes.PartitionMerge:
                        return AlterPartitionType.Merge;
                    case StructureParserTokenTypes.PartitionSplit:
                        return AlterPartitionType.Split;
                    default:
                        return AlterPartitionType.Unknown;
                }
            }
        }
        /// <summary>
        /// Gets the boundary value to use for the partition alteration.
        /// </summary>
        /// <remarks>
        /// This value is used for both MERGE and SPLIT statements.
        /// </remarks>
        public Expression BoundaryValue
        {
            get
            {
                // The same boundary node serves both MERGE and SPLIT. The cast relies on the
                // Expression check in CheckStructure.
                return (Expression)getFirstChild().getNextSibling().getNextSibling().getFirstChild();
            }
        }
    }
}
