namespace ZalriLio.SqlPrompt.Platform.Client
{
    /// <summary>
    /// Whether the platform features are switched on; the Enable/Disable Platform command flips it.
    /// </summary>
    public static class Platform
    {
        public static bool Enabled { get; set; }
    }

    /// <summary>
    /// Asked on every command status read, so platform commands appear and disappear with it.
    /// </summary>
    public interface IPlatformAvailabilityChecker
    {
        bool IsAvailable();
    }
}
