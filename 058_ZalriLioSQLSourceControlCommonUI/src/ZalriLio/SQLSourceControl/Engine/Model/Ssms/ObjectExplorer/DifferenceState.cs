namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer
{
    /// <summary>
    /// Which kinds of change an object explorer node (an object or a folder of them) has against
    /// source control. Two states with the same flags are equal, so a state can key a cache.
    /// </summary>
    public sealed class DifferenceState
    {
        public DifferenceState(bool hasNew, bool hasEdit, bool hasDrop, bool hasUnknown)
        {
            HasNew = hasNew;
            HasEdit = hasEdit;
            HasDrop = hasDrop;
            HasUnknown = hasUnknown;
        }

        public bool HasNew { get; }

        public bool HasEdit { get; }

        public bool HasDrop { get; }

        public bool HasUnknown { get; }

        public override bool Equals(object obj)
        {
            return obj is DifferenceState other && other.HasNew == HasNew && other.HasEdit == HasEdit &&
                   other.HasDrop == HasDrop && other.HasUnknown == HasUnknown;
        }

        public override int GetHashCode()
        {
            return (HasNew ? 1 : 0) | (HasEdit ? 2 : 0) | (HasDrop ? 4 : 0) | (HasUnknown ? 8 : 0);
        }
    }
}
