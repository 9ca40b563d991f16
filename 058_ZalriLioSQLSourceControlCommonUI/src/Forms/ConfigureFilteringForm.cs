/*
 * Shows a filter-rule editor for the bound database in a resizable dialog. The constructor builds
 * the filter control from the bound-database getter and filter-type factory, docks it in the
 * designer's content panel, and passes on the selected object types. Save stores the control's
 * state and then broadcasts a database-context change.
 */
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	internal partial class ConfigureFilteringForm
	:
		BaseFormWithButtons
	{
		internal
		ConfigureFilteringForm(
			IViewController viewController,
			IBoundDatabaseGetter boundDatabaseGetter,
			IFilterTypeFactory filterTypeFactory,
			IUIOptions uiOptions,
			IEventAggregator eventAggregator,
			IEnumerable<ObjectType>? selectedObjectTypes
		)
		:
			base( uiOptions )
		{
			m_EventAggregator = eventAggregator;

			// Creates the label and content panel used below, so it must come first.
			InitializeComponent();

			m_DatabaseContextNameLabel.Initialize( viewController, uiOptions );
			
			m_ConfigureFilterControl = new ConfigureFilterControl();
			m_ConfigureFilterControl.Initialize( boundDatabaseGetter, filterTypeFactory );
			// May be null, since the parameter is nullable; the control receives the value as
			// given.
			m_ConfigureFilterControl.ObjectTypes = selectedObjectTypes;
			m_ConfigureFilterControl.Dock = DockStyle.Fill;
			m_ContentPanel.Controls.Add( m_ConfigureFilterControl );
		}

		private void
		m_SaveButton_Click(
			object? sender,
			System.EventArgs e
		)
		{
			m_ConfigureFilterControl.SaveState();
			m_EventAggregator.SendMessage<DatabaseContextChangedEvent>();
		}
	}
}
