namespace ZalriLio.Usage.Client.Licensing
{
    /// <summary>
    /// The state of the license for this machine.
    /// </summary>
    public enum LegacyLicenseState
    {
        /// <summary>
        /// The license state is not known.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The license has been tampered with.
        /// </summary>
        Tampered = 1,

        /// <summary>
        /// The product is not licensed.
        /// </summary>
        NotLicensed = 2,

        /// <summary>
        /// The product is running in a trial.
        /// </summary>
        InTrial = 3,

        /// <summary>
        /// The product is licensed.
        /// </summary>
        Licensed = 4,

        /// <summary>
        /// Licensing does not apply.
        /// </summary>
        NotApplicable = 5
    }
}
