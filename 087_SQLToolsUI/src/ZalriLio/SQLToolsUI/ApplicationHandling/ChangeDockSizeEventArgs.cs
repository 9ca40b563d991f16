using System;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    /// <summary>
    /// Event args to indicate that a dock has been resized or is being resized
    /// </summary>
    public class ChangeDockSizeEventArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor, so every handler sees the same size.
        /// </summary>
        private readonly DockSize dockSize;

        /// <summary>
        /// New width/height.
        /// </summary>
        public DockSize DockSize
        {
            get { return dockSize; }
        }

        public ChangeDockSizeEventArgs(DockSize size)
        {
            dockSize = size;
        }
    }
}
