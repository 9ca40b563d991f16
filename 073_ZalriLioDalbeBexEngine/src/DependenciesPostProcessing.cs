namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Puts a database's dependency state in order once its objects are all in place (after a
    /// snapshot has been read).
    /// </summary>
    internal static class DependenciesPostProcessing
    {
        /// <summary>
        /// A snapshot may hold no dependency list (its reader can give null): the database then
        /// gets an empty one. With <paramref name="buildGraph"/> the dependency graph is built
        /// anew from the list, as the database's constructor builds it.
        /// </summary>
        internal static void SanitizeDatabaseDependencyRelated(Database database, bool buildGraph)
        {
            if (database.DependenciesBuilder == null)
                database.DependenciesBuilder = new DependenciesBuilder();
            if (buildGraph)
                database.DependenciesGraph = database.DependenciesBuilder.CreateGraph(database);
        }
    }
}
