// Stands in for the Team Foundation Server location panel, which works through the Team Foundation
// client (a host: no such client is here). It reports the client as not installed, so the panel
// shows TeamFoundationServerLocationDisabledControl and is never linkable.
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal sealed class TeamFoundationServerLocationDetailsControl : UserControl
    {
        public bool IsTfsInstalled => false;

        public bool Linkable => false;

        public WizardDisplayDetails WizardDisplayDetails => new WizardDisplayDetails("Team Foundation Server");

        public AllowedDevelopmentModel AllowedDevelopmentModel => AllowedDevelopmentModel.SharedAndDedicated;

        public event EventHandler LinkableChangedEvent { add { } remove { } }

        public bool TryGetChosenSrcCLocations(out ISrcCLocations locations)
        {
            locations = null;
            return false;
        }
    }
}
