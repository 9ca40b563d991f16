using System;

namespace ZalriLio.SQLSourceControl.ObjectDifferencePane
{
    /// <summary>
    /// How much of the changes list's height the difference pane takes (written from the callers).
    /// </summary>
    public enum DockSize
    {
        Most,
        Quarter,
        Collapsed
    }

    public class ChangeDockSizeEventArgs : EventArgs
    {
        public ChangeDockSizeEventArgs(DockSize dockSize)
        {
            DockSize = dockSize;
        }

        public DockSize DockSize { get; }
    }
}
