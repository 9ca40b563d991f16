/*
 * Dialog that lists the loaded add-ins by name and location and lets the user add or remove them.
 * Every change goes through the IAddInManager that the caller sets, and the list is then rebuilt
 * from the manager's AddIns. The AddInManager property must be set before the dialog is shown,
 * because both the buttons and Populate use it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Reflector.Application
{
	internal class AddInDialog : UserInterface.Dialog
	{
		private IAddInManager addInManager;
		private ListView itemList = new ListView();
		private Button addButton = new Button();
		private Button removeButton = new Button();

		public AddInDialog()
		{
			Text = "Manage Add-ins";
			ClientSize = new Size(390, 258);

			Button okButton = new Button();
			okButton.FlatStyle = FlatStyle.System;
			okButton.Location = new Point(302, 24);
			okButton.Text = "&OK";
			okButton.Size = new Size(75, 23);
			okButton.TabIndex = 0;
			okButton.DialogResult = DialogResult.OK;
			this.Controls.Add(okButton);

			AcceptButton = okButton;
			// OK is both the accept and cancel button, so Enter and Esc both close with
			// DialogResult.OK.
			CancelButton = okButton;

			addButton.FlatStyle = FlatStyle.System;
			addButton.Location = new Point(302, 56);
			addButton.Text = "&Add...";
			addButton.Size = new Size(75, 23);
			addButton.TabIndex = 1;
			addButton.Click += new EventHandler(Add_Click);
			this.Controls.Add(addButton);

			removeButton.FlatStyle = FlatStyle.System;
			removeButton.Location = new Point(302, 88);
			removeButton.Text = "&Remove";
			removeButton.Size = new Size(75, 23);
			removeButton.TabIndex = 2;
			removeButton.Click += new EventHandler(Remove_Click);
			this.Controls.Add(removeButton);

			Label currentAddInsLabel = new Label();
			currentAddInsLabel.FlatStyle = FlatStyle.System;
			currentAddInsLabel.Location = new Point(8, 8);
			currentAddInsLabel.Text = "Current &Add-ins";
			currentAddInsLabel.Size = new Size(100, 16);
			this.Controls.Add(currentAddInsLabel);

			ColumnHeader[] itemColumns = new ColumnHeader[2];

			itemColumns[0] = new ColumnHeader();
			itemColumns[0].Text = "Name";
			itemColumns[0].Width = 200;

			itemColumns[1] = new ColumnHeader();
			itemColumns[1].Text = "Location";
			itemColumns[1].Width = 500;

			itemList = new ListView();
			itemList.TabIndex = 0;
			itemList.Location = new Point(8, 24);
			itemList.Size = new Size(286, 226);
			itemList.View = View.Details;
			itemList.Columns.AddRange(itemColumns);
			itemList.MultiSelect = false;
			itemList.FullRowSelect = true;
			itemList.GotFocus += new EventHandler(ItemList_GotFocus);
			itemList.SelectedIndexChanged += new EventHandler(ItemList_SelectedIndexChanged);
			this.Controls.Add(itemList);
		}

		public IAddInManager AddInManager 
		{
			get { return addInManager; }
			// Setting the manager immediately fills the list.
			set { addInManager = value; Populate(); }
		}

		private void Add_Click(Object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Filter = StringTable.GetString("AddinDialog.Assemblies");
			// Browsing starts in the folder of the module that holds App.
			openFileDialog.InitialDirectory = Path.GetDirectoryName(typeof(App).Module.FullyQualifiedName);
			openFileDialog.Title = "Open";
			openFileDialog.Multiselect = true;
			// If ShowDialog throws, result stays None and nothing is loaded.
			DialogResult result = DialogResult.None;

			try 
			{
				result = openFileDialog.ShowDialog(this);
			} 
			catch(InvalidOperationException ioe) 
			{
				MessageBox.Show(null, ioe.Message, StringTable.GetString("Application.Name"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			if (result == DialogResult.OK)
			{
				// All selected files go to the manager in one call, then the list is rebuilt from
				// what the manager now holds.
				addInManager.Load(openFileDialog.FileNames);
				Populate();
			}
		}

		private void Remove_Click(Object sender, EventArgs e)
		{
			if (itemList.SelectedItems.Count != 0)
			{
				// MultiSelect is false, so at most one item is handled; it leaves the view before
				// being unloaded, and Populate redraws from the manager.
				foreach (AddInItem item in itemList.SelectedItems)
				{
					item.Remove();
					addInManager.Unload(item.AddIn);
				}

				Populate();
			}
		}

		private void ItemList_GotFocus(Object sender, EventArgs e)
		{
			// When the list gets focus with nothing selected, the first row is selected so
			// keyboard users have a current item.
			if (itemList.SelectedItems.Count == 0 && itemList.Items.Count > 0)
			{
				itemList.Items[0].Focused = true;
				itemList.Items[0].Selected = true;
			}
		}

		private void ItemList_SelectedIndexChanged(Object sender, EventArgs e)
		{
			// Remove is usable only while a row is selected.
			removeButton.Enabled = itemList.SelectedItems.Count != 0;
		}

		private void Populate()
		{
			// Rebuilt from scratch each time, so the view always matches the manager's current
			// list.
			itemList.Items.Clear();

			foreach (IAddIn addIn in addInManager.AddIns)
			{
				AddInItem item = new AddInItem();
				item.AddIn = addIn;
				itemList.Items.Add(item);
			}
		}

		private class AddInItem : ListViewItem
		{
			public IAddIn AddIn
			{
				get { return ((IAddIn) Tag); }
				// The add-in is kept in Tag for the getter. Each set appends one more subitem, so
				// Populate makes a new item for every add-in instead of reusing one.
				set 
				{
					Tag = value;
					ImageIndex = 151;
					Text = value.Name;
					SubItems.Add(value.Location);
				}
			}
		}
	}
}
