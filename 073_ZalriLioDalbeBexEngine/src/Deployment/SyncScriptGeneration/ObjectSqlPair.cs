/*
 * Base for pairing a database object with its SQL, parent and message; ToString returns only the
 * SQL text.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal abstract class ObjectSqlPair : IObjectSqlPair
	{
		public abstract ICanExistenceCheck Object { get; }

		public string Sql { get; set; }

		public abstract ViewTableSuperClass Parent { get; }

		public abstract Message Message { get; protected set; }

		public override string ToString()
		{
			return Sql;
		}
	}
}
