namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Starts at 1, so a default-initialised value of zero matches no named level.
    /// </summary>
    [ZalriLio.DalbeBex.Engine.SmartAssembly.DoNotObfuscateType]
    public enum PermissionSet
    {
        /// <summary>
        /// Safe.
        /// </summary>
        SAFE = 1,

        /// <summary>
        /// External Access.
        /// </summary>
        EXTERNAL_ACCESS,

        /// <summary>
        /// Unsafe.
        /// </summary>
        UNSAFE
    }
}
