/*
 * Hosts a data-linking control in a resizable dialog. The constructor builds the control, docks it
 * in the designer's content panel and reports an opening event. Save stores the control's state
 * and then broadcasts a database-context change, while Cancel skips both steps.
 */
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	internal partial class ConfigureDataForm
	:
		BaseFormWithButtons
	{
		internal
		ConfigureDataForm(
			IViewController viewController,
			IBoundDatabaseGetter boundDatabaseGetter,
			IUIOptions uiOptions,
			IEventAggregator eventAggregator,
			IEnumerable<DatabaseObjectId>? selectedDatabaseObjectIdSet,
			IUsageReporter usageReporter
		)
		:
			base( uiOptions )
		{
			m_EventAggregator = eventAggregator;

			// Creates the label and content panel used below, so it must run first.
			InitializeComponent();

			m_DatabaseContextNameLabel.Initialize( viewController, uiOptions );

			m_ConfigureDataControl = new ConfigureDataControl();
			m_ConfigureDataControl.Initialize( boundDatabaseGetter, usageReporter );
			m_ConfigureDataControl.InitialHightlightedItem = selectedDatabaseObjectIdSet;
			m_ConfigureDataControl.Dock = DockStyle.Fill;

			m_UsageReporter = usageReporter;

			m_ContentPanel.Controls.Add( m_ConfigureDataControl );
			
			m_UsageReporter.Send(
				AnEvent.Called( "staticdata.link.edit" )
			);
		}

		private void
		m_SaveButton_Click(
			object? sender,
			System.EventArgs e
		)
		{
			m_ConfigureDataControl.SaveState();
			// Sent only after SaveState, so the change is announced once the state is stored; the
			// button's OK result then closes the dialog.
			m_EventAggregator.SendMessage<DatabaseContextChangedEvent>();
		}

	}
}
