/*
 * Models a parameter of a parameter holder, with a data type, output flag, size and position. The
 * object type, the default and parametrizability all depend on whether the data type implements
 * IScalarDataType. Equality and hashing use only the name and the object type, so parameters with
 * the same name on different owners compare equal. Subclasses replace Default and
 * ParameterCandidates.
 */
namespace ZalriLio.SqlPrompt.Metadata.Candidates.Parameters
{
    using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
    using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
    using ZalriLio.SqlPrompt.Metadata.ResourceCache;
    using ZalriLio.SQLPrompt.Utilities;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;

    public class ScalarParameterCandidate : DbObjectBase, IParameterCandidate, IScalar
    {
        private readonly IDataType m_DataType;
        private readonly IParameterHolder m_Owner;

        public ScalarParameterCandidate(string name, IDataType datatype, IParameterHolder owner, bool isOutput, IScalarDataTypeSize scalarDataTypeSize, int colOrder)
            : base(name)
        {
            m_DataType = datatype;
            m_Owner = owner;
            IsOutputParameter = isOutput;
            ScalarDataTypeSize = scalarDataTypeSize;
            ParameterOrder = colOrder;
        }

        public override SqlPromptObjectType ObjectType
        {
            get
            {
                // Any data type that does not implement IScalarDataType makes this candidate
                // report TableValuedParameter.
                if (DataType is IScalarDataType) return SqlPromptObjectType.ScalarParameter;
                else return SqlPromptObjectType.TableValuedParameter;
            }
        }

        public override System.Drawing.Image GetImage()
        {
            return ResourceCache<Icons>.GetBitmap("VariableNormal");
        }

        public bool IsOutputParameter { get; }
        public int ParameterOrder { get; set; }

        public virtual string Default
        {
            // Non-scalar data types fall back to the literal "NULL".
            get { return m_DataType is IScalarDataType ? ((IScalarDataType)m_DataType).ParameterDefault : "NULL"; }
        }

        public IDataType DataType
        {
            get { return m_DataType; }
        }

        public IScalarDataTypeSize ScalarDataTypeSize { get; }

        /// <summary>
        /// The explicit IScalar view returns null for a non-scalar type, while the public DataType
        /// returns it unchanged.
        /// </summary>
        IScalarDataType IScalar.DataType
        {
            get { return m_DataType as IScalarDataType; }
        }

        public bool Parametrizable
        {
            get { return m_DataType is IScalarDataType && ((IScalarDataType)m_DataType).Parametrizable; }
        }

        public override IDbObject Owner
        {
            // Null when the holder is not an IDbObject.
            get { return m_Owner as IDbObject; }
        }

        public string TypeName
        {
            get { return m_DataType.TypeName;  }
        }

        public virtual IEnumerable<ICandidate> ParameterCandidates
        {
            get { return Enumerable.Empty<ICandidate>();  }
        }

        public override bool Equals(ICandidate other)
        {
            if (other == null) return false;
            if (ObjectType != other.ObjectType) return false;
            return Name == other.Name;
        }

        public override int GetHashCode()
        {
            // Example: a null name starts the hash at 0, giving 0 XOR the object type's hash.
            // Matches Equals, which also compares only name and type.
            int hash = (Name != null ? Name.GetHashCode() : 0);
            hash = (hash * 397) ^ ObjectType.GetHashCode();
            return hash;
        }
    }
}
