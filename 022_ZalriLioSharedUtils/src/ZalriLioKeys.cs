namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// The suite's public key in the forms that permission attributes take.
    /// </summary>
    public static class ZalriLioKeys
    {
        /// <summary>
        /// The public key as a hexadecimal literal with its "0x" prefix.
        /// </summary>
        public const string ZalriLioPublicKeyWith0x = "0x" + PublicKeys.ZalriLio;
    }
}
