/*
 * Shows the outcome of an activation: a heading, one coloured row per distinct product name, and
 * an optional note below. A row is light green when its licence is valid or has valid status, and
 * red otherwise. StartPage turns the form's accept button into an enabled OK button and hides the
 * spare and cancel buttons, so closing with OK is the only path left.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using App.Resources;
using App.Licensing.Activation2;
using ZalriLio.Licensing.Client.UI.Properties;
using ZalriLio.Licensing.Client.WebService;
using ZalriLio.Licensing.Client.UI.Controls;

namespace ZalriLio.Licensing.Client.UI.Pages
{
	public class SuccessPage : UserControl, ILicensingPage
	{
		private readonly string m_Title;

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private RichTextLabel m_TextAbove;
		private RichTextLabel m_TextBelow;
		private FlowLayoutPanel m_FlowLayoutPanel;

		/// <summary>
		/// Passes a null note, so the lower label stays hidden.
		/// </summary>
		public SuccessPage(string title, string aboveText, IEnumerable<Licence> licences) :
            this(title, aboveText, null, licences)
		{}

        public SuccessPage(string title, string aboveText, string belowText, IEnumerable<Licence> licences)
		{
			InitializeComponent();

			m_Title = title;
			m_TextAbove.Text = aboveText;
		    if(!string.IsNullOrEmpty(belowText))
		    {
                m_TextBelow.Text = belowText;
		        m_TextBelow.Visible = true;
		    }

			m_FlowLayoutPanel.SuspendLayout();

			// Sorts a copy, leaving the caller's sequence untouched. The de-duplication below
			// skips only a name equal to the one just added, so it relies on the sort placing
			// equal product names together.
			List<Licence> licenceList = new List<Licence>(licences);
			licenceList.Sort(LicenceSorting.NameSorter);

			string last = "";
			foreach( Licence licence in licenceList )
			{
				// For names A, A, B this adds two rows. The first licence of each name decides the
				// colour, and later ones with that name are ignored.
				if (!licence.ProductName.Equals(last))
				{
					m_FlowLayoutPanel.Controls.Add(new ProductStatus(
							(licence.Valid || licence.Status == LicenceStatus.valid)
								? Color.LightGreen
								: Color.Red,
							licence.ProductName));
					last = licence.ProductName;
				}
			}

			// Layout was suspended so each added row does not trigger its own relayout.
			m_FlowLayoutPanel.ResumeLayout(true);
		}

		public string Title
		{
			get { return m_Title; }
		}

		public void StartPage(LicensingForm licensingForm)
		{
			Button acceptButton = (Button)licensingForm.AcceptButton;
			acceptButton.Text = Resources.ButtonTexts_OK;
			acceptButton.Enabled = true;
			acceptButton.Visible = true;

			licensingForm.OtherButton.Visible = false;
			((Button)licensingForm.CancelButton).Visible = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The single-column table holds the heading, the product list (which takes the remaining
		/// height and scrolls), and the initially hidden lower note.
		/// </summary>
		private void InitializeComponent()
		{
			tableLayoutPanel1 = new TableLayoutPanel();
			m_TextAbove = new RichTextLabel();
			m_FlowLayoutPanel = new FlowLayoutPanel();
			m_TextBelow = new RichTextLabel();
			tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			//
			// tableLayoutPanel1
			//
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(m_TextAbove, 0, 0);
			tableLayoutPanel1.Controls.Add(m_FlowLayoutPanel, 0, 1);
			tableLayoutPanel1.Controls.Add(m_TextBelow, 0, 2);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = (string)StringTable2.StringSegment013();
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new Size(419, 233);
			tableLayoutPanel1.TabIndex = 0;
			//
			// m_TextAbove
			//
			m_TextAbove.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_TextAbove.Location = new Point(3, 3);
			m_TextAbove.Margin = new Padding(3, 3, 3, 17);
			m_TextAbove.Name = (string)StringTable2.StringSegment119();
			m_TextAbove.RTFText = (string)StringTable2.StringSegment120();
			m_TextAbove.Size = new Size(413, 14);
			m_TextAbove.TabIndex = 2;
			//
			// m_FlowLayoutPanel
			//
			m_FlowLayoutPanel.AutoScroll = true;
			m_FlowLayoutPanel.Dock = DockStyle.Fill;
			m_FlowLayoutPanel.FlowDirection = FlowDirection.TopDown;
			m_FlowLayoutPanel.Location = new Point(0, 34);
			m_FlowLayoutPanel.Margin = new Padding(0);
			m_FlowLayoutPanel.Name = (string)StringTable2.StringSegment121();
			m_FlowLayoutPanel.Size = new Size(419, 165);
			m_FlowLayoutPanel.TabIndex = 1;
			//
			// m_TextBelow
			//
			m_TextBelow.Dock = DockStyle.Fill;
			m_TextBelow.Location = new Point(3, 202);
			m_TextBelow.Margin = new Padding(3, 3, 3, 17);
			m_TextBelow.Name = (string)StringTable2.StringSegment122();
			m_TextBelow.RTFText = (string)StringTable2.StringSegment120();
			m_TextBelow.Size = new Size(413, 14);
			m_TextBelow.TabIndex = 2;
			m_TextBelow.Visible = false;
			//
			// SuccessPage
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(tableLayoutPanel1);
			this.Name = (string)StringTable2.StringSegment123();
			this.Size = new Size(419, 233);
			tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
