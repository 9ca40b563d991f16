using System;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Engine.Cache;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Instance of a 'column' belonging to a table, e.g. 'Field1' in:
    /// SELECT  [Field1]
    /// FROM    [dbo].[MyTable]
    /// </summary>
    public class ScriptedTableColumnCandidate : AbstractScriptedColumnCandidate, IColumnInfo, ISqlTypedInfo
    {
        /// <summary>
        /// Table we are from
        /// </summary>
        private ScriptedTableCandidate tableOwner;
        /// <summary>
        /// Null when built from an AST column definition; when set, the column's name and type
        /// details come from this candidate.
        /// </summary>
        private readonly ICandidate wrappedColumn;

        #region Constructor
        /// <summary>
        /// New column candidate for the given table at the given position
        /// </summary>
        /// <param name="engine">A candidate engine used to resolve table references while constructing candidates</param>
        /// <param name="astMap">Map of AST node to Script position for the table containing this column</param>
        /// <param name="columnDefinition">AST element describing column definition (column_def? or col_elt?)</param>
        internal ScriptedTableColumnCandidate(SqlPromptEngine engine, AstPositionMap astMap, Element columnDefinition, ScriptedTableCandidate owner)
            : base(engine, astMap, columnDefinition)
        {
            // Every table column must have an owner; the owner is checked after the base
            // constructor has run.
            this.setOwner(owner);
        }

        /// <summary>
        /// Create a new candidate for the given table, wrapping another candidate object
        /// </summary>
        /// <param name="owner">Parent table</param>
        /// <param name="wrappedColumn">Column to wrap</param>
        internal ScriptedTableColumnCandidate(ScriptedTableCandidate owner, ICandidate wrappedColumn)
        {
            this.setOwner(owner);
            // The message names ScriptedFunctionColumnCandidate although this is the table column
            // class.
            if (wrappedColumn == null) throw new ArgumentNullException("wrappedColumn", "Cannot create ScriptedFunctionColumnCandidate with null wrapped column.");
            this.wrappedColumn = wrappedColumn;
        }

        private void setOwner(ScriptedTableCandidate owner)
        {
            // Throws before the field is set, so a built instance always has an owner.
            if (owner == null) throw new ArgumentNullException("owner", "Cannot create ScriptedTableColumnCandidate with null owner.");
            this.tableOwner = owner;
        }
        #endregion Constructor

        /// <summary>
        /// True if we have some concept of the owning view/table, whether or not it has been aliased
        /// </summary>
        public override bool HasOwningViewTable
        {
            // The constructors reject a null owner, so this is always true for a built instance.
            get { return null != tableOwner; }
        }

        /// <summary>
        /// True if we have some concept of the owning view/table that has been aliased
        /// </summary>
        public override bool IsOwningViewTableAliased
        {
            get { return tableOwner != null && tableOwner.IsAlias; }
        }

        /// <summary>
        /// The name of the owning view/table
        /// </summary>
        public override string ViewTableName
        {
            get
            {
                if (tableOwner != null) return tableOwner.Name;
                return null;
            }
        }

        /// <summary>
        /// The owner of the owning view/table
        /// </summary>
        public override string ViewTableOwner
        {
            get
            {
                if (tableOwner != null) return tableOwner.Owner;
                return null;
            }
        }

        /// <summary>
        /// The qualified name of the owning view/table
        /// </summary>
        public override string QualifiedViewTableName
        {
            get
            {
                // With an owner the result is "[owner].[table]", e.g. "[dbo].[MyTable]"; without
                // one it is the bare name, unbracketed.
                if (tableOwner == null) return null;

                string viewTableOwner = ViewTableOwner;
                if (viewTableOwner != null)
                    return String.Format("[{0}].[{1}]", viewTableOwner, ViewTableName);

                return ViewTableName;
            }
        }

        public override string Name
        {
            get
            {
                // A wrapped column, for example from a SELECT INTO, supplies the name; otherwise
                // the base reads the AST.
                if (wrappedColumn != null) return wrappedColumn.Name;

                return base.Name;
            }
        }
        public override string CompletionName
        {
            get { return Name; }
        }
        public override string CompletionText
        {
            get { return Name; }
        }

        public override string ColumnName
        {
            get
            {
                // A wrapped candidate that is not an IColumnInfo falls back to the base class,
                // which the wrapping constructor never initialised from an AST.
                var ici = wrappedColumn as IColumnInfo;
                if (ici != null) return ici.ColumnName;

                return base.ColumnName;
            }
        }

        public override bool IsTypeKnown
        {
            get
            {
                var ici = wrappedColumn as IColumnInfo;
                if (ici != null) return ici.IsTypeKnown;

                return base.IsTypeKnown;
            }
        }

        public override string TypeString
        {
            get
            {
                var ici = wrappedColumn as IColumnInfo;
                if (ici != null) return ici.TypeString;

                return base.TypeString;
            }
        }

        public override bool IsComputed
        {
            get
            {
                var ici = wrappedColumn as IColumnInfo;
                if (ici != null) return ici.IsComputed;

                return base.IsComputed;
            }
        }

        public override string ComputedText
        {
            get
            {
                var ici = wrappedColumn as IColumnInfo;
                if (ici != null) return ici.ComputedText;

                return base.ComputedText;
            }
        }

        public override bool IsPrimaryKeyColumn()
        {
            var ici = wrappedColumn as IColumnInfo;
            if (ici != null) return ici.IsPrimaryKeyColumn();

            return base.IsPrimaryKeyColumn();
        }

        public override bool IsForeignKeyColumn()
        {
            var ici = wrappedColumn as IColumnInfo;
            if (ici != null) return ici.IsForeignKeyColumn();

            return base.IsForeignKeyColumn();
        }

        public override bool HasDalbeBexField
        {
            get
            {
                var ici = wrappedColumn as IColumnInfo;
                if (ici != null) return ici.HasDalbeBexField;

                return base.HasDalbeBexField;
            }
        }

        public override Field DalbeBexField
        {
            get
            {
                var ici = wrappedColumn as IColumnInfo;
                if (ici != null) return ici.DalbeBexField;

                return base.DalbeBexField;
            }
        }
    }
}
