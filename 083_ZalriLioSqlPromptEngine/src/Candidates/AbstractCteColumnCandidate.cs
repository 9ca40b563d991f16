/*
 * Base for completion candidates that are columns of a CTE. Subclasses supply the name, type and
 * DalbeBex field, and this class answers the rest. The column reports no owner of its own, while
 * its owning view or table data is forwarded from the CTE candidate given at construction. The key
 * and computed members are fixed at false or null.
 */
using System;

using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public abstract class AbstractCteColumnCandidate : AbstractCandidate, IColumnInfo, ISqlTypedInfo
    {
        /// <summary>
        /// Required: the constructor throws on null, so every forwarded property can read it
        /// without a check.
        /// </summary>
        private readonly CteCandidate m_OwningCteCandidate;

        internal AbstractCteColumnCandidate(CteCandidate owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner", "Cannot create column candidate for CTE with a null owning CTE candidate.");
            }
            m_OwningCteCandidate = owner;
        }

        public abstract string ColumnName { get; }
        public abstract bool IsTypeKnown { get; }
        public abstract string TypeString { get; }
        public abstract bool HasDalbeBexField { get; }
        public abstract Field DalbeBexField { get; }



        #region implements IColumnInfo

        public override string Name
        {
            get { return ColumnName; }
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
            get { return ColumnName; }
        }

        public override string CompletionText
        {
            get { return ColumnName; }
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Column; }
        }

        public override bool IsSystemObject
        {
            get { return false; }
        }

        public bool HasOwningViewTable
        {
            get { return true; }
        }

        /// <summary>
        /// Follows the CTE candidate's alias flag on each call.
        /// </summary>
        public bool IsOwningViewTableAliased
        {
            get { return m_OwningCteCandidate.IsAlias; }
        }

        public string ViewTableName
        {
            get { return m_OwningCteCandidate.Name; }
        }

        public string ViewTableOwner
        {
            get { return m_OwningCteCandidate.Owner; }
        }

        /// <summary>
        /// Adds brackets only when the CTE has an owner. Example: owner "dbo" and name "Recent"
        /// give "[dbo].[Recent]"; with no owner the result is the plain "Recent". The test uses
        /// HasOwner, not whether ViewTableOwner is null.
        /// </summary>
        public string QualifiedViewTableName
        {
            get
            {
                if (!m_OwningCteCandidate.HasOwner)
                {
                    return ViewTableName;
                }
                else
                {
                    return string.Format("[{0}].[{1}]", ViewTableOwner, ViewTableName);
                }
            }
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
        #endregion
    }
}
