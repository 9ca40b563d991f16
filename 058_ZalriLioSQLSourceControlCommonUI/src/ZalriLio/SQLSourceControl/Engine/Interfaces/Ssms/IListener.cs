namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms
{
    /// <summary>
    /// Receives the messages of type T that the event aggregator sends.
    /// </summary>
    public interface IListener<T>
    {
        void OnNext(T message);
    }
}
