/*
 * Represents ALTER INDEX as a CreateIndex subclass, so shared index handling can read it through
 * the overridden NewObjectNode, IndexObject, OptionsObject and OnAll members. The node has five
 * children by position: the index name or an ALL token, the ON target, the alteration command, the
 * options, and a trailing node. AlterationType maps the command's token type. The typed command
 * accessors downcast Alteration with as, so they return null when the alteration is a different
 * kind. For rebuilds, options come from the rebuild command when it has its own and from the
 * fourth child otherwise.
 */
using System;
using ZalriLio.DalbeBex.ASTParser.Resolvers;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Class that represents a T-SQL <c>ALTER INDEX</c> statement
    /// </summary>
    /// <remarks>
    /// <seealso href="http://msdn2.microsoft.com/en-us/library/ms188388.aspx"><c>ALTER INDEX</c> reference</seealso>
    /// </remarks>
    public sealed class AlterIndex: CreateIndex
    {
        /// <summary>
        /// Runs the base CreateIndex check first and adds ALTER-specific shape checks only when
        /// that passes. It returns this on failure.
        /// </summary>
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            if (result == null)
            {
                antlr.collections.AST indexName = getFirstChild();
                if (indexName == null)
                    return this;

                antlr.collections.AST onTable = indexName.getNextSibling();
                if (onTable == null)
                    return this;

                antlr.collections.AST alter = onTable.getNextSibling();
                if (alter == null)
                    return this;

                antlr.collections.AST options = alter.getNextSibling();
                if (options == null)
                    return this;

                antlr.collections.AST whereRenameTo = options.getNextSibling();
                if (whereRenameTo == null)
                    return this;

                // Exactly five children are allowed, and a sixth fails the check.
                if (whereRenameTo.getNextSibling() != null)
                    return this;

                // Token types outside the switch in AlterationType fail here.
                if (this.AlterationType == AlterIndexType.Unknown)
                    return this;

                // Alteration casts the third child directly, so the third child must derive from
                // AlterCommand.
                if (!(alter is AlterCommand))
                    return this;
            }

            return result;
        }

        public override ZalriLio.DalbeBex.ASTParser.Resolvers.SqlObjectType NewObjectType { get { return SqlObjectType.Index; } }
        /// <summary>
        /// This is null when the first child is an ALL token rather than a Name.
        /// </summary>
        public override Name NewObjectNode { get { return getFirstChild() as Name; } }
        /// <summary>
        /// The second child is the ON target.
        /// </summary>
        public override Name IndexObject { get { return (Name)getFirstChild().getNextSibling(); } }
        protected override Element OptionsObject
        {
            get
            {
                // The fourth child is the options node, used as the fallback.
                Element options = getFirstChild().getNextSibling().getNextSibling().getNextSibling();
                // A rebuild command that carries its own options takes precedence, and the ??
                // keeps the fourth child when it has none.
                if (this.AlterationType == AlterIndexType.Rebuild)
                    options = RebuildCommand.OptionObject ?? options;
                return options;
            }
        }
        /// <summary>
        /// When this is true, NewObjectNode is null because the first child is not a Name.
        /// </summary>
        public override bool OnAll { get { return getFirstChild().Type == StructureParserTokenTypes.ALL; } }
        public override bool IsAlter { get { return true; } }

        /// <summary>
        /// Gets the alteration that is being performed
        /// </summary>
        /// <value>Element</value>
        public AlterCommand Alteration { get { return (AlterCommand)getFirstChild().getNextSibling().getNextSibling(); } }

        /// <summary>
        /// Gets a value indicating the type of alteration being performed.
        /// </summary>
        /// <value>A value from the <see cref="AlterIndexType"/> enum type</value>
        public AlterIndexType AlterationType 
        { 
            get
            {
                switch (getFirstChild().getNextSibling().getNextSibling().Type)
                {
                    // Both the whole-index rebuild token and the partition rebuild token report
                    // Rebuild.
                    case StructureParserTokenTypes.AlterTableOrIndexRebuild:
                    case StructureParserTokenTypes.AlterTableOrIndexRebuildPartition:
                        return AlterIndexType.Rebuild;
                    case StructureParserTokenTypes.AlterIndexDisable:
                        return AlterIndexType.Disable;
                    case StructureParserTokenTypes.AlterIndexReorganize:
                        return AlterIndexType.Reorganize;
                    case StructureParserTokenTypes.AlterIndexSet:
                        return AlterIndexType.Set;
                    case StructureParserTokenTypes.AlterIndexAbort:
                        return AlterIndexType.Abort;
                    case StructureParserTokenTypes.AlterIndexPause:
                        return AlterIndexType.Pause;
                    case StructureParserTokenTypes.AlterIndexResume:
                        return AlterIndexType.Resume;
                    default:
                        return AlterIndexType.Unknown;
                }
            }
        }

        /// <summary>
        /// Each accessor is an as-cast of Alteration and gives null for other alteration kinds.
        /// Pause, Abort and Resume have no typed accessor here and are reached through Alteration.
        /// </summary>
        public AlterIndexDisable DisableCommand { get { return this.Alteration as AlterIndexDisable; } }
        public AlterIndexReorganize ReorganizeCommand { get { return this.Alteration as AlterIndexReorganize; } }
        public AlterIndexSet SetCommand { get { return this.Alteration as AlterIndexSet; } }
        public AlterTableOrIndexRebuild RebuildCommand { get { return this.Alteration as AlterTableOrIndexRebuild; } }
    }

    /// <summary>
    /// Marker classes that carry no members. They inherit Check, which returns NotValid.
    /// </summary>
    public class AlterIndexDisable : AlterCommand { }
    public class AlterIndexReorganize : AlterCommand { }
    public class AlterIndexPause : AlterCommand { }
    public class AlterIndexAbort : AlterCommand { }
    public class AlterIndexResume : AlterCommand { }
    public class AlterIndexSet : AlterCommand { }
}
