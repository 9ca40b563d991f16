namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    // The purpose of this is to help identify unmapped owners in a schema mapping screen
    public class UnmappedOwner : IUnmappedObject<string>, IHasSourceTarget
    {
        public UnmappedOwner(string source, string target)
        {
            Source = source;
            Target = target;
        }
        
        /// <summary>
        /// Falls back to the other side so a one-sided owner sorts beside its name.
        /// </summary>
        public string SourceOrderSort  => Source ?? Target;
        public string TargetOrderSort => Target ?? Source;

        public string Source { get; }
        public string Target { get; }

        /// <summary>
        /// A side counts as present only when it is non-null. An empty string still counts as
        /// present.
        /// </summary>
        public bool HasSource => Source != null;
        public bool HasTarget => Target != null;
    }
}
