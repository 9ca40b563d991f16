namespace ZalriLio.SqlPrompt.Options.ConnectionColoring
{
    /// <summary>
    /// Tab coloring's settings: the environments and which server or database is in each.
    /// </summary>
    public sealed class ColoringSettings
    {
        public IServerCategories Categories { get; set; } = new ServerCategories();

        public IServersWithCategory ColoredServers { get; set; } = new ServersWithCategory();

        /// <summary>
        /// The environment of that name, or <see cref="ServerCategory.Default"/> when there is none.
        /// </summary>
        public IServerCategory GetCategoryByName(string name) =>
            Categories.TryGetCategory(name, out var category) ? category : ServerCategory.Default;

        public void SetServerCategory(string server, string database, IServerCategory category, bool isShared) =>
            ColoredServers.SetCategory(server, database, category.Name, isShared);

        /// <summary>
        /// The environment set for exactly this server and database (no fall back from a database
        /// to its server), or <see cref="ServerCategory.Default"/>.
        /// </summary>
        public IServerCategory GetCategoryForExactMatch(string server, string database) =>
            ColoredServers.TryGetCategory(server, database, out var name) ? GetCategoryByName(name) : ServerCategory.Default;
    }
}
