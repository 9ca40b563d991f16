/*
 * Wraps SQL text whose building is put off until the script is written, with batch and object
 * types chosen by the caller.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	class LazyArbitrarySqlStatement : DeploymentScriptStatementBase<Lazy<string>>
	{
		public LazyArbitrarySqlStatement(Lazy<string> sql, BatchType batchType, ObjectType objectType, Options? options = null)
			: base(sql, batchType, objectType, options)
		{ }

		public override string Accept(ISqlGenerator visitor)
		{
			// The visitor is ignored; Lazy runs the factory on the first access and returns the
			// cached string on every later call.
			return Item1.Value;
		}

		public override bool Equals(IDeploymentScriptStatement other)
		{
			return EqualsImpl(other as LazyArbitrarySqlStatement);
		}
	}
}
