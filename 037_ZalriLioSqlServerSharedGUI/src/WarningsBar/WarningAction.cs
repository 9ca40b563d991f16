/*
 * One action offered on a warning: its label, callback, availability check, and whether it appears
 * as a button or a link.
 */
using System;

namespace ZalriLio.SqlServer.SharedGUI.WarningsBar
{
    public struct WarningAction
    {
        public string ActionName { get; set; }
        public Action Action { get; set; }
        public Func<bool> IsAvailable { get; set; }
        public ControlType CtrlType { get; set; }

        public enum ControlType
        {
            BUTTON = 0,
            LINK = 1
        }
    }
}
