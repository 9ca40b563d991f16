/*
 * Holds one row that joins a search property list with one of its properties: the list id, name
 * and owner, then the property's name, set GUID, id in set, description and internal id.
 * CreateFrom maps each row through QueryResult.CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlSearchPropertyListResult
	{
		/// <summary>
		/// The property-level ids and the GUID are nullable, so each can hold no value, while
		/// _propertyListID is a plain int that always holds one.
		/// </summary>
		private int? _propertyInternalID;
		private string _propertyDescription;
		private int? _propertyIDInSet;
		private System.Guid? _propertySetGuid;
		private string _propertyName;
		private string _propertyListOwner;
		private string _propertyListName;
		private int _propertyListID;

		public int? PropertyInternalID
		{
			get { return _propertyInternalID; }
			set { _propertyInternalID = value; }
		}

		public string PropertyDescription
		{
			get { return _propertyDescription; }
			set { _propertyDescription = value; }
		}

		public int? PropertyIDInSet
		{
			get { return _propertyIDInSet; }
			set { _propertyIDInSet = value; }
		}

		public System.Guid? PropertySetGuid
		{
			get { return _propertySetGuid; }
			set { _propertySetGuid = value; }
		}

		public string PropertyName
		{
			get { return _propertyName; }
			set { _propertyName = value; }
		}

		public string PropertyListOwner
		{
			get { return _propertyListOwner; }
			set { _propertyListOwner = value; }
		}

		public string PropertyListName
		{
			get { return _propertyListName; }
			set { _propertyListName = value; }
		}

		public int PropertyListID
		{
			get { return _propertyListID; }
			set { _propertyListID = value; }
		}

		internal static IEnumerable<SqlSearchPropertyListResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// PropertyIDInSet and PropertyInternalID test for DBNull first and only then unbox to
			// int?. For example, DBNull gives null and a boxed 3 gives 3, while a value of any
			// other type throws InvalidCastException. PropertySetGuid uses GetSafeValue<Guid?>,
			// and PropertyListID uses a plain unboxing cast that requires an int.
			return QueryResult.CreateFrom<SqlSearchPropertyListResult>(
				status,
				resultSet,
				r => new SqlSearchPropertyListResult
				     {
				                         PropertyListID = (int) r["PropertyListID"],
				                         PropertyListName = r["PropertyListName"] as string,
				                         PropertyListOwner = r["PropertyListOwner"] as string,
				                         PropertyName = r["PropertyName"] as string,
				                         PropertySetGuid = r.GetSafeValue<System.Guid?>("PropertySetGuid"),
				                         PropertyIDInSet = r["PropertyIDInSet"] is System.DBNull ? default(int?) : (int?) r["PropertyIDInSet"],
				                         PropertyDescription = r["PropertyDescription"] as string,
				                         PropertyInternalID = r["PropertyInternalID"] is System.DBNull ? default(int?) : (int?) r["PropertyInternalID"]
				     });
		}
	}
}
