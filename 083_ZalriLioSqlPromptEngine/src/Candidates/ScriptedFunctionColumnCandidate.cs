using System;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Engine.Cache;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Instance of a 'column' belonging to a function, e.g. 'Field1' in:
    /// SELECT  [Field1]
    /// FROM    [dbo].[MyFunc]()
    /// </summary>
    public class ScriptedFunctionColumnCandidate : AbstractScriptedColumnCandidate, IColumnInfo, ISqlTypedInfo
    {
        /// <summary>
        /// Where we are from
        /// </summary>
        private ScriptedFunctionCandidate functionOwner;
        /// <summary>
        /// Null when built from an AST column definition; when set, the column's name and type
        /// details come from this candidate instead of the base class.
        /// </summary>
        private readonly ICandidate wrappedColumn;

        #region Constructor
        /// <summary>
        /// New column candidate for the given function at the given position
        /// </summary>
        /// <param name="engine">A candidate engine used to resolve table references while constructing candidates</param>
        /// <param name="astMap">Map of AST node to Script position for the function containing this column</param>
        /// <param name="columnDefinition">AST element describing column definition (column_def? or col_elt?)</param>
        internal ScriptedFunctionColumnCandidate(SqlPromptEngine engine, AstPositionMap astMap, Element columnDefinition, ScriptedFunctionCandidate owner)
            : base(engine, astMap, columnDefinition)
        {
            // Every column must have an owning function; the owner is checked after the base
            // constructor has already run.
            this.setOwner(owner);
        }

        /// <summary>
        /// Create a new candidate for the given function, wrapping another candidate object
        /// </summary>
        /// <param name="owner">Parent function</param>
        /// <param name="wrappedColumn">Column to wrap</param>
        internal ScriptedFunctionColumnCandidate(ScriptedFunctionCandidate owner, ICandidate wrappedColumn)
        {
            // The owner is checked before the wrapped column, so a call with both null reports the
            // missing owner.
            this.setOwner(owner);
            if (wrappedColumn == null) throw new ArgumentNullException("wrappedColumn", "Cannot create ScriptedFunctionColumnCandidate with null wrapped column.");
            this.wrappedColumn = wrappedColumn;
        }

        private void setOwner(ScriptedFunctionCandidate owner)
        {
            // The message names ScriptedTableColumnCandidate even though this is the function
            // column class.
            if (owner == null) throw new ArgumentNullException("owner", "Cannot create ScriptedTableColumnCandidate with null owner.");
            this.functionOwner = owner;
        }
        #endregion Constructor

        /// <summary>
        /// True if we have some concept of the owning view/table, whether or not it has been aliased
        /// </summary>
        public override bool HasOwningViewTable
        {
            // The constructors reject a null owner, so in practice this is always true.
            get { return null != functionOwner; }
        }

        /// <summary>
        /// True if we have some concept of the owning view/function that has been aliased
        /// </summary>
        public override bool IsOwningViewTableAliased
        {
            get { return functionOwner != null && functionOwner.IsAlias; }
        }

        /// <summary>
        /// The name of the owning view/function
        /// </summary>
        public override string ViewTableName
        {
            get
            {
                // Name and owner come from the function candidate, which may carry an alias.
                if (functionOwner != null) return functionOwner.Name;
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
                if (functionOwner != null) return functionOwner.Owner;
                return null;
            }
        }

        /// <summary>
        /// The qualified name of the owning view/function
        /// </summary>
        public override string QualifiedViewTableName
        {
            get
            {
                // With an owner the result is "[owner].[name]", e.g. "[dbo].[MyFunc]"; without one
                // it is the bare name, unbracketed.
                if (functionOwner == null) return null;

                string viewTableOwner = ViewTableOwner;
                if (viewTableOwner != null)
                    return String.Format("[{0}].[{1}]", viewTableOwner, ViewTableName);

                return ViewTableName;
            }
        }
        /// <summary>
        /// A wrapped column supplies the name; otherwise the base class reads it from the AST
        /// definition.
        /// </summary>
        public override string Name
        {
            get
            {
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
                // which was never given an AST definition by the wrapping constructor.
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
