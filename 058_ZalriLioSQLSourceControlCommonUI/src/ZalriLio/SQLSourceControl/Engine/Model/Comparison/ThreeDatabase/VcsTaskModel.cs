namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase
{
    /// <summary>
    /// One change the user chose for a source-control task, named by SimpleChange.Id (written from
    /// the callers: none chosen opens a blank migration script).
    /// </summary>
    public sealed class VcsTaskModel
    {
        public string Id { get; set; }
    }
}
