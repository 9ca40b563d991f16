namespace ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting
{
    /// <summary>
    /// Hands the Git command-line module the reporter its background errors go to (written from
    /// the caller).
    /// </summary>
    public sealed class ErrorReportedFactory
    {
        public ErrorReportedFactory(IBackgroundErrorReporter backgroundErrorReporter)
        {
            BackgroundErrorReporter = backgroundErrorReporter;
        }

        public IBackgroundErrorReporter BackgroundErrorReporter { get; }
    }
}
