using ZalriLio.SQLToolsUI.ProjectConfiguration;

namespace ZalriLio.SQLToolsUI
{
    /// <summary>
    /// A grid selection of OwnerMappingControl: how many rows are picked and the picked rows
    /// (MapsTo the left-side pick, MapsFrom the right-side pick). default(ResettableState) is
    /// the empty selection.
    /// </summary>
    internal partial struct ResettableState {
        internal int SelectionLength;
        internal OwnerMappingRow MapsTo;
        internal OwnerMappingRow MapsFrom;

        /// <summary>
        /// Back to the empty selection (the grid's sorting moved the rows).
        /// </summary>
        internal void Reset()
        {
            this = default(ResettableState);
        }
    }
}
