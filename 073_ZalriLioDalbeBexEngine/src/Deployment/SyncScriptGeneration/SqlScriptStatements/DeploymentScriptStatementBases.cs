namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// A deployment statement whose equality is that of its 1 item(s) (see Tuple); the batch, the
	/// object kind and the options ride along without taking part in it.
	/// </summary>
	abstract class DeploymentScriptStatementBase<T1> : Tuple<T1>, IDeploymentScriptStatement
	{
		private readonly BatchType m_BatchType;
		private readonly ObjectType m_ObjectType;
		private readonly Options? m_Options;

		protected DeploymentScriptStatementBase(T1 item1, BatchType batchType, ObjectType objectType = ObjectType.Unknown, Options? options = null)
			: base(item1)
		{
			m_BatchType = batchType;
			m_ObjectType = objectType;
			m_Options = options;
		}

		public abstract string Accept(ISqlGenerator visitor);

		public abstract bool Equals(IDeploymentScriptStatement other);

		public BatchType BatchType
		{
			get { return m_BatchType; }
		}

		public ObjectType ObjectType
		{
			get { return m_ObjectType; }
		}

		public Options? Options
		{
			get { return m_Options; }
		}

		public virtual SqlSetOptions RequiredSqlSetOptions
		{
			get { return new SqlSetOptions(); }
		}
	}

	/// <summary>
	/// A deployment statement whose equality is that of its 2 item(s) (see Tuple); the batch, the
	/// object kind and the options ride along without taking part in it.
	/// </summary>
	abstract class DeploymentScriptStatementBase<T1, T2> : Tuple<T1, T2>, IDeploymentScriptStatement
	{
		private readonly BatchType m_BatchType;
		private readonly ObjectType m_ObjectType;
		private readonly Options? m_Options;

		protected DeploymentScriptStatementBase(T1 item1, T2 item2, BatchType batchType, ObjectType objectType = ObjectType.Unknown, Options? options = null)
			: base(item1, item2)
		{
			m_BatchType = batchType;
			m_ObjectType = objectType;
			m_Options = options;
		}

		public abstract string Accept(ISqlGenerator visitor);

		public abstract bool Equals(IDeploymentScriptStatement other);

		public BatchType BatchType
		{
			get { return m_BatchType; }
		}

		public ObjectType ObjectType
		{
			get { return m_ObjectType; }
		}

		public Options? Options
		{
			get { return m_Options; }
		}

		public virtual SqlSetOptions RequiredSqlSetOptions
		{
			get { return new SqlSetOptions(); }
		}
	}

	/// <summary>
	/// A deployment statement whose equality is that of its 3 item(s) (see Tuple); the batch, the
	/// object kind and the options ride along without taking part in it.
	/// </summary>
	abstract class DeploymentScriptStatementBase<T1, T2, T3> : Tuple<T1, T2, T3>, IDeploymentScriptStatement
	{
		private readonly BatchType m_BatchType;
		private readonly ObjectType m_ObjectType;
		private readonly Options? m_Options;

		protected DeploymentScriptStatementBase(T1 item1, T2 item2, T3 item3, BatchType batchType, ObjectType objectType = ObjectType.Unknown, Options? options = null)
			: base(item1, item2, item3)
		{
			m_BatchType = batchType;
			m_ObjectType = objectType;
			m_Options = options;
		}

		public abstract string Accept(ISqlGenerator visitor);

		public abstract bool Equals(IDeploymentScriptStatement other);

		public BatchType BatchType
		{
			get { return m_BatchType; }
		}

		public ObjectType ObjectType
		{
			get { return m_ObjectType; }
		}

		public Options? Options
		{
			get { return m_Options; }
		}

		public virtual SqlSetOptions RequiredSqlSetOptions
		{
			get { return new SqlSetOptions(); }
		}
	}

	/// <summary>
	/// A deployment statement whose equality is that of its 4 item(s) (see Tuple); the batch, the
	/// object kind and the options ride along without taking part in it.
	/// </summary>
	abstract class DeploymentScriptStatementBase<T1, T2, T3, T4> : Tuple<T1, T2, T3, T4>, IDeploymentScriptStatement
	{
		private readonly BatchType m_BatchType;
		private readonly ObjectType m_ObjectType;
		private readonly Options? m_Options;

		protected DeploymentScriptStatementBase(T1 item1, T2 item2, T3 item3, T4 item4, BatchType batchType, ObjectType objectType = ObjectType.Unknown, Options? options = null)
			: base(item1, item2, item3, item4)
		{
			m_BatchType = batchType;
			m_ObjectType = objectType;
			m_Options = options;
		}

		public abstract string Accept(ISqlGenerator visitor);

		public abstract bool Equals(IDeploymentScriptStatement other);

		public BatchType BatchType
		{
			get { return m_BatchType; }
		}

		public ObjectType ObjectType
		{
			get { return m_ObjectType; }
		}

		public Options? Options
		{
			get { return m_Options; }
		}

		public virtual SqlSetOptions RequiredSqlSetOptions
		{
			get { return new SqlSetOptions(); }
		}
	}
}
