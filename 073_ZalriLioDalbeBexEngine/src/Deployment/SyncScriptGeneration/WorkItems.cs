using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.Dependencies;

namespace ZalriLio.DalbeBex.Engine.Deployment.SyncScriptGeneration
{
    /// <summary>
    /// Work items in the order they are scripted: the order they were added, until sorted by
    /// dependency.
    /// </summary>
    internal class WorkItems : IEnumerable<WorkItem>
    {
        private List<WorkItem> m_Items = new List<WorkItem>();

        public int Count
        {
            get { return m_Items.Count; }
        }

        public void Add(WorkItem workItem)
        {
            m_Items.Add(workItem);
        }

        /// <summary>
        /// Orders the items so that each comes after the items whose objects it depends on;
        /// reversed, dependents come first, as drops need. Items of one object keep their order.
        /// </summary>
        public void SortByDependency(DependenciesGraph dependencies, bool reverse = false)
        {
            if (dependencies == null)
                return;
            var itemsById = m_Items.GroupBy(i => i.ID).ToDictionary(g => g.Key, g => g.ToList());
            var sorted = dependencies.SortByDependency(itemsById.Keys).SelectMany(id => itemsById[id]).ToList();
            if (reverse)
                sorted.Reverse();
            m_Items = sorted;
        }

        public IEnumerator<WorkItem> GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
