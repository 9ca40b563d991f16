/*
 * Value type holding a warning's title, description and an optional list of actions.
 */
using System.Collections.Generic;

namespace ZalriLio.SqlServer.SharedGUI.WarningsBar
{
    public struct Warning
    {
        public List<WarningAction> WarningActions { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
