/*
 * A disposable deployment script that exposes its execution block and its text as indexable lines.
 */
using System;

using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL.ExecutionBlock;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
	public interface IDeploymentScript : IDisposable
	{
		ExecutionBlock ExecutionBlock { get; }

		IIndexable<string> Lines { get; }
	}
}
