namespace ZalriLio.Usage.Client
{
    /// <summary>
    /// A provider for user IDs.
    /// </summary>
    public interface IUserIdProvider
    {
        /// <summary>
        /// Gets the identifying user ID.
        /// </summary>
        string IdentifyingUserId { get; }

        /// <summary>
        /// Gets the non-identifying user ID.
        /// </summary>
        string NonIdentifyingUserId { get; }
    }
}
