/*
 * Supplies the Team Foundation Server entry among the location editors as an option control built
 * from two factories, one for a details control and one for a disabled control. The constructor
 * hands m_T1.IsTfsInstalled to SetControl. The event, chosen locations, wizard details,
 * development model and linkability are all forwarded to m_T1.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations
{
    internal sealed class TeamFoundationServerLocationControl :
        OptionControl<TeamFoundationServerLocationDetailsControl, TeamFoundationServerLocationDisabledControl>,
        ISrcLocationControl
    {
        #region Constructors (1) 

        public TeamFoundationServerLocationControl()
            : base(
                () => new TeamFoundationServerLocationDetailsControl(),
                () => new TeamFoundationServerLocationDisabledControl())
        {
            SetControl(m_T1.IsTfsInstalled);
        }

        #endregion Constructors

        public event EventHandler LinkableChangedEvent
        {
            add
            {
                // Subscribers go straight to m_T1, so this control never raises the event itself.
                m_T1.LinkableChangedEvent += value;
            }
            remove
            {
                m_T1.LinkableChangedEvent -= value;
            }
        }

        public bool TryGetChosenSrcCLocations(out ISrcCLocations locations)
        {
            return m_T1.TryGetChosenSrcCLocations(out locations);
        }

        public SrcCSystem SourceControlSystem
        {
            get { return SrcCSystem.TeamFoundationServer; }
        }

        public UserControl AsUserControl
        {
            get { return this; }
        }

        public ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI.WizardDisplayDetails WizardDisplayDetails
        {
            get { return m_T1.WizardDisplayDetails; }
        }

        public AllowedDevelopmentModel AllowedDevelopmentModel
        {
            get
            {
                return m_T1.AllowedDevelopmentModel;
            }
        }

        public bool Linkable
        {
            // IsTfsInstalled is checked first, so Linkable is false without consulting
            // m_T1.Linkable when the installation check fails.
            get { return m_T1.IsTfsInstalled && m_T1.Linkable; }
        }

        bool ISrcLocationControl.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }
    }
}
