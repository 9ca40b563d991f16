/*
 * Holds only an obsolete constructor marked as an error, so any call fails to compile; the
 * constructor itself does nothing.
 */
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.LoggingSystemMenu
{
    public sealed class LoggingSystemMenu
    {
        [System.Obsolete("Please use LoggingHelpMenu() and AppendDefaultLoggingItemsToMenu() instead", true)]
        public LoggingSystemMenu (IWin32Window window, ILoggingUIInterface loggingUIInterface)
	    {
   
	    }
    
    }
}
