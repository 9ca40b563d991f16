namespace ZalriLio.BackupReader.SqbReader
{
    /// <summary>
    /// Identifies the supported encryption modes.
    /// </summary>
    internal enum TVDIEncryptionMode
        : int // To help with marshalling the numbers to/from SQL Server
    {
        /// <summary>
        /// Means that the file isn't encrypted at all.
        /// </summary>
        None = 0,

        /// <summary>
        /// In this mode, each buffer within the VDI is encrypted in AES-256 using
        /// the key derived from the password given to SQL Server.
        /// The initialization vector doesn't vary within an encrypted section.
        /// Used for versions 3.x only.
        /// </summary>
        Enc256v3 = 1,

        /// <summary>
        /// Same as Enc256v4, except it uses AES-128.
        /// Used for versions 4.x only.
        /// </summary>
        Enc128v4 = 2,

        /// <summary>
        /// In this mode, the header is encrypted in AES-256 using the key derived from
        /// the password given to SQL Server.
        /// The IV is always zero.
        /// The rest of the extents have their own initialization vectors derived from
        /// the stream header, the part num and the extent num.
        /// Used for versions 4.x only.
        /// </summary>
        Enc256v4 = 3,

        /// <summary>
        /// Same as Enc256v5, except it uses AES-128.
        /// Used for versions 5.x only.
        /// </summary>
        Enc128v5 = 4,

        /// <summary>
        /// In this mode, the TVDIHeader4.ID_END and .ID_EXT sections are unencrypted,
        /// because they identify the file as encrypted.
        /// The rest of the header is encrypted in AES-256 using the key derived from the
        /// password given to SQL Server.
        /// An initialization vector called "counter" is derived from HeaderEx.
        /// The rest of the extents use both AES-256 and this same counter.
        /// Used for versions 5.x only.
        /// </summary>
        Enc256v5 = 5
    }
}
