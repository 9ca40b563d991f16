/*
 * Models a parsed ALTER TABLE statement whose three children are the table Name, one alteration
 * command node and a trailing node. AlterationType maps the command node's token type to a kind.
 * The many typed properties downcast the same Alteration with as, so exactly the one matching the
 * node's class is non-null. AlterTableAdd and AlterTableAlterColumn are command node classes with
 * their own CheckStructure and positional accessors. They build on AlterCommand, whose Check
 * returns NotValid unless overridden, as AlterTableAdd does. The accessors assume the shapes that
 * the checks verify.
 */
using System;
using System.Collections.Generic;
using Expressions = ZalriLio.DalbeBex.ASTParser.Syntax.Expressions;
using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using DataTypeSyntax = ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using Alter = ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter;

namespace ZalriLio.DalbeBex.ASTParser.Syntax.Statements.CreateOrAlter
{
    /// <summary>
    /// Class representing a T-SQL ALTER TABLE statement
    /// </summary>
    /// <remarks>
    /// <seealso href="http://msdn2.microsoft.com/en-us/library/ms190273.aspx"><c>ALTER TABLE</c> reference</seealso>
    /// </remarks>
    public sealed class AlterTable : CreateOrAlterStatement
    {
        /// <summary>
        /// Checks the structure of this AST
        /// </summary>
        /// <remarks>
        /// <para>
        /// This runs a sanity check on this statement, ensuring that the AST contains the expected 
        /// statement type and that the expected child nodes are present. If they are not, the statement
        /// has failed conformance, either because of an internal error or because the input T-SQL is
        /// not valid.
        /// </para>
        /// <para>
        /// The check is very basic, since we are only looking to guarentee that child node exist, not
        /// that they have acceptable values. For example, an <see cref="AlterationType"/> node must exist, but
        /// checking that its value is a valid T-SQL term is left for another step.
        /// </para>
        /// </remarks>
        /// <returns>
        /// <lang cref="this"/> if the statement failed the check, <lang cref="null"/> otherwise
        /// </returns>
        public override antlr.collections.AST CheckStructure()
        {
            // firstly validate the base case
            antlr.collections.AST result = base.CheckStructure();

            // Shape checks run only when the base check passed. Otherwise its failing node is
            // returned.
            if (result == null)
            {
                // table -> alter -> where rename to
                antlr.collections.AST table = getFirstChild();
                if (table == null)
                    return this;

                antlr.collections.AST alter = table.getNextSibling();
                if (alter == null)
                    return this;

                antlr.collections.AST whereRenameTo = alter.getNextSibling();
                if (whereRenameTo == null)
                    return this;

                // Exactly three children are allowed.
                if (whereRenameTo.getNextSibling() != null)
                    return this;

                // An unrecognised command token type fails before the class check below.
                if (this.AlterationType == AlterTableType.Unknown)
                    return this;

                // Alteration casts the second child directly, so the check requires an
                // AlterCommand to keep it from throwing.
                if (!(alter is Alter.AlterCommand))
                    return this;
            }

            return result;
        }

        /// <summary>
        /// Symbol defining this statement
        /// </summary>
        /// <value>TableSymbol</value>
        public override Name NewObjectNode { get { return (Name)getFirstChild(); } }

        /// <summary>
        /// Gets the type of the symbol being created
        /// </summary>
        /// <value>SqlObjectType.Table</value>
        public override SqlObjectType NewObjectType { get { return SqlObjectType.Table; } }
        /// <summary>
        /// See <see cref="Statement.IsAlter"/>
        /// </summary>
        /// <value>true</value>
        public override bool IsAlter { get { return true; } }

        /// <summary>
        /// Gets a value indicating the type of alteration being performed.
        /// </summary>
        /// <value>An <see cref="AlterTableType"/> enumeration value</value>
        public AlterTableType AlterationType 
        { 
            get
            {
                // Only the second child's token type is read. Unlike AlterIndex, the partition
                // rebuild token is not listed here and falls through to Unknown.
                switch (getFirstChild().getNextSibling().Type)
                {
                    case StructureParserTokenTypes.AlterTableAdd:
                        return AlterTableType.Add;
                    case StructureParserTokenTypes.AlterTableDrop:
                        return AlterTableType.Drop;
                    case StructureParserTokenTypes.AlterTableAlterColumn:
                        return AlterTableType.AlterColumn;
                    case StructureParserTokenTypes.AlterTableConstraint:
                        return AlterTableType.Constraint;
                    case StructureParserTokenTypes.AlterTableSwitch:
                        return AlterTableType.Switch;
                    case StructureParserTokenTypes.AlterTableTrigger:
                        return AlterTableType.Trigger;
                    case StructureParserTokenTypes.AlterTableChangeTracking:
                        return AlterTableType.ChangeTracking;
                    case StructureParserTokenTypes.AlterTableSet:
                        return AlterTableType.Set;
                    case StructureParserTokenTypes.AlterTableOrIndexRebuild:
                        return AlterTableType.Rebuild;
                    case StructureParserTokenTypes.AlterTableFiletableNamespace:
                        return AlterTableType.FiletableNamespace;
                    case StructureParserTokenTypes.AlterTableRemoteDataArchive:
                        return AlterTableType.RemoteDataArchive;
                    default:
                        return AlterTableType.Unknown;
                }
            }
        }

        /// <summary>
        /// Each typed accessor is an as-cast of Alteration, so it is null unless the command node
        /// is of that class.
        /// </summary>
        public AlterTableSet SetCommand { get { return this.Alteration as AlterTableSet; } }
        public Alter.AlterCommand Alteration { get { return (Alter.AlterCommand)getFirstChild().getNextSibling(); } }
        /// <summary>
        /// Check forwards to the command. AlterTableAdd overrides it, and AlterTableAlterColumn
        /// keeps the base value NotValid.
        /// </summary>
        public AlterTableWith Check { get { return this.Alteration.Check; } }
        public AlterTableAdd AddCommand { get { return this.Alteration as AlterTableAdd; } }
        public AlterTableRemoteDataArchive RemoteDataArchiveCommand { get { return this.Alteration as AlterTableRemoteDataArchive; } }
        /// <summary>
        /// Null when the alteration is not an ADD, instead of throwing.
        /// </summary>
        public TablePropertyList AddWhat { get { return AddCommand == null ? null : AddCommand.NewProperties; } }
        public AlterTableDrop DropCommand { get { return this.Alteration as AlterTableDrop; } }
        public ICollection<Element> DropItems { get { return DropCommand == null ? null : DropCommand.ItemsToDrop; } }
        public AlterTableConstraint ConstraintCommand { get { return this.Alteration as AlterTableConstraint; } }
        /// <summary>
        /// For a non-CONSTRAINT alteration this returns Unknown, whereas ConstraintIsAll below
        /// throws.
        /// </summary>
        public AlterConstraintCheck ConstraintCheck { get { return ConstraintCommand == null ? AlterConstraintCheck.Unknown : ConstraintCommand.ConstraintCheck; } }
        public bool ConstraintIsAll
        {
            get
            {
                // Only a CONSTRAINT command can answer. Every other alteration kind throws
                // InvalidOperationException.
                if (ConstraintCommand != null) 
                    return ConstraintCommand.IsAll;
                else
                    throw new InvalidOperationException("Tried to call ConstraintIsAll on an ALTER TABLE statement that does not specify a CONSTRAINT command");
            }
        }
        /// <summary>
        /// Null when the alteration is not a CONSTRAINT command.
        /// </summary>
        public ICollection<string> ConstraintNames { get { return ConstraintCommand == null ? null : ConstraintCommand.ConstraintNames; } }
        public AlterTableAlterColumn AlterColumnCommand { get { return this.Alteration as AlterTableAlterColumn; } }
        public AlterTableTrigger TriggerCommand { get { return this.Alteration as AlterTableTrigger; } }
        public AlterTableSwitch SwitchCommand { get { return this.Alteration as AlterTableSwitch; } }
        public AlterTableChangeTracking ChangeTrackingCommand { get { return this.Alteration as AlterTableChangeTracking; } }
        public AlterTableOrIndexRebuild RebuildCommand { get { return this.Alteration as AlterTableOrIndexRebuild; } }
    }

    /// <summary>
    /// Statement resulting from an ALTER TABLE x ADD ... statement
    /// </summary>
    public sealed class AlterTableAdd : AlterCommand
    {
        /// <summary>
        /// Expects exactly two children: an Options node and the TablePropertyList being added. It
        /// returns this if either is missing or of the wrong type.
        /// </summary>
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            if (result == null)
            {
                antlr.collections.AST add = getFirstChild();
                if (add == null)
                    return this;

                antlr.collections.AST properties = add.getNextSibling();
                if (properties == null)
                    return this;

                // A third child fails the check.
                if (properties.getNextSibling() != null)
                    return this;

                if (add.Type != StructureParserTokenTypes.Options)
                    return this;

                // NewProperties casts the second child directly, so it must be a
                // TablePropertyList.
                if (!(properties is TablePropertyList))
                    return this;

                if (this.Check == AlterTableWith.Unknown)
                    return this;
            }

            return result;
        }

        public override AlterTableWith Check 
        { 
            get
            {
                Element add = (Element)getFirstChild();
                // A missing first child, or one that is not an Options node, gives Unknown, which
                // CheckStructure treats as a failure.
                if (add == null || add.Type != StructureParserTokenTypes.Options)
                    return AlterTableWith.Unknown;

                // The first WITH CHECK or WITH NOCHECK child decides the result. For example,
                // options [WithNoCheck] give NoCheck.
                foreach (Element maybeCheck in add.GetChildren())
                {
                    if (maybeCheck.Type == StructureParserTokenTypes.WithCheck)
                        return AlterTableWith.Check;
                    else if (maybeCheck.Type == StructureParserTokenTypes.WithNoCheck)
                        return AlterTableWith.NoCheck;
                }
                // Options present but without either token means no WITH clause was given.
                return AlterTableWith.NotSpecified;
            }
        }
        /// <summary>
        /// Gets the new property list that the ALTER TABLE is adding
        /// </summary>
        public TablePropertyList NewProperties { get { return (TablePropertyList)getFirstChild().getNextSibling(); } }
    }

    /// <summary>
    /// Statement resulting from an ALTER TABLE x ALTER COLUMN ... statement
    /// </summary>
    public sealed class AlterTableAlterColumn : AlterCommand
    {
        /// <summary>
        /// The first child must be the column Identifier. The second child then selects the kind of
        /// change, and the data-type form has a fixed five-child layout.
        /// </summary>
        public override antlr.collections.AST CheckStructure()
        {
            antlr.collections.AST result = base.CheckStructure();
            if (result == null)
            {
                // ColumnIdentifier reads this node's text, so it must be an Identifier.
                if (getFirstChild().Type != StructureParserTokenTypes.Identifier)
                    return this;

                if (this.AlterationType == AlterColumnType.Unknown)
                    return this;
                
                switch (this.AlterationType)
                {
                    case AlterColumnType.Add:
                    case AlterColumnType.Drop:
                        // ADD and DROP must name a recognised target under the second child.
                        if (this.AddDropWhat == AlterColumnAddDrop.Unknown)
                            return this;
                        break;
                    case AlterColumnType.DataType:
                        // Data-type layout: Identifier, DataType, AlterColumnCollation,
                        // AlterColumnNull, DataMaskingAlter. The collation and null nodes are
                        // present even when they are empty.
                        antlr.collections.AST dataType = getFirstChild().getNextSibling();
                        if (dataType == null)
                            return this;

                        antlr.collections.AST collation = getFirstChild().getNextSibling().getNextSibling();
                        if (collation == null)
                            return this;

                        antlr.collections.AST nullability = getFirstChild().getNextSibling().getNextSibling().getNextSibling();
                        if (nullability == null)
                            return this;

                        antlr.collections.AST end = nullability.getNextSibling();
                        if (end == null)
                            return this;

                        // A sixth child fails the check.
                        if (end.getNextSibling() != null)
                            return this;

                        if (dataType.Type != StructureParserTokenTypes.DataType)
                            return this;

                        if (collation.Type != StructureParserTokenTypes.AlterColumnCollation)
                            return this;

                        if (nullability.Type != StructureParserTokenTypes.AlterColumnNull)
                            return this;

                        if (end.Type != StructureParserTokenTypes.DataMaskingAlter)
                            return this;
                        
                        if (this.Nullability == Nullability.Unknown)
                            return this;
                        break;
                    default:
                        return this;
                }
            }

            return result;
        }

        /// <summary>
        /// Quotes are removed from the identifier, so a quoted column name gives the bare name.
        /// </summary>
        public string ColumnIdentifier { get { return Name.RemoveQuotesFromIdentifier(getFirstChild().getText()); } }

        public AlterColumnType AlterationType
        {
            get
            {
                switch (getFirstChild().getNextSibling().Type)
                {
                    // Both a data-type node and a masking node in second place count as the
                    // DataType alteration.
                    case StructureParserTokenTypes.DataType:
                    case StructureParserTokenTypes.DataMaskingAlter:
                        return AlterColumnType.DataType;
                    case StructureParserTokenTypes.AlterColumnAdd:
                        return AlterColumnType.Add;
                    case StructureParserTokenTypes.AlterColumnDrop:
                        return AlterColumnType.Drop;
                    default:
                        return AlterColumnType.Unknown;
                }
            }
        }

        public AlterColumnAddDrop AddDropWhat
        {
            get
            {
                switch (this.AlterationType)
                {
                    case AlterColumnType.Add:
                    case AlterColumnType.Drop:
                        // The target is the first child of the ADD or DROP node. For example, a
                        // SPARSE token there gives Sparse.
                        antlr.collections.AST startNode = getFirstChild().getNextSibling();
                        switch (startNode.getFirstChild().Type)
                        {
                            case StructureParserTokenTypes.ROWGUIDCOL:
                                return AlterColumnAddDrop.RowGuidCol;
                            case StructureParserTokenTypes.NotForReplication:
                                return AlterColumnAddDrop.NotForReplication;
                            case StructureParserTokenTypes.SPARSE:
                                return AlterColumnAddDrop.Sparse;
                            // Any Keyword token maps to Persisted, so no other keyword is told
                            // apart here.
                            case StructureParserTokenTypes.Keyword:
                                return AlterColumnAddDrop.Persisted;
                            case StructureParserTokenTypes.DataMaskingAdd:
                            case StructureParserTokenTypes.DataMaskingDrop:
                                return AlterColumnAddDrop.DataMask;
                            case StructureParserTokenTypes.HIDDEN:
                                return AlterColumnAddDrop.Hidden;
                            default:
                                return AlterColumnAddDrop.Unknown;
                        }
                    default:
                        // Data-type alterations have no ADD or DROP target, so asking for one
                        // throws.
                        throw new InvalidOperationException("Tried to call AddDropWhat on a ALTER COLUMN command that is does not specify ADD or DROP");
                }
            }
        }

        public DataTypeSyntax.DataType DataType
        {
            get
            {
                if (this.AlterationType != AlterColumnType.DataType)
                    throw new InvalidOperationException("Tried to get the data type for an add or drop alteration");
                // The second child is cast directly to DataType.
                return (DataTypeSyntax.DataType)getFirstChild().getNextSibling();
            }
        }

        public string Collation
        {
            get
            {
                if (this.AlterationType != AlterColumnType.DataType)
                    throw new InvalidOperationException("Tried to get the collation for an add or drop alteration");
                // An empty collation node means no COLLATE was given, and the result is null.
                Element collateName = (Element)getFirstChild().getNextSibling().getNextSibling().getFirstChild();
                if (collateName == null) return null;
                return Name.RemoveQuotesFromIdentifier(collateName.getText());
            }
        }

        public Nullability Nullability
        {
            get
            {
                if (this.AlterationType != AlterColumnType.DataType)
                    throw new InvalidOperationException("Tried to get the nullability for an add or drop alteration");
                var nullability = getFirstChild().getNextSibling().getNextSibling().getNextSibling().getFirstChild();
                // An empty AlterColumnNull node means no NULL or NOT NULL was written.
                if (nullability == null)
                    return Nullability.NotSpecified;

                switch (nullability.Type)
                {
                    case StructureParserTokenTypes.NotNull:
                        return Nullability.NotNull;
                    case StructureParserTokenTypes.NULL:
                        return Nullability.Null;
                    default:
                        // Any other token under the null node is reported as Ambiguous rather than
                        // Unknown.
                        return Nullability.Ambiguous;
                }
            }
        }
    }
}
