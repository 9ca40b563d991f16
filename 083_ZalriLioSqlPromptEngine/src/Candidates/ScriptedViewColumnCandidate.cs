/*
 * One column of a view defined in the script, holding an explicit name from the view's column
 * list, a column derived from the view's query, or both. The name is the explicit name when
 * present, otherwise the derived column's name. Type, computed and schema-field details pass
 * through from the derived column when it implements IColumnInfo. Key flags are not derived; they
 * start false and are set from outside through the IColumnInfoPrivate setters.
 */
using System;

using ZalriLio.SqlPrompt.Engine.Script;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class ScriptedViewColumnCandidate : AbstractScriptedCandidate, IColumnInfo, ISqlTypedInfo, IColumnInfoPrivate
    {
        #region Private Fields

        /// <summary>
        /// At least one of these two is usable: the constructor rejects a missing derived column
        /// together with a null or empty explicit name.
        /// </summary>
        private readonly string explicitName;
        private readonly ICandidate wrappedColumn;
        /// <summary>
        /// The scripted view this column belongs to; supplies the table name and owner.
        /// </summary>
        private ScriptedViewCandidate owner;
        /// <summary>
        /// Both flags stay false until SetPrimaryKeyColumn or SetForeignKeyColumn is called.
        /// </summary>
        private bool isPKColumn;
        private bool isFKColumn;

        #endregion

        #region Internal Constructors

        internal ScriptedViewColumnCandidate(ScriptedViewCandidate owner,
                                             ICandidate wrappedColumn,
                                             string explicitName)
        {
            if (owner == null)
                throw new ArgumentNullException("owner", "Cannot create new ScriptedViewColumnCandidate with null ScriptedViewCandidate.");
            // A missing derived column is allowed only with a non-empty explicit name, so Name
            // always has a source.
            if (wrappedColumn == null)
            {
                if (explicitName == null || explicitName.Length == 0)
                    throw new InvalidOperationException("Cannot create new ScriptedViewColumnCandidate with null wrapped column and null (or zero-length) explicit name - at least one of these must be non-null.");
            }

            this.owner = owner;
            this.wrappedColumn = wrappedColumn;
            this.explicitName = explicitName;
        }

        #endregion

        #region Public AbstractCandidate overrides

        public override string Name
        {
            get
            {
                // An empty explicit name counts as absent, falling back to the derived column's
                // name.
                if (this.explicitName != null &&
                    this.explicitName.Length > 0)
                {
                    return this.explicitName;
                }

                return wrappedColumn.Name;
            }
        }


        public override bool HasOwner
        {
            get { return false; }
        }


        public override string Owner
        {
            get { return null; }
        }

        public override string CompletionName
        {
            get { return Name; }
        }

        public override string CompletionText
        {
            get { return Name; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Column; }
        }


        public override bool IsSystemObject
        {
            get { return false; }
        }

        #endregion

        #region IColumnInfo Members

        public string ColumnName
        {
            get { return Name; }
        }


        public bool HasOwningViewTable
        {
            get { return true; }
        }


        public bool IsOwningViewTableAliased
        {
            // Always false; the owning view is reported as never aliased.
            get { return false; }
        }


        public string ViewTableName
        {
            get { return owner.Name; }
        }


        public string ViewTableOwner
        {
            get { return owner.Owner; }
        }


        public string QualifiedViewTableName
        {
            get
            {
                // Built from the view's owner and name with the two leading name parts left null,
                // and rendered by QualifiedName.ToString.
                return new QualifiedName(
                    (string) null,
                    (string) null,
                    this.ViewTableOwner,
                    this.ViewTableName).ToString();
            }
        }


        public bool IsComputed
        {
            // False when there is no derived column or it carries no column details, as for a
            // column known only by its explicit name.
            get { return wrappedColumn is IColumnInfo && ((IColumnInfo) wrappedColumn).IsComputed; }
        }


        public string ComputedText
        {
            get
            {
                IColumnInfo columnInfo = wrappedColumn as IColumnInfo;

                if (columnInfo != null)
                    return columnInfo.ComputedText;

                return null;
            }
        }


        public bool IsPrimaryKeyColumn()
        {
            return isPKColumn;
        }


        public bool IsForeignKeyColumn()
        {
            return isFKColumn;
        }


        public bool HasDalbeBexField
        {
            get { return wrappedColumn is IColumnInfo && ((IColumnInfo) wrappedColumn).HasDalbeBexField; }
        }


        public Field DalbeBexField
        {
            get
            {
                IColumnInfo columnInfo = wrappedColumn as IColumnInfo;

                if (columnInfo != null)
                    return columnInfo.DalbeBexField;

                return null;
            }
        }


        #endregion

        #region IColumnInfo Members


        public bool IsTypeKnown
        {
            // Type is known only through a derived IColumnInfo; a column with just an explicit
            // name reports unknown, and TypeString is then null.
            get { return wrappedColumn is IColumnInfo && ((IColumnInfo) wrappedColumn).IsTypeKnown; }
        }


        public string TypeString
        {
            get
            {
                IColumnInfo columnInfo = wrappedColumn as IColumnInfo;

                if (columnInfo != null)
                {
                    return columnInfo.TypeString;
                }

                return null;
            }
        }
        #endregion

        #region IColumnInfoPrivate Members

        /// <summary>
        /// Only changes the stored flag returned by IsPrimaryKeyColumn; no other state is checked
        /// or updated.
        /// </summary>
        public void SetPrimaryKeyColumn(bool isPkColumn)
        {
            this.isPKColumn = isPkColumn;
        }

        #region IColumnInfoPrivate Members


        public void SetForeignKeyColumn(bool isFkColumn)
        {
            this.isFKColumn = isFkColumn;
        }
        #endregion


        #endregion
    }
}
