namespace ZalriLio.Update {
    /// <summary>
    /// Images available to display for either a Product, Seat or Update
    /// </summary>
    public enum ImagesEnum
    {
        /// <summary>
        /// No image - Blank icon
        /// </summary>
        Blank,
        /// <summary>
        /// Maintenance icon (For updates only)
        /// </summary>
        Maintenance,
        /// <summary>
        /// Free icon (For seats only)
        /// </summary>
        Free,
        /// <summary>
        /// Trail icon (For seats only)
        /// </summary>
        FreeTrail,
        /// <summary>
        /// Information icon (the default for updates)
        /// </summary>
        info
    }

}
