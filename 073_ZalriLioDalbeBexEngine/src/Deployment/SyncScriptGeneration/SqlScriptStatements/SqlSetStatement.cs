/*
 * Models a single SET statement that turns a group of options on or off together, and defaults to
 * a session-control batch.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// Creates a 'SET option ON/OFF;' statement
	/// </summary>
	class SqlSetStatement : DeploymentScriptStatementBase<IEnumerable<SqlSetOption>, bool>
	{
		public SqlSetStatement(IEnumerable<SqlSetOption> setOptions, bool setOn, BatchType batchType = BatchType.SessionControl)
			: base(setOptions, setOn, batchType)
		{}
		/// <summary>
		/// Wraps the single option in a one-element array so both constructors store a sequence;
		/// for example, QUOTED_IDENTIFIER with setOn true becomes { QUOTED_IDENTIFIER } with On
		/// true.
		/// </summary>
		public SqlSetStatement(SqlSetOption setOption, bool setOn, BatchType batchType = BatchType.SessionControl)
			: this(new[]{ setOption }, setOn, batchType) 
		{ }

		public IEnumerable<SqlSetOption> SqlSetOptions { get { return Item1; } }
		public bool On { get { return Item2; } }

		public override string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as SqlSetStatement);
		}
	}
}
