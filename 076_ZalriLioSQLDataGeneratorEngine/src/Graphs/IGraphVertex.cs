/*
 * Graph vertex with a settable visit state and two lists: vertices it reaches and vertices
 * referencing it.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Engine.Graphs
{
    internal interface IGraphVertex
    {
        GraphVertexState GraphVertexState { get; set; }

        IList<IGraphVertex> GetAdjacentVertices();
        IList<IGraphVertex> GetReferencingVertices();
    }
}
