/*
 * Holds one role row with its name, application-role flag, default schema and owner, built per row
 * by CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlRoleResult
	{
		private string _owner;
		private string _defaultSchemaName;
		private bool _isAppRole;
		private string _name;

		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public string DefaultSchemaName
		{
			get { return _defaultSchemaName; }
			set { _defaultSchemaName = value; }
		}

		public bool IsAppRole
		{
			get { return _isAppRole; }
			set { _isAppRole = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		internal static IEnumerable<SqlRoleResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// defaultSchemaName and owner are read only when HasColumn finds them, so the same
			// mapping works on a result set that lacks either column and leaves that property
			// null; isapprole has no such guard and must be a boxed bool.
			return QueryResult.CreateFrom<SqlRoleResult>(
				status,
				resultSet,
				r =>   new SqlRoleResult
				       {
				                           Name = r["name"] as string,
				                           IsAppRole = (bool) r["isapprole"],
										   DefaultSchemaName = r.HasColumn("defaultSchemaName") ? r["defaultSchemaName"] as string : null,
										   Owner = r.HasColumn("owner") ? r["owner"] as string : null
				       });
		}
	}
}
