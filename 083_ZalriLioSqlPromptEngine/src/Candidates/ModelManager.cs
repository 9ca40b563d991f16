using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// Keeps the column maps of the tables and views looked up most recently. A table reports each
    /// lookup by name; when more than <see cref="Capacity"/> tables hold a map, the one looked up
    /// longest ago drops its map (<see cref="ITableInfo.NukeColumnMap"/>) and builds it again on its
    /// next lookup.
    /// </summary>
    internal sealed class ModelManager
    {
        internal const int Capacity = 64;

        private static readonly ModelManager s_Instance = new ModelManager();

        private readonly LinkedList<ITableInfo> m_Recent = new LinkedList<ITableInfo>();
        private readonly Dictionary<ITableInfo, LinkedListNode<ITableInfo>> m_Nodes = new Dictionary<ITableInfo, LinkedListNode<ITableInfo>>();

        public static ModelManager GetInstance()
        {
            return s_Instance;
        }

        public void LookUp(ITableInfo table)
        {
            lock (m_Recent)
            {
                LinkedListNode<ITableInfo> node;
                if (m_Nodes.TryGetValue(table, out node))
                    m_Recent.Remove(node);
                else
                    m_Nodes.Add(table, node = new LinkedListNode<ITableInfo>(table));
                m_Recent.AddFirst(node);
                while (m_Recent.Count > Capacity)
                {
                    var oldest = m_Recent.Last.Value;
                    m_Recent.RemoveLast();
                    m_Nodes.Remove(oldest);
                    oldest.NukeColumnMap();
                }
            }
        }
    }
}
