/*
 * What a run does when an action fails; Abort equals AbortImmediately.
 */
namespace ZalriLio.Installer.Model.Interfaces.Actions
{
    public enum FailureBehaviour
    {
        ContinueIfPossible,
        AbortImmediately,
        Abort = AbortImmediately
    }
}
