namespace ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer
{
    /// <summary>
    /// Which kinds of change an object explorer node (an object or a folder of them) has against
    /// source control. Two states with the same flags are equal, so a state can key a cache.
    /// </summary>
    public sealed class DifferenceState
    {
        /// <summary>A node with a connection but no object collection: shown as probably dropped.</summary>
        public static readonly DifferenceState ProbablyDrop = new DifferenceState(false, false, true, false);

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

        public bool HasAnything => HasNew || HasEdit || HasDrop || HasUnknown;

        /// <summary>
        /// An unknown state is still loading (IconUtils draws no marker for it); any other flag is
        /// a difference.
        /// </summary>
        public DifferenceStateState State =>
            HasUnknown ? DifferenceStateState.Loading : HasAnything ? DifferenceStateState.HasDifferences : DifferenceStateState.Equal;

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
