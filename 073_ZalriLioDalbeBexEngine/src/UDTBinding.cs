using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A rule or default bound to a user-defined type (sp_bindrule / sp_bindefault on a type).
    /// </summary>
    public sealed class UDTBinding : ICanExistenceCheck
    {
        private readonly UserDefinedType m_Type;
        private readonly string m_BoundObjectName;

        internal UDTBinding(UserDefinedType type, string boundObjectName)
        {
            m_Type = type;
            m_BoundObjectName = boundObjectName;
        }

        public UserDefinedType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// The rule or default, as written when it was bound.
        /// </summary>
        public string BoundObjectName
        {
            get { return m_BoundObjectName; }
        }

        /// <summary>
        /// The rule or default in the type's schema.
        /// </summary>
        public string FullyQualifiedBoundObjectName
        {
            get { return Utils.BuildFullyQualifiedName(m_Type.Owner, Utils.RetrieveNames(m_BoundObjectName).Last()); }
        }
    }

    /// <summary>
    /// Rule or default bindings of types, one per type and bound object.
    /// </summary>
    public sealed class UDTBindings : KeyedCollection<UDTBinding>
    {
        internal UDTBindings(bool caseSensitive)
            : base(caseSensitive)
        {
        }

        protected internal override string GetKey(UDTBinding value)
        {
            return value.Type.FullyQualifiedName + "\0" + value.BoundObjectName;
        }
    }
}
