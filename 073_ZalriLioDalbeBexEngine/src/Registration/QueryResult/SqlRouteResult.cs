/*
 * Holds one route row: owner, id, name, remote service name, address, optional lifetime, mirror
 * address and broker instance. CreateFrom passes QueryResult.CreateFrom a lambda that reads each
 * column by name.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlRouteResult
	{
		private string _brokerInstance;
		private string _mirrorAddress;
		/// <summary>
		/// _lifetime is nullable, so a route can carry no lifetime value at all.
		/// </summary>
		private System.DateTime? _lifetime;
		private string _address;
		private string _remoteServiceName;
		private string _name;
		private int _id;
		private string _owner;

		public string BrokerInstance
		{
			get { return _brokerInstance; }
			set { _brokerInstance = value; }
		}

		public string MirrorAddress
		{
			get { return _mirrorAddress; }
			set { _mirrorAddress = value; }
		}

		public System.DateTime? Lifetime
		{
			get { return _lifetime; }
			set { _lifetime = value; }
		}

		public string Address
		{
			get { return _address; }
			set { _address = value; }
		}

		public string RemoteServiceName
		{
			get { return _remoteServiceName; }
			set { _remoteServiceName = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		internal static IEnumerable<SqlRouteResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Lifetime uses as DateTime?, which gives null for DBNull or for anything that is not
			// a boxed DateTime, and the value otherwise. The strings use as string the same way,
			// while ID is unboxed and throws InvalidCastException unless id holds an int.
			return QueryResult.CreateFrom<SqlRouteResult>(
				status,
				resultSet,
				r =>
				      new SqlRouteResult
				      {
				                           Owner = r["owner"] as string,
				                           ID = (int) r["id"],
				                           Name = r["name"] as string,
				                           RemoteServiceName = r["remote_service_name"] as string,
				                           Address = r["address"] as string,
				                           Lifetime = r["lifetime"] as System.DateTime?,
				                           MirrorAddress = r["mirror_address"] as string,
				                           BrokerInstance = r["broker_instance"] as string
				      });
		}
	}
}
