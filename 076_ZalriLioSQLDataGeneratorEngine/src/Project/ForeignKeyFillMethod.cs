namespace ZalriLio.SQLDataGenerator.Engine.Project
{
    /// <summary>
    /// How foreign key values are drawn from the parent table's keys.
    /// </summary>
    public enum ForeignKeyFillMethod
    {
        Unique,
        RepeatBetweenMinandMax,
        RepeatForever,

        /// <summary>
        /// The names other versions' engine checks: every linked field takes part in the match
        /// (Normal); the previous row's parent is reused (ReusePrevious). No screen of this version sets them.
        /// </summary>
        Normal,
        ReusePrevious
    }
}
