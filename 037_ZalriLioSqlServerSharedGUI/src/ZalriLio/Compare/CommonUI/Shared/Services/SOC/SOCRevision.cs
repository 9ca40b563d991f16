namespace ZalriLio.Compare.CommonUI.Shared.Services.SOC
{
    /// <summary>A revision of a source-control repository: HEAD (the latest) or a specific one.</summary>
    public class SOCRevision
    {
        public static readonly SOCRevision Head = new SOCRevision("HEAD");

        public SOCRevision(string revision)
        {
            Revision = revision;
        }

        public string Revision { get; }

        public bool IsHead => Revision == Head.Revision;

        /// <summary>What the data source summary shows: "Latest" for HEAD, else the revision.</summary>
        public string FriendlyText() => IsHead ? "Latest" : Revision;
    }
}
