namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms
{
    /// <summary>
    /// How a database's link to source control changed (Unlinked is BecameUnlinked under the name
    /// the unlinking code uses).
    /// </summary>
    public enum DatabaseLinkStateChange
    {
        BecameLinked,
        BecameUnlinked,
        BecameInvalid,
        Unlinked = BecameUnlinked
    }
}
