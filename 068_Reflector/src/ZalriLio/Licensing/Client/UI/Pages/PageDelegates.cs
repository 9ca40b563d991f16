/*
 * A worker takes a status-text progress callback, returns bool and outputs a manual-activation
 * flag.
 */
namespace ZalriLio.Licensing.Client.UI.Pages
{
    public delegate void SetProgress(string progressStatus);

    public delegate bool WorkerFunction(SetProgress progressFunction, out bool manualActivation);
}
