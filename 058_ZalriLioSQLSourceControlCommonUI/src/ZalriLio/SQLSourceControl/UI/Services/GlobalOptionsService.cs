namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>
    /// The global options service the main pane hands its header (written from the callers: its
    /// readers are out, so it has no member yet).
    /// </summary>
    internal sealed class GlobalOptionsService : IGlobalOptionsService
    {
    }
}
