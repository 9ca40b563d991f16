/*
 * Lists the modules loaded into the current process in a grid, as an about box. The constructor
 * builds two SortableModuleList instances once: every module with a non-empty product version, and
 * the subset not marked native. The grid starts on the managed subset, sorted ascending by its
 * first column. The check box swaps the grid between the two lists. Clicking a column header flips
 * a sort direction kept in that column's Tag. Every sort reaches SortableModuleList.ApplySortCore,
 * which reorders the items in place and raises a Reset.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using App.Resources;
using ZalriLio.Shared.Controls.UI;

namespace Configuration2
{
	/// <summary>
	/// An about box, based on a data grid, data source is the modules loaded into the current process.
	/// </summary>
	internal class LoadedModulesForm : Form
	{
		private Button doneButton;
		private DataGridView modulesGrid;
		private Panel buttonPanel;
		private DataGridViewColumn pathColumn;
		private DataGridViewColumn nameColumn;
		private DataGridViewColumn versionColumn;
		private DataGridViewColumn runtimeColumn;
		private DataGridViewColumn nativeColumn;
		private CheckBox filterCheckBox;
		private readonly System.ComponentModel.Container components;
		private LoadedModulesForm.SortableModuleList allModules;
		private LoadedModulesForm.SortableModuleList dotNetModules;

		/// <summary>
		/// InitializeComponent must run first, because LoadModules binds and sorts modulesGrid and
		/// reads Columns[0].
		/// </summary>
		public LoadedModulesForm(Icon icon)
		{
			InitializeComponent();
			LoadModules();
			Icon = icon;
		}

		private void LoadModules()
		{
			this.Text = string.Format((string)StringTable2.TextAt162330Len42(), Assembly.GetExecutingAssembly().GetName().Name);
			ProcessModuleCollection processModuleCollection = Process.GetCurrentProcess().Modules;

			allModules = new SortableModuleList();
			dotNetModules = new SortableModuleList();
			foreach (ProcessModule pm in processModuleCollection)
			{
				try
				{
					// Modules with an empty product version go in neither list; a null
					// ProductVersion throws here and lands in the catch below.
					if (pm.FileVersionInfo.ProductVersion.Length != 0)
					{
						// Building a LoadedModule opens the module file to decide whether it is
						// managed, so this is the costly step of the loop.
						ZalriLio.Shared.Controls.UI.LoadedModule loadedAssembly = new LoadedModule(pm);
						allModules.Add(loadedAssembly);

						// The same instance is shared, so each managed module sits in both lists.
						if (!loadedAssembly.NativeModule)
							dotNetModules.Add(loadedAssembly);
					}
				}
				catch (NullReferenceException)
				{
					// Some system modules are in the list when processModuleCollection is obtained, but are then unloaded before we get round to reading their properties.
					// Such modules are simply left out.
				}
			}

			modulesGrid.DataSource = dotNetModules;
			// Seeding the Tag with Ascending matches the initial sort, so the first click on
			// column 0 turns it Descending.
			modulesGrid.Columns[0].Tag = System.ComponentModel.ListSortDirection.Ascending;
			// On a bound grid this sort goes to the data source's ApplySortCore, not to the grid's
			// own row sort.
			modulesGrid.Sort(modulesGrid.Columns[0],ListSortDirection.Ascending);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		///  Initializes form.
		/// </summary>
		private void InitializeComponent()
		{
			this.Name = "ReflectorRVAModal";
			this.Text = "ReflectorRVAModal";
			doneButton = new Button();
			modulesGrid = new DataGridView();
			nameColumn = new DataGridViewTextBoxColumn();
			pathColumn = new DataGridViewTextBoxColumn();
			versionColumn = new DataGridViewTextBoxColumn();
			nativeColumn = new DataGridViewCheckBoxColumn();
			runtimeColumn = new DataGridViewTextBoxColumn();
			buttonPanel = new Panel();
			filterCheckBox = new CheckBox();
			((ISupportInitialize)(modulesGrid)).BeginInit();
			buttonPanel.SuspendLayout();
			this.SuspendLayout();
			doneButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			doneButton.DialogResult = DialogResult.Cancel;
			doneButton.Location = new Point(668, 20);
			doneButton.Name = (string)StringTable2.TextAt19862Len24();
			doneButton.TabIndex = 0;
			doneButton.Text = (string)StringTable2.TextAt46336Len4();
			modulesGrid.Dock = DockStyle.Fill;
			modulesGrid.Location = new Point(0, 0);
			modulesGrid.Name = (string)StringTable2.TextAt161334Len18();
			modulesGrid.Size = new Size(752, 566);
			modulesGrid.TabIndex = 0;
			modulesGrid.Columns.AddRange(new DataGridViewColumn[] { nameColumn, pathColumn, versionColumn, runtimeColumn, nativeColumn });
			modulesGrid.Name = (string)StringTable2.TextAt161334Len18();
			modulesGrid.AllowUserToAddRows = false;
			modulesGrid.AllowUserToDeleteRows = false;
			modulesGrid.AllowUserToOrderColumns = false;
			modulesGrid.AllowUserToResizeColumns = true;
			modulesGrid.AllowUserToResizeRows = false;
			modulesGrid.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
			modulesGrid.Font = new Font((string)StringTable2.TextAt86548Len12(), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			//
			// module name column
			//
			nameColumn.HeaderText = (string)StringTable2.TextAt160988Len22();
			nameColumn.DataPropertyName = "ModuleName";
			nameColumn.Name = (string)StringTable2.TextAt160516Len22();
			nameColumn.Visible = true;
			nameColumn.Width = 121;
			nameColumn.ReadOnly = true;
			// 
			// module path column
			// 
			pathColumn.HeaderText = "File Path";
			pathColumn.DataPropertyName = "FileName";
			pathColumn.Name = (string)StringTable2.TextAt159890Len22();
			pathColumn.Visible = true;
			pathColumn.Width = 281;
			pathColumn.ReadOnly = true;
			// 
			// module version column
			// 
			versionColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			versionColumn.HeaderText = (string)StringTable2.TextAt159552Len30();
			versionColumn.DataPropertyName = "ProductVersion";
			versionColumn.Name = (string)StringTable2.TextAt158678Len22();
			versionColumn.Visible = true;
			versionColumn.Width = 113;
			versionColumn.ReadOnly = true;
			// 
			// native module column
			// 
			nativeColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
			nativeColumn.HeaderText = (string)StringTable2.TextAt133406Len12();
			nativeColumn.DataPropertyName = "NativeModule";
			nativeColumn.Name = (string)StringTable2.TextAt133406Len12();
			nativeColumn.Visible = true;
			nativeColumn.Width = 71;
			nativeColumn.ReadOnly = true;
			// 
			// module runtime column
			//
			runtimeColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			runtimeColumn.HeaderText = ".NET Runtime Version";
			runtimeColumn.DataPropertyName = "DotNetVersion";
			runtimeColumn.Name = (string)StringTable2.TextAt156592Len22();
			runtimeColumn.Visible = true;
			runtimeColumn.Width = 144;
			runtimeColumn.ReadOnly = true;
			//
			// button panel
			// 
			buttonPanel.BorderStyle = BorderStyle.None;
			buttonPanel.Controls.Add(this.filterCheckBox);
			buttonPanel.Controls.Add(this.doneButton);
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Location = new Point(0, 566);
			buttonPanel.Name = (string)StringTable2.TextAt156382Len26();
			buttonPanel.Size = new Size(752, 56);
			buttonPanel.TabIndex = 2;
			buttonPanel.Text = (string)StringTable2.TextAt156382Len26();
			// 
			// module filter check box
			// 
			filterCheckBox.FlatStyle = FlatStyle.System;
			filterCheckBox.Location = new Point(16, 16);
			filterCheckBox.Name = (string)StringTable2.TextAt156080Len18();
			filterCheckBox.Size = new Size(400, 24);
			filterCheckBox.TabIndex = 1;
			filterCheckBox.Text = (string)StringTable2.TextAt155930Len38();
			filterCheckBox.CheckedChanged += OnFilterCheckedChanged;
			// 
			// ReflectorRVAModal
			// 
			AutoScaleBaseSize = new Size(5,13);
			ClientSize = new System.Drawing.Size(752,622);
			this.Controls.Add(this.modulesGrid);
			this.Controls.Add(buttonPanel);
			this.Name = "ReflectorRVAModal";
			this.Text = (string)StringTable2.TextAt222702Len30();
			((ISupportInitialize)this.modulesGrid).EndInit();
			buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// A column whose Tag holds no ListSortDirection sorts Descending first; for example,
		/// clicking the version header gives Descending, and clicking it again gives Ascending.
		/// </summary>
		private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			object obj;
			ListSortDirection topLevelColumnOrder;
			if ((obj = modulesGrid.Columns[e.ColumnIndex].Tag) != null && obj is ListSortDirection)
			{
				topLevelColumnOrder = (ListSortDirection) obj;
				if (topLevelColumnOrder == ListSortDirection.Ascending)
				{
					topLevelColumnOrder = ListSortDirection.Descending;
					modulesGrid.Columns[e.ColumnIndex].Tag = System.ComponentModel.ListSortDirection.Descending;
				}
				else
				{
					topLevelColumnOrder = System.ComponentModel.ListSortDirection.Ascending;
					modulesGrid.Columns[e.ColumnIndex].Tag = System.ComponentModel.ListSortDirection.Ascending;
				}
			}
			else
			{
				topLevelColumnOrder = System.ComponentModel.ListSortDirection.Descending;
				modulesGrid.Columns[e.ColumnIndex].Tag = System.ComponentModel.ListSortDirection.Descending;
			}

			modulesGrid.Sort(modulesGrid.Columns[e.ColumnIndex], topLevelColumnOrder);
		}

		private void OnFilterCheckedChanged(object sender, EventArgs e)
		{
			if (!filterCheckBox.Checked)
				modulesGrid.DataSource = dotNetModules;
			else
				modulesGrid.DataSource = allModules;
			
			// After a list swap the grid always sorts by column 0 ascending; the Tags already set
			// on columns stay unchanged.
			modulesGrid.Sort(modulesGrid.Columns[0], ListSortDirection.Ascending);
		}
		#region Nested Types

		/// <summary>
		/// BindingList does not sort by default; these overrides turn sorting on so the grid's
		/// header sorts work on module rows.
		/// </summary>
		internal class SortableModuleList : BindingList<ZalriLio.Shared.Controls.UI.LoadedModule>
		{
			private ListSortDirection sortDirection = ListSortDirection.Ascending;
			private PropertyDescriptor sortProperty;
			private bool isSorted;

			internal class PropertyComparer<T> : System.Collections.Generic.IComparer<T>
			{
				private readonly PropertyDescriptor property;
				private readonly ListSortDirection direction;

				public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
				{
					this.property = property;
					this.direction = direction;
				}

				/// <summary>
				/// The direction only flips the sign: in a descending sort, a raw result of 1
				/// becomes -1.
				/// </summary>
				public int Compare(T obj1, T obj2)
				{
					int num = CompareValues(GetPropertyValue(obj1, property.Name), GetPropertyValue(obj2, property.Name));

					if (direction != System.ComponentModel.ListSortDirection.Ascending)
						return -num;

					return num;
				}

				/// <summary>
				/// Strings and bools take the IComparable path; other values are compared by
				/// equality, then by their string forms.
				/// </summary>
				private static int CompareValues(object first, object second)
				{
					if (first is IComparable)
						return ((IComparable) first).CompareTo(second);

					if (first.Equals(second))
						return 0;

					return first.ToString().CompareTo(second.ToString());
				}
		
				private static object GetPropertyValue(T item, string propertyName)
				{
					// The descriptor's name must match a public property of T, such as ModuleName
					// or NativeModule.
					return typeof (T).GetProperty(propertyName).GetValue(item, null);
				}
			}
			protected override bool IsSortedCore
			{
				get
				{
					return isSorted;
				}
			}

			protected override bool SupportsSortingCore
			{
				get { return true; }
			}

			protected override ListSortDirection SortDirectionCore
			{
				get { return sortDirection; }
			}

			protected override PropertyDescriptor SortPropertyCore
			{
				get { return sortProperty; }
			}

			protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
			{
				sortProperty = property;
				sortDirection = direction;

				// The list is sorted in place only when the backing store is a List; otherwise it
				// is marked unsorted and its order is left as it was.
				System.Collections.Generic.List<ZalriLio.Shared.Controls.UI.LoadedModule> items = this.Items as System.Collections.Generic.List<ZalriLio.Shared.Controls.UI.LoadedModule>;
				if (items != null)
				{
					PropertyComparer<ZalriLio.Shared.Controls.UI.LoadedModule> orderByComparer = new PropertyComparer<ZalriLio.Shared.Controls.UI.LoadedModule>(property, direction);
					items.Sort(orderByComparer);
					isSorted = true;
				}
				else
				{
					isSorted = false;
				}

				// A Reset makes the bound grid read every row again; it is raised even when no
				// sort was done.
				OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
			}

			/// <summary>
			/// The items keep their sorted order; only the sort flags are cleared.
			/// </summary>
			protected override void RemoveSortCore()
			{
				isSorted = false;
				sortProperty = null;
			}
		}
		#endregion
	}
}
