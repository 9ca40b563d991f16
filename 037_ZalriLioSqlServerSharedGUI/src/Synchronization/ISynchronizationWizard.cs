/*
 * Raises events when the synchronization wizard is cancelled or closed.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.Synchronization
{
    public interface ISynchronizationWizard
    {
        event EventHandler<EventArgs> Cancelled;
        event EventHandler Closed;
    }
}
