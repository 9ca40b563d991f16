/*
 * MediatR notification that carries the new auto-refresh setting of the engine options.
 */
using MediatR;

namespace ZalriLio.SQLPrompt.CommonUI.Notifications
{
  public sealed class EngineOptionsAutoRefreshChangedNotification : INotification
  {
    public bool AutoRefreshEnabled { get; set; }
  }
}
