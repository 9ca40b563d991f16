namespace ZalriLio.Client.ActivationPlugin.Shared
{
    /// <summary>
    /// The stored, encrypted form of a licence, as read from its file.
    /// </summary>
    public sealed class SerialisedLicence
    {
        public SerialisedLicence(byte[] content)
        {
            Content = content;
        }

        public byte[] Content { get; }
    }
}
