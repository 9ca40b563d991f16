/*
 * Bundles a database object with the SQL generated for it, the view or table it belongs to, and a
 * message. The object is exposed to callers only through the base class's existence-check type.
 */
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.DalbeBex.Engine.Interfaces;

namespace ZalriLio.DalbeBex.Engine
{
    internal class DatabaseObjectSqlPair : ObjectSqlPair
    {
        private readonly IDatabaseObject m_DatabaseObject;
        private readonly ViewTableSuperClass m_Parent;

        /// <summary>
        /// Everything is set once here; only Message has a protected setter, so subclasses could
        /// replace it later.
        /// </summary>
        public DatabaseObjectSqlPair(IDatabaseObject obj, ViewTableSuperClass parent, string sql, Message message)
        {
            Message = message;
            m_DatabaseObject = obj;
            m_Parent = parent;
            Sql = sql;
        }

        public override ICanExistenceCheck Object => m_DatabaseObject;

        public override ViewTableSuperClass Parent => m_Parent;

        public override Message Message { get; protected set; }
    }
}
