/*
 * An immutable work entry that pairs a numeric ID with the database object to script and its
 * WorkType; the constructor fixes all three.
 */
using ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration;

namespace ZalriLio.DalbeBex.Engine
{
    internal class WorkItem
    {
        public WorkItem(int id, IDatabaseObject itemToScript, WorkType workType)
        {
            ID = id;
            ItemToScript = itemToScript;
            WorkType = workType;
        }

        public int ID { get; }
        public IDatabaseObject ItemToScript { get; }
        public WorkType WorkType { get; }
    }
}
