/*
 * Update checker that can be cancelled; both checks return a bool and report an error string, and
 * the first also returns a response.
 */
namespace UpdateChecks
{
    internal interface IUpdateChecker
    {
        void Cancel();
        bool CheckForUpdates(string argument, out string response, out string errorResponse);
        bool CheckForUpdates2(string argument, out string errorResponse);
    }
}
