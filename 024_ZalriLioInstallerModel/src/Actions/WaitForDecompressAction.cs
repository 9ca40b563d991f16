using System;
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Actions
{
	public class WaitForDecompressAction : InstallerActionBase, IInstallerAction
	{
		private readonly Action<EventHandler<UpdateProgressEventArgs>> m_waitFunction;

		public WaitForDecompressAction(Action<EventHandler<UpdateProgressEventArgs>> waitFunction)
		{
			m_waitFunction = waitFunction;
		}

		public event EventHandler<UpdateProgressEventArgs> UpdateProgress;

        public string ProgressDescription => UserFacingStrings.WaitForDecompressAction_Description;

        public string SummaryDescription => "";

        public FailureBehaviour BehaviourOnFailure => FailureBehaviour.AbortImmediately;

        public double Weight => 1;

		public override void Start()
		{
			try
			{
				// Runs on the action's thread. Success is recorded when the wait function
				// returns, unless the action was cancelled. The handler is passed as it stands
				// now, so later subscribers are not seen, and it is null with none.
				m_waitFunction(UpdateProgress);
				if (!(Result is InstallResultAborted))
					Result = new InstallResultSuccess(null, false);
			}
			catch (Exception e)
			{
				// Failure text includes the stack trace, unlike the base class, which keeps only
				// the message.
				Result = new InstallResultFailed(e.Message + e.StackTrace);
			}
		}

		public override void Cancel()
		{
			// Only records Aborted; the wait function keeps running.
			Result = new InstallResultAborted();
		}

		public override string ToString()
		{
			return "Waiting on decompress action";
		}
    }
}
