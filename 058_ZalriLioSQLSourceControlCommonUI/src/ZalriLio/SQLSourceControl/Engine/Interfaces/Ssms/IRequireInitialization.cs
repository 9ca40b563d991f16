namespace ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms
{
    /// <summary>
    /// Marks an object that is registered with the event aggregator, for each IListener&lt;T&gt; it
    /// implements, when it is activated.
    /// </summary>
    public interface IRequireInitialization
    {
    }
}
