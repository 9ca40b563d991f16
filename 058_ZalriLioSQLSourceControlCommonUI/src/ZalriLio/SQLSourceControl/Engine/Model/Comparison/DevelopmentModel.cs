namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison
{
    /// <summary>
    /// How a linked database is developed: each developer on a dedicated database, or one database
    /// shared by the team (SingleDatabase and CentralizedDevelopment are that model under the names
    /// other versions' callers use); State is the state-based model.
    /// </summary>
    public enum DevelopmentModel
    {
        Default,
        Dedicated,
        Shared,
        State,
        SingleDatabase = Shared,
        CentralizedDevelopment = Shared
    }
}
