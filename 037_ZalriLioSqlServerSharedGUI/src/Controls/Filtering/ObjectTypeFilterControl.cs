/*
 * A row control for one object type in a filter list. A checkbox includes or excludes the type,
 * and edit and delete buttons show beside a rule description when custom filters are enabled and
 * the row is active. ObjectFilterType, CustomFiltersEnabled and SetActive together decide what is
 * visible, the checkbox state and the row height. Clicks, owner keyboard calls (OnSpace, OnEnter,
 * OnDelete), mouse entry anywhere in the row and checkbox focus are raised as events carrying the
 * description.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Honeycomb.Winforms.Drawing;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SqlServer.SharedGUI.Controls.Filtering.FilteringEventArgs;
using ZalriLio.SqlServer.SharedGUI.Images.Helpers;

namespace ZalriLio.SqlServer.SharedGUI.Controls.Filtering
{
	internal partial class ObjectTypeFilterControl : UserControl, IObjectTypeFilterControl
	{
		/// <summary>
		/// A null description gives the "All object types included" row.
		/// </summary>
		public ObjectTypeFilterControl()
			: this(null)
		{
		}

		public ObjectTypeFilterControl(IObjectTypeDescription objectType)
		{
			InitializeComponent();

			ObjectTypeDescription = objectType;

			m_ObjectTypeCheckBox.Text = ObjectTypeDescription == null
				? "All object types included"
				: ObjectTypeDescription.NameSingular;

			m_ObjectTypeCheckBox.CheckStateChanged += CheckStateChangedHandler;

			m_FilterDescriptionLabel.ForeColor = HoneycombColors.Red5;

			m_DeleteFilterButton.Image = HoneycombImageCache.GetImage(HoneycombImage.icon_16_delete, Hue.Blue);
			m_EditFilterButton.Image = HoneycombImageCache.GetImage(HoneycombImage.edit_16x16, Hue.Blue);

			// The tooltips copy the checkbox text once here, so a later Text assignment does not
			// change them.
			m_ToolTip.SetToolTip(m_DeleteFilterButton, "Clear the filter rule for " + m_ObjectTypeCheckBox.Text);
			m_ToolTip.SetToolTip(m_EditFilterButton, "Edit the filter rule for " + m_ObjectTypeCheckBox.Text);

			m_ObjectTypeCheckBox.GotFocus += (s, e) => OnReceivedFocus();

			// Runs after InitializeComponent so that every child control already exists to be
			// hooked.
			ApplyMouseEvents(this);

			// Both flags are still false here, so the button panel starts hidden.
			ShowOrHideButtons();

		}

		public IObjectTypeDescription ObjectTypeDescription { get; }

		public ObjectType ObjectTypeOrNone => ObjectTypeDescription?.ObjectType ?? ObjectType.None;

		/// <summary>
		/// When false, the checkbox text keeps the Checked colour whatever its state; when true it
		/// is coloured per state, red for Unchecked.
		/// </summary>
		public bool ChangeBackColor { get; set; } = false;

		public override string Text
		{
			get { return m_ObjectTypeCheckBox.Text; }
			set { m_ObjectTypeCheckBox.Text = value; }
		}

		public event EventHandler<ObjectTypeFilterEventArgs> CheckStateChanged;
		public event EventHandler<ObjectTypeEventArgs> EditClicked;
		public event EventHandler<ObjectTypeEventArgs> DeleteClicked;
		public event EventHandler<ObjectTypeEventArgs> MouseEntered;
		public event EventHandler<ObjectTypeEventArgs> ReceivedFocus;

		public void OnSpace()
		{
			// The checkbox is disabled while the type is Filtered, so the toggle is skipped then;
			// otherwise the toggle reports through CheckStateChangedHandler.
			if (m_ObjectTypeCheckBox.Enabled)
			{
				m_ObjectTypeCheckBox.Checked = !m_ObjectTypeCheckBox.Checked;
			}
		}

		public void OnEnter()
		{
			RaiseEditEvent();
		}

		public void OnDelete()
		{
			RaiseDeleteEvent();
		}

		public void SetWidth(int width)
		{
			Width = width;
		}

		public void SetFilterText(string filterText)
		{
			m_FilterDescriptionLabel.Text = filterText;
			// ObjectFilterType and CustomFiltersEnabled also set this label's Visible, so
			// whichever is called last decides.
			m_FilterDescriptionLabel.Visible = !string.IsNullOrEmpty(m_FilterDescriptionLabel.Text);
		}

		private ObjectFilterType m_ObjectFilterType;
		private bool IsFiltered => m_ObjectFilterType == ObjectFilterType.Filtered;

		public ObjectFilterType ObjectFilterType
		{
			get { return m_ObjectFilterType; }
			set
			{
				m_ObjectFilterType = value;

				// Under Filtered the rule decides inclusion, so the description and delete button
				// show and the checkbox is disabled.
				m_FilterDescriptionLabel.Visible = IsFiltered;
				m_DeleteFilterButton.Visible = IsFiltered;
				m_ObjectTypeCheckBox.Enabled = !IsFiltered;

				// The flag stops this programmatic change from raising CheckStateChanged, while
				// the colour still updates; finally clears it even when an unknown value throws.
				try
				{
					m_DoNotSendCheckStateChanged = true;
					m_ObjectTypeCheckBox.CheckState = GetCheckStateFromFilterType(m_ObjectFilterType);
				}
				finally
				{
					m_DoNotSendCheckStateChanged = false;
				}
				SetHeight();
			}
		}

		private bool m_CustomFiltersEnabled;

		public bool CustomFiltersEnabled
		{
			get { return m_CustomFiltersEnabled; }
			set
			{
				m_CustomFiltersEnabled = value;
				m_FilterDescriptionLabel.Visible = m_CustomFiltersEnabled;
				ShowOrHideButtons();
				SetHeight();
			}
		}

		public bool HasFocus => m_ObjectTypeCheckBox.Focused || m_DeleteFilterButton.Focused || m_EditFilterButton.Focused || m_FilterDescriptionLabel.Focused;

		public void SetActive(bool active)
		{
			m_Active = active;
			// High contrast mode gets no highlight.
			BackColor = m_Active && !SystemInformation.HighContrast ? HoneycombColors.Blue1 : Color.Transparent;
			ShowOrHideButtons();
			if (m_Active)
			{
				// Focusing the checkbox also raises ReceivedFocus through its GotFocus handler.
				m_ObjectTypeCheckBox.Focus();
			}
		}

		private bool m_Active;

		/// <summary>
		/// Include gives Checked, Exclude gives Unchecked, and IncludeAll and Filtered give
		/// Indeterminate; any other value throws.
		/// </summary>
		private static CheckState GetCheckStateFromFilterType(ObjectFilterType objectFilterType)
		{
			switch (objectFilterType)
			{
				case ObjectFilterType.Include:
					return CheckState.Checked;
				case ObjectFilterType.Exclude:
					return CheckState.Unchecked;
				case ObjectFilterType.IncludeAll:
				case ObjectFilterType.Filtered:
					return CheckState.Indeterminate;
				default:
					throw new ArgumentOutOfRangeException("objectFilterType", objectFilterType, null);
			}
		}

		private static Color GetForeColorForCheckState(CheckState checkState)
		{
			// High contrast mode always uses the system text colour, whatever the state.
			if (SystemInformation.HighContrast)
			{
				return SystemColors.WindowText;
			}
			switch (checkState)
			{
				case CheckState.Unchecked:
					return HoneycombColors.Red5;
				case CheckState.Checked:
					return HoneycombColors.Gray6;
				case CheckState.Indeterminate:
					return HoneycombColors.Gray4;
				default:
					throw new ArgumentOutOfRangeException("checkState", checkState, null);
			}
		}

		private void OnReceivedFocus()
		{
			if (ReceivedFocus != null)
			{
				ReceivedFocus(this, new ObjectTypeEventArgs(ObjectTypeDescription));
			}
		}

		private void m_EditFilterButton_Click(object sender, EventArgs e)
		{
			RaiseEditEvent();
		}

		private void m_DeleteFilterButton_Click(object sender, EventArgs e)
		{
			RaiseDeleteEvent();
		}

		private void RaiseEditEvent()
		{
			if (EditClicked != null)
			{
				EditClicked(this, new ObjectTypeEventArgs(ObjectTypeDescription));
			}
		}

		private void RaiseDeleteEvent()
		{
			if (DeleteClicked != null)
			{
				DeleteClicked(this, new ObjectTypeEventArgs(ObjectTypeDescription));
			}
		}

		private void SetHeight()
		{
			// Example: with a 17-pixel checkbox docked at the top, a filtered row with custom
			// filters on is 17 + 15 = 32 high; otherwise it is 17 and the description falls
			// outside the row.
			var filterDescriptionLabelHeight = m_CustomFiltersEnabled && IsFiltered
				? (m_ObjectTypeCheckBox.Height) - 2
				: 0;

			Height = m_ObjectTypeCheckBox.Bottom + filterDescriptionLabelHeight;
		}

		private bool m_DoNotSendCheckStateChanged;

		/// <summary>
		/// Runs for both user and programmatic changes.
		/// </summary>
		private void CheckStateChangedHandler(object sender, EventArgs e)
		{
			if (ChangeBackColor)
			{
				m_ObjectTypeCheckBox.ForeColor = GetForeColorForCheckState(m_ObjectTypeCheckBox.CheckState);
			}
			else
			{
				m_ObjectTypeCheckBox.ForeColor = GetForeColorForCheckState(CheckState.Checked);
			}

			if (!m_DoNotSendCheckStateChanged && CheckStateChanged != null)
			{
				// WinForms reports Checked as true for Indeterminate as well, so only Unchecked
				// sends Include as false.
				CheckStateChanged(this, new ObjectTypeFilterEventArgs(ObjectTypeDescription, m_ObjectTypeCheckBox.Checked));
			}
		}

		/// <summary>
		/// Hooks MouseEnter on this control and on each child present now, recursing through nested
		/// panels.
		/// </summary>
		private void ApplyMouseEvents(Control control)
		{
			control.MouseEnter += HandleMouseEnter;
			foreach (Control subControl in control.Controls)
			{
				ApplyMouseEvents(subControl);
			}
		}

		private void HandleMouseEnter(object sender, EventArgs ea)
		{
			if (MouseEntered != null)
			{
				MouseEntered(this, new ObjectTypeEventArgs(ObjectTypeDescription));
			}
		}

		private void ShowOrHideButtons()
		{
			// The buttons show only when custom filters are enabled and the row is active.
			m_ButtonPanel.Visible = m_CustomFiltersEnabled && m_Active;
		}
	}
}
