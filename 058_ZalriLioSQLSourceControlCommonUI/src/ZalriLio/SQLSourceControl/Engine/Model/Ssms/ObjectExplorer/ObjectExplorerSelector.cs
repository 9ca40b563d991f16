namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer
{
    /// <summary>
    /// Which database node to select in object explorer, and the connection that reaches it.
    /// </summary>
    public sealed class ObjectExplorerSelector
    {
        public string ServerName { get; set; }

        public string DatabaseName { get; set; }

        public string ConnectionString { get; set; }
    }
}
