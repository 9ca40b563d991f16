/*
 * Base for installer actions that run on their own thread. Invoke runs Start there, logs any
 * exception that escapes and records it as a failed result, and sets IsFinished whatever the
 * outcome. Result begins as not attempted. Abort calls Cancel once Invoke has run and otherwise
 * marks the action aborted directly.
 */
using ZalriLio.Installer.Logging;
using ZalriLio.Installer.Model.Actions;
using ZalriLio.Installer.ThreadHelper;
using System;
using System.Threading;

namespace ZalriLio.Installer.Model.Interfaces.Actions
{
	public abstract class InstallerActionBase
	{
		private static readonly ILog s_Log = LogManager.GetLogger(nameof(InstallerActionBase));
		private bool m_IsStarted;
		protected Thread m_Thread;

		public InstallerActionBase()
		{
			Result = new InstallResultNotAttempted();
		}

		public abstract void Start();
		public abstract void Cancel();

        public IInstallResult Result { get; protected set; }

		public bool IsFinished { get; private set; }
		public void Invoke()
		{
			m_Thread = ThreadCreator.Create(() =>
			{
				try
				{
					Start();
				}
				catch (Exception e)
				{
					s_Log.Error("Invoke Failure", e);
					Result = new InstallResultFailed(e.Message);
				}
				finally
				{
					IsFinished = true;
				}
			});
			m_Thread.Start();

			m_IsStarted = true;
		}

		public void Abort()
		{
			if (m_IsStarted)
			{
				Cancel();
			}
			else
			{
				Result = new InstallResultAborted();
			}
		}
	}
}
