using System;
using System.ComponentModel;

namespace ZalriLio.SQL.Shared
{
    [EditorBrowsable(EditorBrowsableState.Never)]    
    public class ProgressHelpEventArgs : EventArgs
	{
        private bool handled;

        /// <summary>
        /// Create a new ProgressHelpEventArgs
        /// </summary>
        public ProgressHelpEventArgs()
        {
        }

        /// <summary>
        /// Indicate whether the help event was handled or not
        /// </summary>
        public bool Handled
        {
            get
            {
                return handled;
            }
            set
            {
                handled = value;
            }
        }
    }
}
