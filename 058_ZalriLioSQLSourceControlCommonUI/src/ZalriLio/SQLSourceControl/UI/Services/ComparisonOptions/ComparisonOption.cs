namespace ZalriLio.SQLSourceControl.UI.Services.ComparisonOptions
{
    /// <summary>
    /// One comparison option of a linked database, as the options dialog lists it: its name and
    /// whether it is on (written from the callers).
    /// </summary>
    public class ComparisonOption
    {
        public ComparisonOption(string name, bool enabled)
        {
            Name = name;
            Enabled = enabled;
        }

        public string Name { get; }

        public bool Enabled { get; }
    }
}
