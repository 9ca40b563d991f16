/*
 * Holds one remote service binding row, made up of the binding name, owner, remote user, remote
 * service name and anonymous flag, and filled by CreateFrom through QueryResult.CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlRemoteServiceBindingResult
	{
		private bool _isAnonymous;
		private string _remoteServiceName;
		private string _remoteUser;
		private string _owner;
		private string _name;

		public bool IsAnonymous
		{
			get { return _isAnonymous; }
			set { _isAnonymous = value; }
		}

		public string RemoteServiceName
		{
			get { return _remoteServiceName; }
			set { _remoteServiceName = value; }
		}

		public string RemoteUser
		{
			get { return _remoteUser; }
			set { _remoteUser = value; }
		}

		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		internal static IEnumerable<SqlRemoteServiceBindingResult> CreateFrom(
			ICancellationStatus status,
			DatabaseHelperResultSet resultSet)
		{
			// The four names use as string, so DBNull gives null; IsAnonymous is unboxed from
			// is_anonymous_on and throws InvalidCastException if that column is DBNull or not a
			// bool.
			return QueryResult.CreateFrom<SqlRemoteServiceBindingResult>(
				status,
				resultSet,
				r => new SqlRemoteServiceBindingResult
				     {
				                         Name = r["name"] as string,
				                         Owner = r["owner"] as string,
				                         RemoteUser = r["remote_user"] as string,
				                         RemoteServiceName = r["remote_service_name"] as string,
				                         IsAnonymous = (bool) r["is_anonymous_on"]
				     });
		}
	}
}
