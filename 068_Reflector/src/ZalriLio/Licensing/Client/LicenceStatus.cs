namespace ZalriLio.Licensing.Client
{
    /// <summary>
    /// What a licence allows at the moment it was last evaluated.
    /// </summary>
    public enum LicenceStatus
    {
        /// <summary>No licence was stored for the product.</summary>
        NotPresent,
        /// <summary>The stored licence data failed its integrity check.</summary>
        Tampered,
        Trial,
        /// <summary>The trial has ended but the short grace period after it has not.</summary>
        EvaluationGrace,
        Expired,
        Licensed
    }

    /// <summary>
    /// Where the trial of an unactivated licence stands.
    /// </summary>
    public enum TrialStatus
    {
        NotStarted,
        NeverInstalled,
        Current,
        /// <summary>The name other callers use for a trial still running: the same state as Current.</summary>
        Incomplete = Current,
        ExpiredTrial,
        /// <summary>The name other callers use for an ended trial: the same state as ExpiredTrial.</summary>
        Expired = ExpiredTrial,
        /// <summary>The clock reads earlier than the day the trial started, so the trial is treated as over.</summary>
        ExpiredClockWarning
    }
}
