/*
 * Holds the settings of one queue read from a result set: owner, schema, name and object id,
 * execution context, the enqueue, receive, retention, activation and poison-message flags, reader
 * limit, file group and activation procedure. CreateFrom gives QueryResult.CreateFrom a lambda
 * that maps a row's columns onto a new instance, mostly through direct indexer reads and casts.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlQueueResult
	{
		private string _activationProcedure;
		private string _fileGroup;
		/// <summary>
		/// _maxReaders is a short; CreateFrom fills it with Convert.ToInt16, so the column may come
		/// back as any numeric type whose value fits in -32768..32767.
		/// </summary>
		private short _maxReaders;
		private bool _isRetentionEnabled;
		private bool _isReceiveEnabled;
		private bool _isEnqueueEnabled;
		private bool _isActivationEnabled;
		private bool _isPoisonMessageHandlingEnabled;
		private bool _executeAsOwner;
		private string _executeAs;
		private int _id;
		private string _name;
		private string _schemaName;
		private string _owner;

		public string ActivationProcedure
		{
			get { return _activationProcedure; }
			set { _activationProcedure = value; }
		}

		public string FileGroup
		{
			get { return _fileGroup; }
			set { _fileGroup = value; }
		}

		public short MaxReaders
		{
			get { return _maxReaders; }
			set { _maxReaders = value; }
		}

		public bool IsRetentionEnabled
		{
			get { return _isRetentionEnabled; }
			set { _isRetentionEnabled = value; }
		}

		public bool IsReceiveEnabled
		{
			get { return _isReceiveEnabled; }
			set { _isReceiveEnabled = value; }
		}

		public bool IsEnqueueEnabled
		{
			get { return _isEnqueueEnabled; }
			set { _isEnqueueEnabled = value; }
		}

		public bool IsActivationEnabled
		{
			get { return _isActivationEnabled; }
			set { _isActivationEnabled = value; }
		}

		public bool IsPoisonMessageHandlingEnabled
		{
			get { return _isPoisonMessageHandlingEnabled; }
			set { _isPoisonMessageHandlingEnabled = value; }
		}

		public bool ExecuteAsOwner
		{
			get { return _executeAsOwner; }
			set { _executeAsOwner = value; }
		}

		public string ExecuteAs
		{
			get { return _executeAs; }
			set { _executeAs = value; }
		}

		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string SchemaName
		{
			get { return _schemaName; }
			set { _schemaName = value; }
		}

		public string Owner
		{
			get { return _owner; }
			set { _owner = value; }
		}

		internal static IEnumerable<SqlQueueResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// Most flags use unboxing casts such as (bool)r["is_activation_enabled"], which throw
			// InvalidCastException if the value is DBNull or not a boxed bool, so those columns
			// must always be filled; only is_poison_message_handling_enabled goes through
			// GetSafeValue<bool>. ID needs a boxed int in object_id. Convert.ToInt16 turns, for
			// example, a boxed int 5 into 5 but throws OverflowException for 40000. The string
			// columns use as string and turn DBNull into null.
			return QueryResult.CreateFrom<SqlQueueResult>(
				status,
				resultSet,
				r => new SqlQueueResult
				     {
									     Owner = r["owner"] as string,
									     SchemaName = r["schemaname"] as string,
				                         Name = r["name"] as string,
				                         ID = (int)r["object_id"],
				                         ExecuteAs = r["execute_as"] as string,
				                         ExecuteAsOwner = (bool)r["execute_as_owner"],
				                         IsActivationEnabled = (bool)r["is_activation_enabled"],
				                         IsEnqueueEnabled = (bool)r["is_enqueue_enabled"],
				                         IsReceiveEnabled = (bool)r["is_receive_enabled"],
				                         IsRetentionEnabled = (bool)r["is_retention_enabled"],
				                         IsPoisonMessageHandlingEnabled = r.GetSafeValue<bool>("is_poison_message_handling_enabled"),
				                         MaxReaders = System.Convert.ToInt16(r["max_readers"]),
				                         FileGroup = r["FileGroup"] as string,
				                         ActivationProcedure = r["activation_procedure"] as string
				     });
		}
	}
}
