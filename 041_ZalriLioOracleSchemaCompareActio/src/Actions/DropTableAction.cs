/*
 * Drops a table and, as a dependency breaker, first offers a separate table-modify action that
 * scripts dropping the target table's foreign keys, with the drop itself serving as the cleanup
 * step.
 */
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.Scripters;

namespace ZalriLio.Oracle.SchemaCompare.Actions.Actions
{
    internal class DropTableAction : DropObjectAction<ITable>, IDependencyBreaker
    {
        private Action m_FreeDepsAction;

        internal DropTableAction(SchemaObjectDifference<ITable> diff, SyncScriptInformation scriptinfo)
            : base(diff, scriptinfo)
        {
        }

        Action IDependencyBreaker.FreeDependenciesAction
        {
            get
            {
                // The foreign-key action is built on first request and cached, so every read
                // returns the same action instance.
                if (m_FreeDepsAction == null)
                {
                    m_FreeDepsAction = new ModifyObjectAction<ITable, SchemaObjectDifference<ITable>>(Difference, ScriptInfo, 
                        (d, si) => new ZalriLio.Oracle.SchemaCompare.Actions.Scripters.RegionCollection() { TableScripter.DropFKs(d.ObjectInTarget, si) }, ActionType.ModifyTable, false);
                }
                return m_FreeDepsAction;
            }
        }

        Action IDependencyBreaker.CleanupAction => this;
    }
}
