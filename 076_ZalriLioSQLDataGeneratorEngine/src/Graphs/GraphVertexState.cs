/*
 * Marks a vertex as not visited, being visited or finished during a graph walk.
 */
namespace ZalriLio.SQLDataGenerator.Engine.Graphs
{
    internal enum GraphVertexState
    {
        NotVisited,
        CurrentlyVisiting,
        FinishedVisited
    }
}
