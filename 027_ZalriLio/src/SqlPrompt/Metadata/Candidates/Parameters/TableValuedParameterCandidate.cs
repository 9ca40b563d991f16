/*
 * Models a table-valued parameter that also acts as a table candidate. It holds columns added
 * through AddColumn and completes as a table variable. Foreign keys, indexes, statistics, triggers
 * and constraints passed to it are discarded, so it reports no foreign keys and no triggers. Its
 * size is one shared nested object with every dimension set to -1. Equality and hashing match the
 * scalar parameter class: name and object type only.
 */
namespace ZalriLio.SqlPrompt.Metadata.Candidates.Parameters
{
    using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
    using ZalriLio.SqlPrompt.Metadata.CompletionFragment;
    using ZalriLio.SqlPrompt.Metadata.Engine;
    using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
    using ZalriLio.SqlPrompt.Metadata.ResourceCache;
    using ZalriLio.SQLPrompt.Utilities;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public class TableValuedParameterCandidate : DbObjectBase, IParameterCandidate, ITableCandidate
    {
        private readonly List<IColumnCandidate> m_Columns;
        private readonly IDataType m_DataType;
        private readonly IParameterHolder m_Owner;

        public TableValuedParameterCandidate(string name, IDataType datatype, IParameterHolder owner, int colOrder)
            : base(name)
        {
            m_DataType = datatype;
            m_Owner = owner;
            ParameterOrder = colOrder;
            m_Columns = new List<IColumnCandidate>();
        }

        public override SqlPromptObjectType ObjectType
        {
            get
            {
                // Derived from the data type, as in the scalar class, so a scalar data type here
                // would report ScalarParameter.
                if (DataType is IScalarDataType) return SqlPromptObjectType.ScalarParameter;
                else return SqlPromptObjectType.TableValuedParameter;
            }
        }

        public override System.Drawing.Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("VariableNormal");
        }

        /// <summary>
        /// This kind of parameter is never an output parameter, always defaults to "NULL" and is
        /// never parametrizable.
        /// </summary>
        public bool IsOutputParameter { get { return false; } }
        public int ParameterOrder { get; set; }

        public string Default
        {
            get { return "NULL"; }
        }

        public IDataType DataType
        {
            get { return m_DataType; }
        }

        public bool Parametrizable
        {
            get { return false; }
        }

        public override IDbObject Owner
        {
            get { return m_Owner as IDbObject; }
        }

        public string TypeName
        {
            get { return m_DataType.TypeName; }
        }

        public virtual IEnumerable<ICandidate> ParameterCandidates
        {
            get { return Enumerable.Empty<ICandidate>(); }
        }

        /// <summary>
        /// One static instance serves every table-valued parameter. Since any two
        /// TableValuedParameterSize objects compare equal, all these parameters report equal sizes.
        /// </summary>
        private static readonly TableValuedParameterSize s_TableValuedParameterSize = new TableValuedParameterSize();

        public IScalarDataTypeSize ScalarDataTypeSize => s_TableValuedParameterSize;

        private class TableValuedParameterSize : IScalarDataTypeSize
        {
            /// <summary>
            /// Length, precision and scale each report -1.
            /// </summary>
            public short Length => -1;
            public short Precision => -1;
            public short Scale => -1;

            public bool Equals(IScalarDataTypeSize other)
            {
                // Any TableValuedParameterSize equals any other, so the constant hash code 0 is
                // consistent with this equality.
                return other is TableValuedParameterSize;
            }

            public override bool Equals(object obj)
            {
                // Requires an exact runtime type match before delegating to the typed Equals.
                if (!(obj.GetType() == GetType())) return false;
                return Equals((IScalarDataTypeSize)obj);
            }

            public override int GetHashCode()
            {
                return 0;
            }
        }

        public IEnumerable<IColumnCandidate> Columns
        {
            get { return m_Columns; }
        }

        public void AddColumn(IColumnCandidate columnCandidate)
        {
            m_Columns.Add(columnCandidate);
        }

        public override IndexedCompletionFragment GetCompletionFragment(ICandidateCompleter completer, ICompletionContext context)
        {
            // Completes through the completer's table-variable path.
            return completer.CompleteTableVariable(this, context);
        }

        public IEnumerable<IForeignKey> ForeignKeys => Enumerable.Empty<IForeignKey>();
        public bool HasTriggers => false;
        /// <summary>
        /// These adders store nothing, so ForeignKeys stays empty and HasTriggers stays false
        /// whatever is added.
        /// </summary>
        public void AddForeignKey(IForeignKey foreignKey) { }
        public void AddIndex(IIndexCandidate indexCandidate) { }
        public void AddStatistic(IStatisticCandidate statisticCandidate) { }
        public void AddTrigger(ITriggerCandidate triggerCandidate) { }
        public void AddConstraint(IConstraintCandidate constraint) { }

        /// <summary>
        /// Compares by object type and name only, the same rule GetHashCode uses below.
        /// </summary>
        public override bool Equals(ICandidate other)
        {
            if (other == null) return false;
            if (ObjectType != other.ObjectType) return false;
            return Name == other.Name;
        }

        public override int GetHashCode()
        {
            int hash = (Name != null ? Name.GetHashCode() : 0);
            hash = (hash * 397) ^ ObjectType.GetHashCode();
            return hash;
        }
    }
}
