/*
 * One step of an install run: display texts, weight, failure policy, result, finished flag and
 * progress event, plus Invoke and Abort.
 */
using System;

namespace ZalriLio.Installer.Model.Interfaces.Actions
{
    public interface IInstallerAction
    {
        string ProgressDescription { get; }
        string SummaryDescription { get; }
        double Weight { get; }
        FailureBehaviour BehaviourOnFailure { get; }
        IInstallResult Result { get; }
        bool IsFinished { get; }
        event EventHandler<UpdateProgressEventArgs> UpdateProgress;
    	void Invoke();
		void Abort();
    }
}
