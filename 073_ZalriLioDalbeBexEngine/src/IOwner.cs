namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// A database principal that can own objects and be a role member: a user or a role.
    /// </summary>
    public interface IOwner : IDatabaseObject
    {
    }
}
