namespace ZalriLio.SQLSourceControl.UI.Services
{
    /// <summary>The bound IProcessService; it has no members because no caller asks for any.</summary>
    internal sealed class ProcessService : IProcessService
    {
    }
}
