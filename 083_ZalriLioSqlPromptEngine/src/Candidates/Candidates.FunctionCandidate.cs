/*
 * Models one return column of a function as a completion candidate by wrapping a SQLDOM Field
 * together with its owning FunctionCandidate. Name, type and computed details come from the field.
 * System status, alias flag, table name, owner and qualified name are read from the owner on each
 * call, so the column follows the owner's current state. Both references are required at
 * construction and are assigned nowhere else.
 */
using System;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlPrompt.Engine.Completion;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    #region FunctionColumnCandidate

    /// <summary>
    /// Model items for a function/proc return column in this instance a Function but could be proc
    /// These columns are modelled as being owned by the FunctionCandidate - they are owned by the SQLDOM model Function Candidate
    /// </summary>
    public class FunctionColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
    {
        private FunctionCandidate _owner;
        private Field _wrappedField;

        /// <summary>
        /// Both arguments must be non-null, which lets the getters below dereference _owner and
        /// _wrappedField without further guards.
        /// </summary>
        internal FunctionColumnCandidate(FunctionCandidate owner, Field wrappedField)
        {
            if (owner == null)
                throw new ArgumentNullException("owner", "Cannot create new FunctionColumnCandidate with null FunctionCandidate.");
            if (wrappedField == null)
                throw new ArgumentNullException("wrappedField", "Cannot create new FunctionColumnCandidate with null Field.");

            _owner = owner;
            _wrappedField = wrappedField;
        }

        public override string Name
        {
            // Name, ColumnName, CompletionName and CompletionText all resolve to the field's name.
            get { return _wrappedField.Name; }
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

        /// <summary>
        /// A column counts as a system object exactly when its owning function does.
        /// </summary>
        public override bool IsSystemObject
        {
            get { return _owner.IsSystemObject; }
        }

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
            get { return _owner.IsAlias; }
        }

        public string ViewTableName
        {
            get { return _owner.Name; }
        }

        public string ViewTableOwner
        {
            get { return _owner.Owner; }
        }

        /// <summary>
        /// Direct cast of the owner's Function to ScriptableDatabaseObject, which throws
        /// InvalidCastException if the function is of another type.
        /// </summary>
        public string QualifiedViewTableName
        {
            get { return ((ScriptableDatabaseObject)_owner.Function).FullyQualifiedName; }
        }

        public bool IsComputed
        {
            get { return _wrappedField.Computed; }
        }

        public string ComputedText
        {
            get { return _wrappedField.ComputedText; }
        }

        /// <summary>
        /// Function return columns report no key membership.
        /// </summary>
        public bool IsPrimaryKeyColumn()
        {
            return false;
        }

        public bool IsForeignKeyColumn()
        {
            return false;
        }

        /// <summary>
        /// True whenever construction succeeded, since the constructor rejects a null field.
        /// </summary>
        public bool HasDalbeBexField
        {
            get { return (null != _wrappedField); }
        }

        public Field DalbeBexField
        {
            get { return _wrappedField; }
        }

        /// <summary>
        /// Returns whether the the type information is known for this column.
        /// </summary>
        public bool IsTypeKnown
        {
            // The type counts as known whenever the field has a type name, so a null TypeName
            // makes this false.
            get { return null != TypeString; }
        }

        /// <summary>
        /// Gets the string representation for the type of this column.
        /// </summary>
        public string TypeString
        {
            get { return _wrappedField.TypeName; }
        }
    }

    #endregion
}
