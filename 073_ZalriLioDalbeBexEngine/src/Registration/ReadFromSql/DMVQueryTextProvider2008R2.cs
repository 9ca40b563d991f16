/*
 * Supplies the SQL text that reads Service Broker queue settings from catalog views, overriding
 * the inherited queue query so each row also carries the poison-message flag and the queue's
 * filegroup.
 */
using System.Data.SqlClient;
using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSql
{
	internal class DMVQueryTextProvider2008R2 : DMVQueryTextProvider2008
	{
		public override string GetSqlQueueScript()
		{
			// The inner joins go through the queue's internal table and its heap or clustered
			// index (index_id below 2) to reach the filegroup, so a queue lacking those rows is
			// left out; execute_as_principal_id -2 becomes execute_as_owner 1, any other value 0.
			return
			@"
SELECT q.name AS name, 
q.object_id,
qs.name AS schemaname,
p.name AS owner, 
max_readers, 
activation_procedure, 
p2.name AS execute_as, 
CONVERT(bit, CASE WHEN execute_as_principal_id = -2 THEN 1 ELSE 0 END) AS execute_as_owner,
is_activation_enabled, 
is_receive_enabled, 
is_enqueue_enabled, 
is_retention_enabled,
is_poison_message_handling_enabled,
fg.name AS [FileGroup]
FROM sys.service_queues q WITH (NOLOCK)
LEFT JOIN sys.schemas qs WITH (NOLOCK) ON q.schema_id=qs.schema_id
LEFT JOIN sys.database_principals p WITH (NOLOCK) on p.principal_id=q.principal_id
LEFT JOIN sys.database_principals p2 WITH (NOLOCK) on p2.principal_id=q.execute_as_principal_id
INNER JOIN sys.internal_tables AS it  WITH (NOLOCK) ON q.object_id = it.parent_object_id
INNER JOIN sys.indexes AS ind  WITH (NOLOCK) ON ind.object_id = it.object_id AND ind.index_id < 2
INNER JOIN sys.filegroups AS fg  WITH (NOLOCK) ON fg.data_space_id = ind.data_space_id
";
		}
	}
}
