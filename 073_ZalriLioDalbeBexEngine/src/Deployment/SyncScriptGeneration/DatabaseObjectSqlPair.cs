/*
 * Pairs one database object and its view-or-table parent with the SQL text and message produced
 * for it, and exposes them through the ObjectSqlPair overrides so script generation can handle it
 * like other object-SQL pairs.
 */
using System;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;
using ZalriLio.DalbeBex.Engine.Model;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.Shared.SQL;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal class DatabaseObjectSqlPair : ObjectSqlPair
	{
		
		private readonly IDatabaseObject m_DatabaseObject;
        private readonly ViewTableSuperClass m_Parent;

		public override Message Message { get; protected set; }

		public DatabaseObjectSqlPair(IDatabaseObject obj, ViewTableSuperClass parent, string sql, Message message)
		{
			Message = message;
			m_DatabaseObject = obj;
		    m_Parent = parent;
            Sql = sql;
		}

        public override ICanExistenceCheck Object
        {
            // The explicit cast throws InvalidCastException if the stored object does not
            // implement ICanExistenceCheck, and the constructor does not check this.
            get { return (ICanExistenceCheck)m_DatabaseObject; }
        }

        public override ViewTableSuperClass Parent
        {
            get { return m_Parent; }
        }
	}
}
