/*
 * Holds one settable percentage that extraction progress events carry.
 */
using System;

namespace ZalriLio.InstallerEngine.Interfaces
{
    public class ExtractionProgressEventArgs : EventArgs
    {
        public double ProgressPercent { get; set; }
    }
}
