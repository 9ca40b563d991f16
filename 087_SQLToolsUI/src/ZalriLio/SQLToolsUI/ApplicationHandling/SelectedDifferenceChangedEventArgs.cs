using ZalriLio.DalbeBex.Engine;
using System;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    /// <summary>
    /// Event args to indicate that a difference has been selected
    /// </summary>
    public class SelectedDifferenceChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction and cannot be changed by handlers.
        /// </summary>
        private readonly bool multipleDifferences;
        private readonly IDifference selected;

        /// <summary>
        /// New selected difference.
        /// </summary>
        public IDifference SelectedDifference
        {
            get { return selected; }
        }

        /// <summary>
        /// Are multiple differences selected?
        /// </summary>
        public bool MultipleDifferences
        {
            get { return multipleDifferences; }
        }

        /// <summary>
        /// The difference is stored as given; the constructor does not check it against
        /// multipleDifferences, so it may be null or just one of several selected.
        /// </summary>
        public SelectedDifferenceChangedEventArgs(IDifference difference, bool multipleDifferences)
        {
            selected = difference;
            this.multipleDifferences = multipleDifferences;
        }
    }
}
