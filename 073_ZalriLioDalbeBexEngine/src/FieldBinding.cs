using System.Linq;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Represents the binding of a field to an object outside the database.
    /// </summary>
    public sealed class FieldBinding : ICanExistenceCheck
    {
        private readonly IField m_Field;
        private readonly string m_BoundObjectName;
        /// <summary>
        /// Null when the two-argument constructor is used, so Text can be null.
        /// </summary>
        private readonly string m_Text;

        internal FieldBinding(IField field, string boundObjectName)
        {
            m_Field = field;
            m_BoundObjectName = boundObjectName;
        }

        internal FieldBinding(IField field, string boundObjectName, string text)
        {
            m_Field = field;
            m_BoundObjectName = boundObjectName;
            m_Text = text;
        }

        /// <summary>
        /// Only stored here; this class neither sets nor reads it.
        /// </summary>
        internal bool AlreadyBound { get; set; }

        /// <summary>
        /// The <see cref="IField"/> the field binding is attached to.
        /// </summary>
        public IField Field
        {
            get
            {
                return m_Field;
            }
        }

        /// <summary>
        /// The raw string that defines the binding.
        /// </summary>
        public string Text
        {
            get
            {
                return m_Text;
            }
        }

        /// <summary>
        /// The <see cref="Table"/> the field binding is defined on.
        /// </summary>
        public Table Table
        {
            get
            {
                return this.Field.Table;
            }
        }

        /// <summary>
        /// The name of the bound object, fully qualified with schema and base object name.
        /// </summary>
        public string FullyQualifiedBoundObjectName
        {
            get
            {
                // Only the last part of the stored name is kept and the schema is replaced by the
                // table's owner. For example, a bound name "x.y.Obj" on a table owned by "dbo"
                // yields the qualified form of dbo and Obj.
                return
                    Utils.BuildFullyQualifiedName(
                        this.Table.Owner,
                        Utils.RetrieveNames(m_BoundObjectName).Last());
            }
        }

        /// <summary>
        /// The name of the bound object, including schema and base object name.
        /// </summary>
        public string BoundObjectName
        {
            get
            {
                return m_BoundObjectName;
            }
        }
    }
}
