/*
 * Dialog for editing a table mapping's left and right WHERE clauses. SetWhereClause loads both
 * clauses, puts an example text into each empty box, and records in m_LeftSet and m_RightSet
 * whether each box holds real text. The match checkbox disables the right box and mirrors left
 * text into it. LWhereClause and RWhereClause return an empty string for a side still showing the
 * example, so the example is never returned.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces.HelpService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.SqlServer.SharedGUI.Forms;
using ZalriLio.SqlServer.SharedGUI.Model.Data.Mapping;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SchemaMapping
{
	internal class FilterAddForm : BaseForm
	{
		/// <summary>
		/// Example text shown in a box while that side's flag is false.
		/// </summary>
		const string c_Example = "Example:\r\nid >= 100";
		/// <summary>
		/// Set true by loading a non-empty clause, by the box's Enter handler, or (right side) by
		/// mirroring left text.
		/// </summary>
		bool m_LeftSet;
		bool m_RightSet;
		string m_RightWhereClauseText;
		private System.ComponentModel.IContainer components;
		private Label m_FilterLabel;
		private CheckBox m_WhereClausesMatch;
		private TableLayoutPanel m_TopTableLayoutPanel;
		private Label m_LeftObjectName;
		private Label m_RightObjectName;
		private PictureBox m_LeftDatasourceImage;
		private PictureBox m_RightDatasourceImage;
		private TextBox m_LWhereClause;
		private TextBox m_RWhereClause;
		private TableLayoutPanel tableLayoutPanel2;
		private Panel panel1;
		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_Cancel;
		private ZalriLio.Honeycomb.Winforms.HoneycombButton m_OK;

		public FilterAddForm()
		{
			ObjectFactory.Inject( this );
			InitializeComponent();
			EnableDisableTextBoxes();
		}

		public string LWhereClause
		{
			get { return m_LeftSet ? m_LWhereClause.Text : string.Empty; }
		}

		public string RWhereClause
		{
			// With matching on, the right clause is the left one: typing "id >= 100" on the left
			// gives that on both sides.
			get { return m_WhereClausesMatch.Checked ? LWhereClause : ( m_RightSet ? m_RWhereClause.Text : string.Empty ); }
		}

		/// <summary>
		/// Marked for Ninject property injection and hidden from the designer; used by the help
		/// handler.
		/// </summary>
		[Ninject.Inject]
		[System.Reflection.Obfuscation( Exclude = true )]
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public IHelpService HelpService { get; set; }

		/// <summary>
		/// Both entry points load the same way through SetWhereClause.
		/// </summary>
		public void SetWhereClauseSingular( IProjectConfigurationController controller, ITableMapping tableMapping )
		{
			SetWhereClause( controller, tableMapping );
		}

		public void SetWhereClauseMultiple( IProjectConfigurationController controller, ITableMapping tableMapping )
		{
			SetWhereClause( controller, tableMapping );
		}

		void SetWhereClause( IProjectConfigurationController controller, ITableMapping tableMapping )
		{
			m_RightWhereClauseText = tableMapping.RWhereClause;
			// Checked when both clauses are empty or equal. Setting it may fire CheckedChanged
			// before the boxes are filled, but the lines below overwrite both boxes.
			m_WhereClausesMatch.Checked = ( string.IsNullOrEmpty( tableMapping.LWhereClause ) && string.IsNullOrEmpty( tableMapping.RWhereClause ) ) || tableMapping.LWhereClause == tableMapping.RWhereClause;

			if (string.IsNullOrEmpty( tableMapping.LWhereClause ))
			{
				m_LeftSet = false;
				m_LWhereClause.Text = c_Example;
			}
			else
			{
				m_LeftSet = true;
				m_LWhereClause.Text = tableMapping.LWhereClause;
			}

			// Must follow the left block: with both clauses empty, writing the example into the
			// left box fires its TextChanged, which mirrors it right and sets m_RightSet true;
			// this branch then resets m_RightSet to false.
			if (string.IsNullOrEmpty( tableMapping.RWhereClause ))
			{
				m_RightSet = false;
				m_RWhereClause.Text = c_Example;
			}
			else
			{
				m_RightSet = true;
				m_RWhereClause.Text = tableMapping.RWhereClause;
			}

			m_LeftDatasourceImage.Image = controller.GetLeftDataSourceImage( ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService.DataSourceImageSize.Size16 );
			m_LeftObjectName.Text = tableMapping.LObject.FullyQualifiedName;
			m_RightDatasourceImage.Image = controller.GetRightDataSourceImage( ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService.DataSourceImageSize.Size16 );
			m_RightObjectName.Text = tableMapping.RObject.FullyQualifiedName;

			// Needed because CheckedChanged, which also updates the enabled state, fires only when
			// Checked actually changed.
			EnableDisableTextBoxes();
		}

		void m_WhereClausesMatch_CheckedChanged( object sender, EventArgs e )
		{
			EnableDisableTextBoxes();
			// If the left box still shows the example, LWhereClause is empty and the right box is
			// cleared; unchecking leaves the right text as it was.
			m_RWhereClause.Text = m_WhereClausesMatch.Checked ? LWhereClause : m_RWhereClause.Text;
		}

		void EnableDisableTextBoxes()
		{
			m_RWhereClause.Enabled = !m_WhereClausesMatch.Checked;
		}

		void m_LWhereClause_TextChanged( object sender, EventArgs e )
		{
			// Marking the right side set keeps the mirrored text as the right clause if matching
			// is later turned off.
			if (m_WhereClausesMatch.Checked)
			{
				m_RightWhereClauseText = m_LWhereClause.Text;
				m_RWhereClause.Text = m_RightWhereClauseText;
				m_RightSet = true;
			}
		}

		/// <summary>
		/// The first focus clears the example so typing doesn't append to it; later focus keeps the
		/// text.
		/// </summary>
		void m_LWhereClause_Enter( object sender, EventArgs e )
		{
			if (!m_LeftSet)
				m_LWhereClause.Text = "";

			m_LeftSet = true;
		}

		void m_RWhereClause_Enter( object sender, EventArgs e )
		{
			if (!m_RightSet)
				m_RWhereClause.Text = "";

			m_RightSet = true;
		}

		private void FilterAddForm_HelpRequested( object sender, HelpEventArgs hlpevent )
		{
			// Setting Handled stops the help request from going on to parent controls.
			HelpService.ShowHelpTopicByContextID( this, HelpContextId.SCHEMA_CUSTOM_EDITOR );
			hlpevent.Handled = true;
		}

		#region InitializeComponents
		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Five-column top table: left box spans columns 0 and 1, right box columns 3 and 4, with a
		/// 29-pixel middle gap; the bottom strip has a 1-pixel separator and OK and Cancel as
		/// Accept and Cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_FilterLabel = new System.Windows.Forms.Label();
			this.m_WhereClausesMatch = new System.Windows.Forms.CheckBox();
			this.m_TopTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.m_LeftObjectName = new System.Windows.Forms.Label();
			this.m_RightObjectName = new System.Windows.Forms.Label();
			this.m_LeftDatasourceImage = new System.Windows.Forms.PictureBox();
			this.m_RightDatasourceImage = new System.Windows.Forms.PictureBox();
			this.m_LWhereClause = new System.Windows.Forms.TextBox();
			this.m_RWhereClause = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_Cancel = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			this.m_OK = new ZalriLio.Honeycomb.Winforms.HoneycombButton();
			this.m_TopTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_LeftDatasourceImage)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_RightDatasourceImage)).BeginInit();
			this.tableLayoutPanel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_FilterLabel
			// 
			this.m_FilterLabel.AutoSize = true;
			this.m_TopTableLayoutPanel.SetColumnSpan(this.m_FilterLabel, 5);
			this.m_FilterLabel.Location = new System.Drawing.Point(12, 9);
			this.m_FilterLabel.Name = "m_FilterLabel";
			this.m_FilterLabel.Size = new System.Drawing.Size(457, 15);
			this.m_FilterLabel.TabIndex = 0;
			this.m_FilterLabel.Text = "Filter the rows that will be included in the comparison for the selected tables o" +
    "r views.";
			// 
			// m_WhereClausesMatch
			// 
			this.m_WhereClausesMatch.AutoSize = true;
			this.m_TopTableLayoutPanel.SetColumnSpan(this.m_WhereClausesMatch, 5);
			this.m_WhereClausesMatch.Location = new System.Drawing.Point(12, 37);
			this.m_WhereClausesMatch.Name = "m_WhereClausesMatch";
			this.m_WhereClausesMatch.Size = new System.Drawing.Size(289, 19);
			this.m_WhereClausesMatch.TabIndex = 1;
			this.m_WhereClausesMatch.Text = "Use the same WHERE clause for both data sources";
			this.m_WhereClausesMatch.UseVisualStyleBackColor = true;
			this.m_WhereClausesMatch.CheckedChanged += new System.EventHandler(this.m_WhereClausesMatch_CheckedChanged);
			// 
			// m_TopTableLayoutPanel
			// 
			this.m_TopTableLayoutPanel.ColumnCount = 5;
			this.m_TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.m_TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.m_TopTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_TopTableLayoutPanel.Controls.Add(this.m_FilterLabel, 0, 0);
			this.m_TopTableLayoutPanel.Controls.Add(this.m_WhereClausesMatch, 0, 1);
			this.m_TopTableLayoutPanel.Controls.Add(this.m_LeftObjectName, 0, 2);
			this.m_TopTableLayoutPanel.Controls.Add(this.m_RightObjectName, 4, 2);
			this.m_TopTableLayoutPanel.Controls.Add(this.m_LeftDatasourceImage, 1, 2);
			this.m_TopTableLayoutPanel.Controls.Add(this.m_RightDatasourceImage, 3, 2);
			this.m_TopTableLayoutPanel.Controls.Add(this.m_LWhereClause, 0, 3);
			this.m_TopTableLayoutPanel.Controls.Add(this.m_RWhereClause, 3, 3);
			this.m_TopTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TopTableLayoutPanel.Location = new System.Drawing.Point(0, 35);
			this.m_TopTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.m_TopTableLayoutPanel.Name = "m_TopTableLayoutPanel";
			this.m_TopTableLayoutPanel.Padding = new System.Windows.Forms.Padding(9);
			this.m_TopTableLayoutPanel.RowCount = 4;
			this.m_TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
			this.m_TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
			this.m_TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
			this.m_TopTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_TopTableLayoutPanel.Size = new System.Drawing.Size(606, 250);
			this.m_TopTableLayoutPanel.TabIndex = 2;
			// 
			// m_LeftObjectName
			// 
			this.m_LeftObjectName.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.m_LeftObjectName.AutoSize = true;
			this.m_LeftObjectName.Location = new System.Drawing.Point(190, 70);
			this.m_LeftObjectName.Name = "m_LeftObjectName";
			this.m_LeftObjectName.Size = new System.Drawing.Size(76, 15);
			this.m_LeftObjectName.TabIndex = 2;
			this.m_LeftObjectName.Text = "owner.object";
			// 
			// m_RightObjectName
			// 
			this.m_RightObjectName.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_RightObjectName.AutoSize = true;
			this.m_RightObjectName.Location = new System.Drawing.Point(339, 70);
			this.m_RightObjectName.Name = "m_RightObjectName";
			this.m_RightObjectName.Size = new System.Drawing.Size(76, 15);
			this.m_RightObjectName.TabIndex = 3;
			this.m_RightObjectName.Text = "owner.object";
			// 
			// m_LeftDatasourceImage
			// 
			this.m_LeftDatasourceImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LeftDatasourceImage.Location = new System.Drawing.Point(269, 63);
			this.m_LeftDatasourceImage.Margin = new System.Windows.Forms.Padding(0);
			this.m_LeftDatasourceImage.Name = "m_LeftDatasourceImage";
			this.m_LeftDatasourceImage.Size = new System.Drawing.Size(19, 30);
			this.m_LeftDatasourceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_LeftDatasourceImage.TabIndex = 4;
			this.m_LeftDatasourceImage.TabStop = false;
			// 
			// m_RightDatasourceImage
			// 
			this.m_RightDatasourceImage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RightDatasourceImage.Location = new System.Drawing.Point(317, 63);
			this.m_RightDatasourceImage.Margin = new System.Windows.Forms.Padding(0);
			this.m_RightDatasourceImage.Name = "m_RightDatasourceImage";
			this.m_RightDatasourceImage.Size = new System.Drawing.Size(19, 30);
			this.m_RightDatasourceImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_RightDatasourceImage.TabIndex = 5;
			this.m_RightDatasourceImage.TabStop = false;
			// 
			// m_LWhereClause
			// 
			this.m_TopTableLayoutPanel.SetColumnSpan(this.m_LWhereClause, 2);
			this.m_LWhereClause.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_LWhereClause.Location = new System.Drawing.Point(12, 96);
			this.m_LWhereClause.Multiline = true;
			this.m_LWhereClause.Name = "m_LWhereClause";
			this.m_LWhereClause.Size = new System.Drawing.Size(273, 142);
			this.m_LWhereClause.TabIndex = 6;
			this.m_LWhereClause.TextChanged += new System.EventHandler(this.m_LWhereClause_TextChanged);
			this.m_LWhereClause.Enter += new System.EventHandler(this.m_LWhereClause_Enter);
			// 
			// m_RWhereClause
			// 
			this.m_TopTableLayoutPanel.SetColumnSpan(this.m_RWhereClause, 2);
			this.m_RWhereClause.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RWhereClause.Location = new System.Drawing.Point(320, 96);
			this.m_RWhereClause.Multiline = true;
			this.m_RWhereClause.Name = "m_RWhereClause";
			this.m_RWhereClause.Size = new System.Drawing.Size(274, 142);
			this.m_RWhereClause.TabIndex = 7;
			this.m_RWhereClause.Enter += new System.EventHandler(this.m_RWhereClause_Enter);
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Control;
			this.tableLayoutPanel2.ColumnCount = 2;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 496F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.m_Cancel, 1, 1);
			this.tableLayoutPanel2.Controls.Add(this.m_OK, 0, 1);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 285);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(606, 35);
			this.tableLayoutPanel2.TabIndex = 3;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.ControlDark;
			this.tableLayoutPanel2.SetColumnSpan(this.panel1, 2);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(606, 1);
			this.panel1.TabIndex = 0;
			// 
			// m_Cancel
			// 
			this.m_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_Cancel.Location = new System.Drawing.Point(502, 7);
			this.m_Cancel.Margin = new System.Windows.Forms.Padding(6);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new System.Drawing.Size(87, 22);
			this.m_Cancel.TabIndex = 1;
			this.m_Cancel.Text = "Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			// 
			// m_OK
			// 
			this.m_OK.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.m_OK.ButtonStyle = ZalriLio.Honeycomb.Winforms.HoneycombButtonStyle.Primary;
			this.m_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_OK.Location = new System.Drawing.Point(403, 7);
			this.m_OK.Margin = new System.Windows.Forms.Padding(6);
			this.m_OK.Name = "m_OK";
			this.m_OK.Size = new System.Drawing.Size(87, 22);
			this.m_OK.TabIndex = 2;
			this.m_OK.Text = "OK";
			this.m_OK.UseVisualStyleBackColor = true;
			// 
			// FilterAddForm
			// 
			this.AcceptButton = this.m_OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CancelButton = this.m_Cancel;
			this.ClientSize = new System.Drawing.Size(606, 320);
			this.Controls.Add(this.m_TopTableLayoutPanel);
			this.Controls.Add(this.tableLayoutPanel2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FilterAddForm";
			this.Text = "WHERE Clause Editor";
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.FilterAddForm_HelpRequested);
			this.m_TopTableLayoutPanel.ResumeLayout(false);
			this.m_TopTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_LeftDatasourceImage)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_RightDatasourceImage)).EndInit();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
