/*
 * User control that picks source-control locations for one SrcCSystem. Callers read Linkable and
 * subscribe to LinkableChangedEvent to re-read it when it changes. TryGetChosenSrcCLocations
 * fetches the chosen locations in Try style.
 */
using System;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.CommonUI.Controls.FromSQLToolsUI;
using ZalriLio.SQLSourceControl.CommonUI.Controls.SrcControlLocations;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls;

internal interface ISrcLocationControl
{
    SrcCSystem SourceControlSystem { get; }
    WizardDisplayDetails WizardDisplayDetails { get; }

    bool TryGetChosenSrcCLocations(out ISrcCLocations locations);

    bool Linkable { get; }
    bool Visible { get; set; }

    event EventHandler LinkableChangedEvent;
    UserControl AsUserControl { get; }

    /// <summary>
    /// Holds an AllowedDevelopmentModel value: 1, 2, or 3 when both flag bits are set.
    /// </summary>
    AllowedDevelopmentModel AllowedDevelopmentModel { get; }
}
