/*
 * Produces the comment header that opens a deployment script, naming the source and target
 * databases and servers from their metadata. It yields at most one statement.
 */
using System;
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration.SqlScriptStatements;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
	internal class ScriptHeaderStatementsGenerator : IScriptHeaderStatementsGenerator
	{
		private readonly IDatabase m_SourceDatabase;
		private readonly IDatabase m_TargetDatabase;

		public ScriptHeaderStatementsGenerator(IDatabase sourceDatabase, IDatabase targetDatabase)
		{
			m_SourceDatabase = sourceDatabase;
			m_TargetDatabase = targetDatabase;
		}

		public IEnumerable<IDeploymentScriptStatement> GetCommentHeaderStatements(string productInfo)
		{
			var sourceName = m_SourceDatabase.Metadata?.GetMetadata<Model.DatabaseObjects.Meta.DatabaseName>();
			var sourceServer = m_SourceDatabase.Metadata?.GetMetadata<Model.DatabaseObjects.Meta.ServerName>();
			var targetName = m_TargetDatabase.Metadata?.GetMetadata<Model.DatabaseObjects.Meta.DatabaseName>();
			var targetServer = m_TargetDatabase.Metadata?.GetMetadata<Model.DatabaseObjects.Meta.ServerName>();
			// Both database names are required; missing metadata on either side yields an empty
			// sequence.
			if (sourceName != null && targetName != null)
			{
				// Missing server names become empty strings, and the two flags mark a side that
				// comes from a script folder. DateTime.Now stamps local time, so the header
				// changes on every run.
				var commentHeader = new CommentHeader(sourceServer?.Name ?? "", sourceName.Name, targetServer?.Name ?? "",
				                                     targetName.Name, productInfo,
				                                     m_SourceDatabase.DatabaseSource == DatabaseSource.ScriptFolder,
				                                     m_TargetDatabase.DatabaseSource == DatabaseSource.ScriptFolder,
				                                     DateTime.Now);
				return new[] {commentHeader};
			}
			return new CommentHeader[0];
		}
	}
}
