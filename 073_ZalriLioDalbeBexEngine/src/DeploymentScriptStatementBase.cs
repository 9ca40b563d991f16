/*
 * Base for deployment script statements that fixes batch kind, object kind and optional options at
 * construction and leaves SQL text to subclasses via a generator. Equality and hashing use only
 * the two kinds, never the options.
 */
using ZalriLio.DalbeBex.Engine.Deployment;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;

namespace ZalriLio.DalbeBex.Engine
{
    internal abstract class DeploymentScriptStatementBase : IDeploymentScriptStatement
    {
        private readonly BatchType m_BatchType;
        private readonly ObjectType m_ObjectType;
        private readonly Options? m_Options;

        /// <summary>
        /// Each subclass returns its own SQL text from the given generator.
        /// </summary>
        public abstract string Accept(ISqlGenerator visitor);

        protected DeploymentScriptStatementBase(BatchType batchType, ObjectType objectType, Options? options = null)
        {
            m_BatchType = batchType;
            m_ObjectType = objectType;
            m_Options = options;
        }

        public BatchType BatchType
        {
            get { return m_BatchType; }
        }

        public ObjectType ObjectType
        {
            get { return m_ObjectType; }
        }

        public virtual SqlSetOptions RequiredSqlSetOptions
        {
            // Returns a new default instance on every read; subclasses override to require
            // settings.
            get{ return new SqlSetOptions();}
        }

        public Options? Options
        {
            get { return m_Options; }
        }

        /// <summary>
        /// Checks neither options nor runtime type, so different subclasses with equal kinds match
        /// here.
        /// </summary>
        public bool Equals(IDeploymentScriptStatement other)
        {
            if (other == null)
                return false;

            return m_BatchType == other.BatchType && m_ObjectType == other.ObjectType;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Unlike the interface overload, this one also requires the same runtime type.
            if (obj.GetType() != GetType())
                return false;

            return Equals((DeploymentScriptStatementBase) obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 keeps swapped pairs apart: (1,2) gives 397^2=399, (2,1) gives
            // 794^1=795.
            return ((int) m_BatchType * 397) ^ ((int) m_ObjectType);
        }
    }
}
