/*
 * Message hub contract. A message of type T can be sent as an instance, or without one; the new()
 * constraint on that overload lets an implementation construct the T itself. Listeners are added
 * as IRequireInitialization but removed as IListener<T>.
 */
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;

namespace ZalriLio.SQLSourceControl.CommonUI.Events;

public interface IEventAggregator
{
    void SendMessage<T>() where T : new();
    void SendMessage<T>(T message);
    void AddListener(IRequireInitialization listener);
    void RemoveListener<T>(IListener<T> listener);
}
