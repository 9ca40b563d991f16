/*
 * A fixed column of a queue, described only by a name and a data type string given at
 * construction. It has no owning table or view and no schema Field, is never computed and is never
 * a key. Its type is always reported as known. Both constructor arguments must be non-null; empty
 * strings are accepted.
 */
using System;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class QueueColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
    {
        private string columnName;
        private string dataType;

        internal QueueColumnCandidate(string columnName, string dataType)
        {
            if (columnName == null)
                throw new ArgumentNullException("Cannot create queue column with null columnName.");

            if (dataType == null)
                throw new ArgumentNullException("Cannot create queue column with null data type.");

            this.columnName = columnName;
            this.dataType = dataType;
        }

        #region AbstractCandidate overrides

        public override string Name
        {
            get { return columnName; }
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

        #region IColumnInfo

        public string ColumnName
        {
            get { return Name; }
        }

        /// <summary>
        /// Queue columns report no owning view or table, so the table name members below return
        /// null.
        /// </summary>
        public bool HasOwningViewTable
        {
            get { return false; }
        }

        public bool IsOwningViewTableAliased
        {
            get { return false; }
        }

        public string ViewTableName
        {
            get { return null; }
        }

        public string ViewTableOwner
        {
            get { return null; }
        }

        public string QualifiedViewTableName
        {
            get { return null; }
        }

        /// <summary>
        /// Always true because the constructor rejects a null data type; an empty string would
        /// still count as known here.
        /// </summary>
        public bool IsTypeKnown
        {
            get { return true; }
        }


        public string TypeString
        {
            get { return dataType; }
        }


        public bool IsComputed
        {
            get { return false; }
        }


        public string ComputedText
        {
            get { return null; }
        }


        public bool IsPrimaryKeyColumn()
        {
            return false;
        }


        public bool IsForeignKeyColumn()
        {
            return false;
        }


        /// <summary>
        /// Matches DalbeBexField, which always returns null.
        /// </summary>
        public bool HasDalbeBexField
        {
            get { return false; }
        }


        public Field DalbeBexField
        {
            get { return null; }
        }

        #endregion
    }
}
