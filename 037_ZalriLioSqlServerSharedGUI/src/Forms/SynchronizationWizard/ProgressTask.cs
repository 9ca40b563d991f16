/*
 * The shape of a cancellable asynchronous step that reports progress as strings and returns a
 * bool.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ZalriLio.SqlServer.SharedGUI.Forms.SynchronizationWizard
{
	public delegate Task<bool> ProgressTask(IProgress<string> progress, CancellationToken cancel);
}
