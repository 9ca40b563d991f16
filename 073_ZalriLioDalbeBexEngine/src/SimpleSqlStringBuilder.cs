/*
 * Gathers SQL batches into one string, ending each body with CRLF and each batch with a "GO" line.
 */
namespace ZalriLio.DalbeBex.Engine
{
	using System.Text;
    using ZalriLio.DalbeBex.Engine.Deployment;
	using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;
	using ZalriLio.DalbeBex.Engine.Deployment.SyncToFolder;

    internal sealed class SimpleSqlStringBuilder : IBatchBuilder
    {
		private readonly StringBuilder m_StringBuilder = new StringBuilder();
		/// <summary>
		/// Set when a body is appended and cleared once "GO" is written, so repeated marker calls
		/// with no body between them give no empty batches.
		/// </summary>
		private bool m_BatchWritten;

    	public int Length
    	{
			[System.Diagnostics.DebuggerStepThrough]
			get { return m_StringBuilder.Length; }
			[System.Diagnostics.DebuggerStepThrough]
			set { m_StringBuilder.Length = value; }
    	}

		public void AddBatch(string batch)
		{
			AddBatchBody(batch);
			AddBatchMarker();
		}

		private void AddBatchBody(string batch)
		{
		    m_StringBuilder.Append(batch);
			// The CRLF is added only if missing, so "GO" always starts on its own line.
			if (!batch.EndsWith("\r\n"))
			{
			    m_StringBuilder.Append("\r\n");
			}
		    m_BatchWritten = true;
		}

		private void AddBatchMarker()
		{
			if (m_BatchWritten)
			{
				m_StringBuilder.Append("GO\r\n");
				m_BatchWritten = false;
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		public override string ToString()
		{
			return m_StringBuilder.ToString();
		}

		void IBatchBuilder.AddStatement(IDeploymentScriptStatement statement, DeploymentScriptSqlGenerator sqlGenerator)
		{
			// Adds the statement's text with no marker, so several statements share one batch
			// until AddBatchMarker is called.
			AddBatchBody(statement.Accept(sqlGenerator));
		}

		void IBatchBuilder.AddBatchMarker()
		{
			AddBatchMarker();
		}
	}
}
