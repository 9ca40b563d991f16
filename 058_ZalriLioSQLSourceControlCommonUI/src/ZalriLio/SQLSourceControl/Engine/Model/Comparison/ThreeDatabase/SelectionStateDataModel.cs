namespace ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase
{
    /// <summary>
    /// A tick or untick of one change on the changes page, named by SimpleChange.Id (written from
    /// the callers).
    /// </summary>
    public sealed class SelectionStateDataModel
    {
        public string Id { get; set; }

        public bool Selected { get; set; }
    }
}
