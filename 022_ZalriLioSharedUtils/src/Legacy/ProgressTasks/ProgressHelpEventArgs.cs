// ZalriLio.Legacy.ProgressTasks: the progress-task model under the name its callers use, written from
// ZalriLio.Shared.Utils(.ProgressTasks) in this part.
using System;

namespace ZalriLio.Legacy.ProgressTasks
{
    public class ProgressHelpEventArgs : EventArgs
    {
        /// <summary>
        /// Set by a HelpRequested handler; FireHelpEvent returns true only when it is.
        /// </summary>
        bool m_HasBeenHandled;

        /// <summary>
        /// A bool to set in the event handlers for a help event is handled
        /// </summary>
        public bool Handled
        {
            get { return m_HasBeenHandled; }
            set { m_HasBeenHandled = value; }
        }
    }
}
