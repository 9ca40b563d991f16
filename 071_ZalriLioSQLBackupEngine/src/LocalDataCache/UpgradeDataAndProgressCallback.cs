namespace ZalriLio.SQLBackup.Engine.LocalDataCache
{
    /// <summary>
    /// Carries an upgrade's progress (the step and the file it is on) to the caller's
    /// UpgradeProgressUpdate, whose answer decides whether the upgrade carries on.
    /// </summary>
    public class UpgradeDataAndProgressCallback
    {
        private readonly UpgradeProgressUpdate m_ProgressUpdate;

        public UpgradeDataAndProgressCallback(UpgradeProgressUpdate progressUpdate)
        {
            m_ProgressUpdate = progressUpdate;
        }

        public UpgradeStep CurrentStep { get; private set; }

        public int TotalFiles { get; set; }

        public int CurrentFile { get; private set; }

        /// <summary>False for the last file means it could not be upgraded.</summary>
        public bool LastFileSucceeded { get; private set; }

        public bool NextStep(UpgradeStep step)
        {
            CurrentStep = step;
            return Report();
        }

        public bool NextFile(bool succeeded)
        {
            LastFileSucceeded = succeeded;
            CurrentFile++;
            CurrentStep = UpgradeStep.None;
            return Report();
        }

        private bool Report()
        {
            return m_ProgressUpdate == null || m_ProgressUpdate(this);
        }
    }
}
