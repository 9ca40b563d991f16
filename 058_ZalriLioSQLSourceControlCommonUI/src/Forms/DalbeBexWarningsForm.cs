/*
 * Shows a non-empty collection of warnings in a resizable dialog with accept and cancel buttons.
 * The caption and button texts come from resource strings, and the window icon is picked by the
 * highest severity found among the warnings. The embedded review page displays the warnings, and
 * the closing button sets the dialog result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Model;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    internal partial class DalbeBexWarningsForm : BaseFormWithButtons
	{
        internal DalbeBexWarningsForm(ICollection<IWarning> warnings) : base(ServiceLocator.Get<UIOptions>())
		{
            if (warnings == null)
                throw new ArgumentNullException("warnings");

            if (!warnings.Any())
                throw new ArgumentOutOfRangeException("warnings", "This parameter cannot be empty");

			// Must run before anything below touches a control, because it creates the buttons and
			// the review page.
			InitializeComponent();
			Text = UiStrings.DalbeBexWarningsCaption;
			m_AcceptButton.Text = UiStrings.DalbeBexWarningsAcceptButtonText;
			m_CancelButton.Text = UiStrings.DalbeBexWarningsCancelButtonText;

			var maximumSeverity = EngineUtils.MaximumWarningSeverity(warnings);
			Icon = UiUtils.GetIconForWarningSeverity(maximumSeverity);

			// The warnings are bound last, after the page exists and the icon has been chosen.
			m_SyncReviewPage.BoundValue = warnings;
		}
	}
}
