/*
 * Wraps a table change as an Alter work item tied to the changed table.
 */
using ZalriLio.DalbeBex.Engine.Deployment.Changes;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    internal class AlterTableWorkItem : WorkItem
    {
        /// <summary>
        /// A null tableChange throws when its Table is read for the base call.
        /// </summary>
        public AlterTableWorkItem(int id, TableChange tableChange)
            : base(id, tableChange.Table, WorkType.Alter)
        {
            TableChange = tableChange;
        }

        public TableChange TableChange { get; private set; }
    }
}
