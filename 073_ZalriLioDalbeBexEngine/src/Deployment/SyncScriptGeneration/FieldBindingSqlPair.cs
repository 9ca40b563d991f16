/*
 * Pairs the SQL for a field binding with a message and the table that owns the binding, exposing
 * the binding as the checked object and the table as its parent.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal class FieldBindingSqlPair : ObjectSqlPair
	{
		private readonly FieldBinding m_FieldBinding;
		private readonly Table m_Table;

		public override Message Message { get; protected set; }

		public FieldBindingSqlPair(FieldBinding fieldBinding, Table table, string sql, Message message)
		{
			Message = message;
			m_FieldBinding = fieldBinding;
			m_Table = table;
			Sql = sql;
		}

		public override ICanExistenceCheck Object
		{
			get { return m_FieldBinding; }
		}

		public override ViewTableSuperClass Parent
		{
			get { return m_Table; }
		}
	}
}
