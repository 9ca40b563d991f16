/*
 * Shows one warning at a time from a list in a single-row bar. Left and right buttons move an
 * index through the list and a counter shows the position. A link opens the current warning's
 * description in a dialog, and the close button raises CloseWarnings. ShowWarnings supplies the
 * list and resets the index, and every display update goes through UpdateCurrentWarning.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;
using Ninject;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Messages
{
	public partial class WarningMessagesControl : UserControl
	{
		/// <summary>
		/// Starts empty, so clicks made before ShowWarnings find no warning and do nothing.
		/// </summary>
		private List<IWarning> m_Warnings = new List<IWarning>();
		private int             m_WarningIndex;

		[Inject]
		[Bindable(false)]
		[System.Reflection.Obfuscation(Exclude = true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IMainForm MainForm { get; set; }

		[Description("Occurs when you close the warnings.")]
		public event EventHandler CloseWarnings;

		public WarningMessagesControl()
		{
			ObjectFactory.Inject(this);
			InitializeComponent();
			this.m_AutomappedFirstLabel.Text = SQLApplication.Name + " has automatically mapped columns in some tables. These tables have an";
		}

		public void ShowWarnings(List<IWarning> warnings)
		{
			m_Warnings = warnings;
			m_WarningIndex = 0;
			UpdateCurrentWarning();
			// The navigation parts are hidden when there are zero warnings or one.
			var showNavigation = warnings.Count > 1;
			m_Divider1.Visible = showNavigation;
			m_MoveLeft.Visible = showNavigation;
			m_WarningCounts.Visible = showNavigation;
			m_MoveRight.Visible = showNavigation;
			m_Divider2.Visible = showNavigation;
		}

		private void UpdateCurrentWarning()
		{
			// With an empty list the bounds check fails, so the labels keep their previous text.
			if (m_WarningIndex >= 0 && m_WarningIndex < m_Warnings.Count)
			{
				var warning = m_Warnings[m_WarningIndex];
				if (warning.HasDifference)
				{
					m_WarningMessage.Text = warning.FullyQualifiedName + ": " + warning.Title;
				}
				else
				{
					m_WarningMessage.Text = warning.Title;
				}

			    // An auto-mapped warning shows the fixed flow panel with its icon instead of the
			    // message label.
			    var autoMapWarning = warning is AutoMappedWarning;
				m_AutoMapMessage.Visible = autoMapWarning;
			    m_WarningMessage.Visible = !autoMapWarning;
                m_MoreDetails.Visible = !string.IsNullOrEmpty(warning.Description);
				// For index 0 of 3 this shows "1 of 3", disables left and enables right.
				m_WarningCounts.Text = string.Format("{0} of {1}", m_WarningIndex + 1, m_Warnings.Count);
				m_MoveLeft.Enabled = m_WarningIndex > 0;
				m_MoveRight.Enabled = m_WarningIndex < m_Warnings.Count - 1;
			}
		}

		private void m_MoreDetails_Click(object sender, EventArgs e)
		{
			if (m_WarningIndex >= 0 && m_WarningIndex < m_Warnings.Count)
			{
				var warning = m_Warnings[m_WarningIndex];
				// The dialog takes the label text, so it includes the name prefix when the warning
				// has a difference.
				var form = new WarningForm(m_WarningMessage.Text, warning.Description);
				form.ShowDialog(MainForm.DialogParent);
			}
		}

		private void m_MoveLeft_Click(object sender, EventArgs e)
		{
			if (m_WarningIndex > 0)
			{
				m_WarningIndex--;
				UpdateCurrentWarning();
			}
		}

		private void m_MoveRight_Click(object sender, EventArgs e)
		{
			if (m_WarningIndex < m_Warnings.Count - 1)
			{
				m_WarningIndex++;
				UpdateCurrentWarning();
			}
		}

		private void m_Close_Click(object sender, EventArgs e)
		{
			CloseWarnings?.Invoke(this, EventArgs.Empty);
		}
	}
}
