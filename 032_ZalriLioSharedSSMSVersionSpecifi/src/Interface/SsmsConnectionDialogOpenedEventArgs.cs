using System;
using System.Windows.Forms;

namespace ZalriLio.SharedSSMS.Interface
{
    /// <summary>
    /// The studio's connection dialog has been shown.
    /// </summary>
    public class SsmsConnectionDialogOpenedEventArgs : EventArgs
    {
        public SsmsConnectionDialogOpenedEventArgs(Form dialog)
        {
            Dialog = dialog;
        }

        public Form Dialog { get; }
    }
}
