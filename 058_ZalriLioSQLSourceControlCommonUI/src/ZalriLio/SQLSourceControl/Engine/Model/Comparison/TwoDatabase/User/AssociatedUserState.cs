namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.User
{
    /// <summary>
    /// The outcome of looking up who changed an object (the commit notifications name each failure).
    /// </summary>
    public enum AssociatedUserState
    {
        Success,
        DefaultTraceNotSupported,
        DefaultTraceNoRequiredPermissions,
        DefaultTraceDisabled,
        PollingQueryTimeout,
        PollingQueryPermissionsError
    }
}
