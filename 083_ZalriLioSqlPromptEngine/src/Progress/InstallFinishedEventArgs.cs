using System;
using ZalriLio.SqlPrompt.Engine.Utils;

namespace ZalriLio.SqlPrompt.Engine.Progress
{
    /// <summary>
    /// An important event that has occurred during the installation process.
    /// </summary>
    public class InstallFinishedEventArgs : EventArgs
    {
        /// <summary>
        /// Stored as an int so that flags can be merged atomically through InterlockedUtils.
        /// </summary>
        int results;

        /// <summary>
        /// The setter ORs flags in and never clears them. For example, setting A and then B leaves
        /// A|B.
        /// </summary>
        public RunResults Results { [System.Diagnostics.DebuggerStepThrough] get { return (RunResults)results; } set { InterlockedUtils.Update(ref this.results, r => r | (int)value); } }

        /// <summary>
        /// The constructor sets the starting flags outright; later sets only add to them.
        /// </summary>
        public InstallFinishedEventArgs(RunResults results) { this.results = (int)results; }
    }
}
