/*
 * An options page that edits browser settings stored as BooleanString values in the configuration
 * section named by ConfigurationPanel.Identifier. Its controls are built in OnParentChanged, which
 * ends by calling Cancel to load the stored values into them; Commit later writes the control
 * states back. Both Commit and Cancel use the checkbox and combo box fields, so OnParentChanged
 * must have run before either is called.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Reflector.Application
{
	internal class BrowserPropertyPage : Control, IPropertyPage
	{
		#region Fields 

		private IConfigurationManager configurationManager;
		private CheckBox flattenNamespacesCheckBox;
		private CheckBox showInheritedMembersCheckBox;
		private CheckBox versioningCheckBox;
		private CheckBox autoResolveCheckBox;
		private ComboBox visibilityComboBox;

		#endregion

		#region Constructors

		public BrowserPropertyPage(IConfigurationManager configurationManager)
		{
			this.configurationManager = configurationManager;
			this.TabStop = false;
		}

		#endregion

		#region Methods

		#region IPropertyPage Members
		public string Title
		{
			get { return Resources.Browser; }
		}

		public void Commit()
		{
			// Each checkbox writes BooleanString.True or BooleanString.False and passes
			// BooleanString.False as the third argument, the same default that Cancel reads with.
			IConfiguration configuration = this.configurationManager[ConfigurationPanel.Identifier];
			configuration.SetProperty(SettingsNames.FlattenNamespaces, this.flattenNamespacesCheckBox.Checked ? BooleanString.True : BooleanString.False, BooleanString.False);
			configuration.SetProperty(SettingsNames.ShowInheritedMembers, this.showInheritedMembersCheckBox.Checked ? BooleanString.True : BooleanString.False, BooleanString.False);
			configuration.SetProperty(SettingsNames.EnableVersioning, this.versioningCheckBox.Checked ? BooleanString.True : BooleanString.False, BooleanString.False);
			configuration.SetProperty(SettingsNames.AutoResolveAssemblies, this.autoResolveCheckBox.Checked ? BooleanString.True : BooleanString.False, BooleanString.False);
			// Index 0 stores True for ShowPublicMembersOnly and index 1 stores False; with no
			// selection (index -1) the setting is not written at all.
			switch(this.visibilityComboBox.SelectedIndex)
			{
				case 0: configuration.SetProperty(SettingsNames.ShowPublicMembersOnly, BooleanString.True, BooleanString.True); break;
				case 1: configuration.SetProperty(SettingsNames.ShowPublicMembersOnly, BooleanString.False, BooleanString.True); break;
			}
		}

		public void Cancel()
		{
			IConfiguration configuration = this.configurationManager[ConfigurationPanel.Identifier];
			// A setting counts as checked only when it equals BooleanString.True; a missing value
			// falls back to BooleanString.False and leaves the box unchecked.
			this.flattenNamespacesCheckBox.Checked = configuration.GetProperty(SettingsNames.FlattenNamespaces, BooleanString.False) == BooleanString.True;
			this.showInheritedMembersCheckBox.Checked = configuration.GetProperty(SettingsNames.ShowInheritedMembers, BooleanString.False) == BooleanString.True;
			this.versioningCheckBox.Checked = configuration.GetProperty(SettingsNames.EnableVersioning, BooleanString.False) == BooleanString.True;
			this.autoResolveCheckBox.Checked = configuration.GetProperty(SettingsNames.AutoResolveAssemblies, BooleanString.False) == BooleanString.True;

			// ShowPublicMembersOnly defaults to True, so with no stored value the combo box shows
			// "public only". A value that matches neither constant leaves the selection unchanged,
			// which is no selection on a freshly built page.
			switch(configuration.GetProperty(SettingsNames.ShowPublicMembersOnly, BooleanString.True))
			{
				case BooleanString.True: this.visibilityComboBox.SelectedIndex = 0; break;
				case BooleanString.False: this.visibilityComboBox.SelectedIndex = 1; break;
			}
		}
		#endregion

		protected override void OnParentChanged(EventArgs e)
		{
			// Clearing first means each parent change replaces the controls instead of adding a
			// second set, and the fields are reassigned to the new controls.
			this.Controls.Clear();

			this.ClientSize = new Size(256, 240);
			
			// The checkboxes are stacked in 24-pixel steps from y = 0 to y = 72, with the
			// visibility label and combo box placed below them.
			this.autoResolveCheckBox = new CheckBox();
			this.autoResolveCheckBox.FlatStyle = FlatStyle.System;
			this.autoResolveCheckBox.Location = new Point(0, 0);
			this.autoResolveCheckBox.Size = new Size(250, 24);
			this.autoResolveCheckBox.Text = "&Automatically resolve assembly references";
			this.Controls.Add(this.autoResolveCheckBox);

			this.flattenNamespacesCheckBox = new CheckBox();
			this.flattenNamespacesCheckBox.FlatStyle = FlatStyle.System;
			this.flattenNamespacesCheckBox.Location = new Point(0, 24);
			this.flattenNamespacesCheckBox.Size = new Size(200, 24);
			this.flattenNamespacesCheckBox.Text = "&Flatten namespaces";
			this.Controls.Add(this.flattenNamespacesCheckBox);
			
			this.showInheritedMembersCheckBox = new CheckBox();
			this.showInheritedMembersCheckBox.FlatStyle = FlatStyle.System;
			this.showInheritedMembersCheckBox.Location = new Point(0, 48);
			this.showInheritedMembersCheckBox.Size = new Size(200, 24);
			this.showInheritedMembersCheckBox.Text = "Include inherited members";
			this.Controls.Add(this.showInheritedMembersCheckBox);

			this.versioningCheckBox = new CheckBox();
			this.versioningCheckBox.FlatStyle = FlatStyle.System;
			this.versioningCheckBox.Location = new Point(0, 72);
			this.versioningCheckBox.Size = new Size(200, 24);
			this.versioningCheckBox.Text = "Notify strong name version mismatch";
			this.Controls.Add(this.versioningCheckBox);

			Label visibilityLabel = new Label();
			visibilityLabel.FlatStyle = FlatStyle.System;
			visibilityLabel.Text = "Visibility:";
			visibilityLabel.Location = new Point(0, 107);
			visibilityLabel.Size = new Size(55, 16);
			this.Controls.Add(visibilityLabel);

			this.visibilityComboBox = new ComboBox();
			this.visibilityComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.visibilityComboBox.Location = new Point(60, 104);
			this.visibilityComboBox.Width = 123;
			this.visibilityComboBox.Items.Add("public only");
			this.visibilityComboBox.Items.Add("public, family, assembly, famandasm, famorasm, private");
			this.Controls.Add(this.visibilityComboBox);

			// Because the new controls are filled from the configuration here, any uncommitted
			// edits made on the previous set of controls are dropped.
			this.Cancel();

			base.OnParentChanged (e);
		}

		#endregion
	}
}
