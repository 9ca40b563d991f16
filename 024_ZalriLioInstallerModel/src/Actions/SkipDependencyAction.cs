using System;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Actions
{
    /// <summary>
    /// When installing, there are some actions which need to be executed which aren't to do with
    /// installing something (ie building the viewmodels, searching for running programs etc.
    /// We use a dummy installer action for prerequisites by default which aren't needed
    /// </summary>
	public class SkipDependencyAction : IInstallerAction
	{
		public SkipDependencyAction(IInstallable installable)
        {
            SummaryDescription = installable.DisplayName;
            ShouldBeDisplayedInSummary = installable.ShouldBeDisplayed;
        }

		public bool ShouldBeDisplayedInSummary { get; }
		/// <summary>
		/// Never raised, since nothing runs.
		/// </summary>
		public event EventHandler<UpdateProgressEventArgs> UpdateProgress;
		/// <summary>
		/// Invoke and Abort do nothing. The action reports itself finished from the start, with a
		/// not-attempted result.
		/// </summary>
		public void Invoke()
		{
		}

		public void Abort()
		{
		}

		public string ProgressDescription => String.Format(UserFacingStrings.SkipAction_Description_WithName, SummaryDescription);
		public string SummaryDescription { get; }
		public double Weight => 1;
		public FailureBehaviour BehaviourOnFailure => FailureBehaviour.ContinueIfPossible;
		public IInstallResult Result => new InstallResultNotAttempted();
		public bool IsFinished => true;
	}
}
