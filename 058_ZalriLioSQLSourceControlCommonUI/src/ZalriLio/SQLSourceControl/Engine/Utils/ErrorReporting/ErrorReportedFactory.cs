namespace ZalriLio.SQLSourceControl.Engine.Utils.ErrorReporting
{
    /// <summary>
    /// Handed to the Git command-line module with the background errors' reporter (written from
    /// the caller); the module reads nothing from it.
    /// </summary>
    public sealed class ErrorReportedFactory
    {
        public ErrorReportedFactory(IBackgroundErrorReporter backgroundErrorReporter)
        {
        }
    }
}
