/*
 * Event data for install progress: status text at three levels of detail and a whole-number
 * percentage.
 */
using System;

namespace ZalriLio.Installer.UI.Model
{
    public class InstallProgressEventArgs : EventArgs
    {
        public string Status { get; set; }
        public string StatusDetail { get; set; }
        public string StatusSubDetail { get; set; }
        public int ProgressPercent { get; set; }
    }
}
