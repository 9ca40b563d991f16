namespace ZalriLio.Shared.ComparisonInterfaces.Deployment
{
    /// <summary>
    /// How serious a deployment message is, from plain information up to an error that stops the
    /// deployment.
    /// </summary>
    public enum WarningSeverity
    {
        None,
        Information,
        Low,
        Medium,
        High,
        ExtremelyHigh,
        Error,
        Blocking,
        Critical,
        Enhancement,
        Fatal,
        Info,
        Informational,
        LowWarning,
        Major,
        Minor,
        Moderate,
        NoWarning,
        Noncritical,
        Normal,
        Note,
        One,
        Possibility,
        Serious,
        Severe,
        SeverityWarning,
        SummaryWarning,
        Unsupported,
        Warning
    }
}
