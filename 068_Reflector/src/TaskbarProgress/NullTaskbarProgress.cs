/*
 * Does nothing for begin, end or progress calls; disposing only calls TaskbarHelper.Release with
 * null.
 */
using System;

namespace TaskbarProgress
{
	internal sealed class NullTaskbarProgress : IProgressIndicator, IProgressReporter, IDisposable
	{
		public void BeginBusy()
		{
		}

		public void EndBusy()
		{
		}

		public void SetProgress(double progress)
		{
		}

		public void Dispose()
		{
			TaskbarHelper.Release(null);
		}
	}
}
