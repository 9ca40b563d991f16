/*
 * Declares the delegate signatures the engine uses for hierarchy-item timing, data processing,
 * internal update requests and server update notifications.
 */
namespace ZalriLio.SQLBackup.Engine
{
    public delegate void PhysicalHierarchyItemTimeEventHandler(object sender, PhysicalHierarchyItemTimeEventArgs e);
    public delegate void ProcessDataDelegate(ProcessDataEventArgs args);
    internal delegate void ProcessUpdateDelegate(UpdateRequest req);
    public delegate void ServerStopedUpdatingEvent(Server s);
}
