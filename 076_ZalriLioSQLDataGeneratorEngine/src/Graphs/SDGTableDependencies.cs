using System.Collections.Generic;
using System.Linq;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataGenerator.Engine.Project;

namespace ZalriLio.SQLDataGenerator.Engine.Graphs
{
    /// <summary>
    /// The foreign key graph of a project's tables: a table's adjacent vertices are the tables it
    /// references, its referencing vertices the tables that reference it. The dependency order
    /// puts a referencing table before the tables it references (the order to delete in); its
    /// reverse is the order to generate in. A table referencing itself counts as referenced, not
    /// as a cycle.
    /// </summary>
    internal class SDGTableDependencies
    {
        private readonly List<Vertex> m_Vertices = new List<Vertex>();
        private readonly Dictionary<SDGTable, Vertex> m_ByTable = new Dictionary<SDGTable, Vertex>();
        private readonly List<SDGTable> m_ReverseDependencyOrder = new List<SDGTable>();
        private readonly List<List<SDGTable>> m_Cycles = new List<List<SDGTable>>();

        private SDGTableDependencies(SDGProject sdgProject)
        {
            foreach (var sdgTable in sdgProject.SDGTables)
            {
                var vertex = new Vertex(sdgTable);
                m_Vertices.Add(vertex);
                m_ByTable[sdgTable] = vertex;
            }
            foreach (var vertex in m_Vertices)
            {
                if (vertex.SDGTable.Table == null)
                    continue;
                foreach (ForeignKey foreignKey in vertex.SDGTable.Table.ForeignKeys)
                {
                    var referenced = foreignKey.ReferencedTable == null ? null
                        : sdgProject.SDGTables[foreignKey.ReferencedTable.Owner, foreignKey.ReferencedTable.Name];
                    Vertex target;
                    if (referenced == null || !m_ByTable.TryGetValue(referenced, out target))
                        continue;
                    if (!target.Referencing.Contains(vertex))
                        target.Referencing.Add(vertex);
                    if (target != vertex && !vertex.Adjacent.Contains(target))
                        vertex.Adjacent.Add(target);
                }
            }
            // Depth-first walk along the references: a table is finished after every table it
            // references, so the finishing order is the generation order.
            foreach (var vertex in m_Vertices)
                if (vertex.GraphVertexState == GraphVertexState.NotVisited)
                    Visit(vertex, new List<Vertex>());
        }

        public static SDGTableDependencies CalculateSDGTableDependencies(SDGProject sdgProject)
        {
            return new SDGTableDependencies(sdgProject);
        }

        private void Visit(Vertex vertex, List<Vertex> path)
        {
            vertex.GraphVertexState = GraphVertexState.CurrentlyVisiting;
            path.Add(vertex);
            foreach (Vertex next in vertex.GetAdjacentVertices())
            {
                if (next.GraphVertexState == GraphVertexState.CurrentlyVisiting)
                    m_Cycles.Add(path.Skip(path.IndexOf(next)).Select(v => v.SDGTable).ToList());
                else if (next.GraphVertexState == GraphVertexState.NotVisited)
                    Visit(next, path);
            }
            path.RemoveAt(path.Count - 1);
            vertex.GraphVertexState = GraphVertexState.FinishedVisited;
            m_ReverseDependencyOrder.Add(vertex.SDGTable);
        }

        public IEnumerable<SDGTable> GetDependencyOrder()
        {
            return Enumerable.Reverse(m_ReverseDependencyOrder);
        }

        public IEnumerable<SDGTable> GetReverseDependencyOrder()
        {
            return m_ReverseDependencyOrder;
        }

        /// <summary>
        /// True when any table of the project, itself included, has a foreign key to this table.
        /// </summary>
        public bool Referenced(SDGTable sdgTable)
        {
            return m_ByTable[sdgTable].Referencing.Count > 0;
        }

        /// <summary>
        /// The tables that have a foreign key to this table.
        /// </summary>
        public IEnumerable<SDGTable> ReferencedTables(SDGTable sdgTable)
        {
            return m_ByTable[sdgTable].Referencing.Cast<Vertex>().Select(v => v.SDGTable);
        }

        public bool HasCycles()
        {
            return m_Cycles.Count > 0;
        }

        public IEnumerable<IEnumerable<SDGTable>> GetTableCycles()
        {
            return m_Cycles;
        }

        private class Vertex : IGraphVertex
        {
            public readonly List<IGraphVertex> Adjacent = new List<IGraphVertex>();
            public readonly List<IGraphVertex> Referencing = new List<IGraphVertex>();

            public Vertex(SDGTable sdgTable)
            {
                SDGTable = sdgTable;
            }

            public SDGTable SDGTable { get; }

            public GraphVertexState GraphVertexState { get; set; }

            public IList<IGraphVertex> GetAdjacentVertices()
            {
                return Adjacent;
            }

            public IList<IGraphVertex> GetReferencingVertices()
            {
                return Referencing;
            }
        }
    }
}
