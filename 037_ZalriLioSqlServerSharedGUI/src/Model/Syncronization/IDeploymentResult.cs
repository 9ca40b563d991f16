/*
 * The result of preparing a deployment: unfiltered warnings, sync actions, file operations and the
 * deployment script. SaveScript writes the script to a file in a chosen encoding. The result is
 * disposable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using ZalriLio.Compare.CommonUI.Shared.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Model.Syncronization
{
	public interface IDeploymentResult : IDisposable
	{
		IEnumerable<IWarning> UnFilteredWarnings { get; }

		List<ISyncAction> SyncActions { get; }

		IFileOperations FileOperations { get; }

		IDeploymentScript DeploymentScript { get; }

		void SaveScript(FileInfo file, Encoding encoding);
	}
}
