using MediatR;

namespace ZalriLio.SQLPrompt.CommonUI.Notifications
{
    /// <summary>
    /// MediatR notification that the options deciding what the offline cache holds (filtered
    /// servers and databases, synonyms) changed, so the cache is to be built again.
    /// </summary>
    public sealed class RefreshCacheNotification : INotification
    {
    }
}
