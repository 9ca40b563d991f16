using System;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements
{
	/// <summary>
	/// The comment at the top of a deployment script naming source, target, product and time.
	/// Equality compares every value, the time included.
	/// </summary>
	internal class CommentHeader : IDeploymentScriptStatement
	{
		public CommentHeader(string sourceServerName, string sourceDatabaseName, string targetServerName,
		                     string targetDatabaseName, string productAndVersion, bool sourceIsScriptsFolder,
		                     bool targetIsScriptsFolder, DateTime now)
		{
			SourceServerName = sourceServerName;
			SourceDatabaseName = sourceDatabaseName;
			TargetServerName = targetServerName;
			TargetDatabaseName = targetDatabaseName;
			ProductAndVersion = productAndVersion;
			SourceIsScriptsFolder = sourceIsScriptsFolder;
			TargetIsScriptsFolder = targetIsScriptsFolder;
			Now = now;
		}

		public string SourceServerName { get; }
		public string SourceDatabaseName { get; }
		public string TargetServerName { get; }
		public string TargetDatabaseName { get; }
		public string ProductAndVersion { get; }
		public bool SourceIsScriptsFolder { get; }
		public bool TargetIsScriptsFolder { get; }
		public DateTime Now { get; }

		public BatchType BatchType
		{
			get { return BatchType.Comment; }
		}

		public ObjectType ObjectType
		{
			get { return ObjectType.Unknown; }
		}

		public Options? Options
		{
			get { return null; }
		}

		public SqlSetOptions RequiredSqlSetOptions
		{
			get { return new SqlSetOptions(); }
		}

		public string Accept(ISqlGenerator visitor)
		{
			return visitor.SqlFor(this);
		}

		public bool Equals(IDeploymentScriptStatement other)
		{
			var header = other as CommentHeader;
			return header != null &&
			       SourceServerName == header.SourceServerName &&
			       SourceDatabaseName == header.SourceDatabaseName &&
			       TargetServerName == header.TargetServerName &&
			       TargetDatabaseName == header.TargetDatabaseName &&
			       ProductAndVersion == header.ProductAndVersion &&
			       SourceIsScriptsFolder == header.SourceIsScriptsFolder &&
			       TargetIsScriptsFolder == header.TargetIsScriptsFolder &&
			       Now == header.Now;
		}
	}
}
