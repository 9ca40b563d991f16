using System;
using System.Windows.Forms;

namespace ZalriLio.SharedSSMS.Interface
{
    /// <summary>
    /// The studio's connection dialog has closed with the given result.
    /// </summary>
    public class SsmsConnectionDialogClosedEventArgs : EventArgs
    {
        public SsmsConnectionDialogClosedEventArgs(DialogResult dialogResult)
        {
            DialogResult = dialogResult;
        }

        public DialogResult DialogResult { get; }
    }
}
