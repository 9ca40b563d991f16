namespace ZalriLio.Installer.Model.Interfaces
{
    /// <summary>
    /// Used to check that the target volume has room for the requested installs.
    /// </summary>
    public interface IDiskSpaceFinder
    {
        /// <summary>
        ///     Find the available space (in bytes) on the requested volume
        /// </summary>
        /// <param name="volume">
        ///     The volume to examine
        /// </param>
        /// <returns>
        ///     The number of bytes available on the volume
        /// </returns>
        long FindAvailableSpace(Volume volume);

        /// <summary>
        ///     Gets the <see cref="Volume"/> containing the given path
        /// </summary>
        /// <param name="path">
        ///     The full path to the volume
        /// </param>
        Volume GetVolume(string path);
    }
}
