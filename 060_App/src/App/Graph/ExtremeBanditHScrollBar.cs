/*
 * A user control that fills its width with a horizontal scroll bar and reserves an 18 by 18 blank
 * square at its right end. Callers reach the inner scroll bar through ScrollBar to set its range
 * and handle its events.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace App.Graph
{
	internal class ExtremeBanditHScrollBar : UserControl
	{
		public ExtremeBanditHScrollBar()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			m_HScrollBar = new DevExpress.XtraEditors.HScrollBar();
			m_SpacerPanel = new PanelControl();
			((ISupportInitialize)m_SpacerPanel).BeginInit();
			base.SuspendLayout();
			m_HScrollBar.Dock = DockStyle.Fill;
			m_HScrollBar.Location = new Point(0, 0);
			m_HScrollBar.Name = "m_HScrollBar";
			m_HScrollBar.Size = new Size(430, 18);
			m_HScrollBar.TabIndex = 1;
			m_SpacerPanel.BorderStyle = BorderStyles.NoBorder;
			m_SpacerPanel.Dock = DockStyle.Right;
			m_SpacerPanel.Location = new Point(430, 0);
			m_SpacerPanel.Name = "m_SpacerPanel";
			m_SpacerPanel.Size = new Size(18, 18);
			m_SpacerPanel.TabIndex = 2;
			m_SpacerPanel.Text = "panelControl1";
			base.Controls.Add(m_HScrollBar);
			base.Controls.Add(m_SpacerPanel);
			base.Name = "ExtremeBanditHScrollBar";
			base.Size = new Size(448, 18);
			((ISupportInitialize)m_SpacerPanel).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Returns the inner control itself, so changes made through it apply directly to the
		/// displayed bar.
		/// </summary>
		public DevExpress.XtraEditors.HScrollBar ScrollBar
		{
			get
			{
				return m_HScrollBar;
			}
		}

		private readonly System.ComponentModel.Container components;

		private DevExpress.XtraEditors.HScrollBar m_HScrollBar;

		private PanelControl m_SpacerPanel;
	}
}
