namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// Defines the durability of a memory-optimized table
    /// </summary>
    public enum DurabilityTypes : byte
    {
        /// <summary>
        /// Byte-backed; keep values fixed.
        /// </summary>
        SchemaAndData = 0,
        SchemaOnly = 1,
    }
}
