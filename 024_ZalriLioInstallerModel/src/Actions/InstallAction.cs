/*
 * Wraps one installable product as an installer action. Start runs the product's installation
 * provider with the stored options, keeps the returned result, and re-raises each progress report
 * through UpdateProgress. Cancel asks the provider to stop and then waits on m_Thread, which comes
 * from the base class.
 */
using System;
using System.Collections.Generic;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Actions;

namespace ZalriLio.Installer.Model.Actions
{
    public class InstallAction : InstallerActionBase, IInstallerAction
    {
        /// <summary>
        /// When true, ProgressDescription uses the extract wording instead of the install wording.
        /// </summary>
        private readonly bool m_ExtractMode;
        private readonly IInstallOptions m_Options;
        private string m_Description;
        /// <summary>
        /// options may be null. InstallationPath then returns null, and Install receives null as
        /// well.
        /// </summary>
        public InstallAction(IInstallable installable, bool extractMode, IInstallOptions options = null)
        {
            m_Options = options;
            m_ExtractMode = extractMode;

            Installable = installable;
            IsNecessaryFor = new List<InstallAction>();
        }

        public IInstallable Installable { get; }

        public IList<InstallAction> IsNecessaryFor { get; }

        /// <summary>
        /// Null when no options were given, because of the null-conditional access.
        /// </summary>
        public string InstallationPath => m_Options?.InstallPath.Path;

        public event EventHandler<UpdateProgressEventArgs> UpdateProgress;

        public string ProgressDescription
        {
            get
            {
                if (m_ExtractMode)
                {
                    return string.Format(UserFacingStrings.ExtractAction_Description_WithName, Installable.DisplayName);
                }

                return string.Format(UserFacingStrings.InstallAction_Description_WithName, Installable.DisplayName);
            }
        }

        public string SummaryDescription
        {
            get
            {
                // Hidden installables give an empty summary rather than null.
                if (!Installable.ShouldBeDisplayed)
                    return "";
                return Installable.DisplayName;
            }
        }

        public double Weight => 1;
        public FailureBehaviour BehaviourOnFailure => FailureBehaviour.ContinueIfPossible;

        public override void Start()
        {
            // OnUpdateProgress is passed as the Action<UpdateProgressEventArgs> callback. Each
            // report from the provider is therefore raised again as UpdateProgress, with this
            // action as the sender.
            Result = Installable.InstallationProvider.Install(OnUpdateProgress, m_Options);
        }

        public override void Cancel()
        {
            Installable.InstallationProvider.CancelInstall();
            // Join blocks until the thread finishes, so Cancel returns only after the installation
            // work on that thread has stopped.
            m_Thread.Join();
        }

        public override string ToString()
        {
            return $"InstallAction for {Installable}";
        }

        protected virtual void OnUpdateProgress(UpdateProgressEventArgs e)
        {
            UpdateProgress?.Invoke(this, e);
        }
    }
}
