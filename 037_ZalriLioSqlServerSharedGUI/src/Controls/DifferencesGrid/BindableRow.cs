using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid
{
    /// <summary>
    ///     A strongly typed wrapper around an IDifferenceRow, to display one row in the grid.
    ///     It provides some simple properties to bind
    /// </summary>
    public abstract class BindableRow
    {
        public abstract IDifferenceRow DifferenceRow { get; }

        /// <summary>
        /// MatchesFind and ExcludedByFilter are written by BindableRows when the find phrase or
        /// filter changes. They are virtual so a subclass can pass the filter state on to the
        /// wrapped row.
        /// </summary>
        public virtual bool MatchesFind { get; set; }
        public virtual bool ExcludedByFilter { get; set; }

        public abstract bool IsIncluded { get; }
        /// <summary>
        /// Rows that are not syncable are left out of the "selected" and "excluding equals" counts.
        /// </summary>
        public abstract bool IsSyncable { get; }

        public abstract string ObjectTypeName { get; }

        // === LEFT
        public abstract bool LExists { get; }

        public abstract IObjectTypeDescription LObjectTypeDescription { get; }
        public abstract string LObjectTypeName { get; }
        public abstract string LOwner { get; }
        public abstract string LName { get; }

        // === INTERMEDIATE
        public abstract string DifferenceTypeDescription { get; }

        // === RIGHT
        public abstract bool RExists { get; }

        public abstract IObjectTypeDescription RObjectTypeDescription { get; }
        public abstract string RObjectTypeName { get; }
        public abstract string ROwner { get; }
        public abstract string RName { get; }
    }
}
