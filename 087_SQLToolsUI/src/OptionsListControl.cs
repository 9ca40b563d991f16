/*
 * Shows a controller's filtered options as a checked list, drawing bool options as checkboxes and
 * image or null-valued options as bold section headers. Setting Controller subscribes to its
 * events and registers this control as a view. Filter or whole-set changes rebuild the list, while
 * a single option change only updates its checkbox, found through the identifier map. Checking an
 * item writes the new bool back to the option, then applies configured rules that disable or clear
 * dependent options. Mouse handlers keep a hover index and a pressed state so owner drawing can
 * show hot and pressed checkboxes, and hovering or selecting raises OptionHotTracked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;

/// <summary>
/// A control for using with the OptionController.
/// </summary>
class OptionsListControl : UserControl, IOptionView
{
	/// <summary>
	/// Set only through the Controller property, which keeps event subscriptions and view
	/// registration in step with this field.
	/// </summary>
	OptionController m_Controller;
	/// <summary>
	/// Maps option identifiers to list items so OnOptionChanged finds an item without scanning; it
	/// is rebuilt with the list, and a repeated identifier keeps the last item.
	/// </summary>
	readonly Dictionary<string, CheckedListBoxItem> m_OptionsMapping = new Dictionary<string, CheckedListBoxItem>();

	/// <summary>
	/// Index of the item under the pointer, or -1 when there is none; OnDrawItem draws only this
	/// item as hot or pressed.
	/// </summary>
	int m_HoverIndex = -1;
	bool m_IsMouseDown;
	/// <summary>
	/// While the button is down, tells whether the pointer is still over the item where it went
	/// down; the pressed look is drawn only while this holds.
	/// </summary>
	bool m_IsMouseOverOption = true;

	private IContainer components = null;
	private CheckedListBoxControl m_ListControl;

	public OptionsListControl()
	{
		InitializeComponent();

		// Keyboard or click selection raises OptionHotTracked the same way hovering does.
		m_ListControl.SelectedIndexChanged += OnSelectionChanged;
	}

	void OnSelectionChanged(object sender, EventArgs e)
	{
		FireOptionHotTracked(m_ListControl.SelectedIndex);
	}

	public override Font Font
	{
		get
		{
			return base.Font;
		}
		set
		{
			base.Font = value;
			// The inner list draws with its own font, so it is kept equal to this control's font.
			m_ListControl.Font = value;
		}
	}


	public OptionController Controller
	{
		set
		{
			// Detaching from the previous controller first means a replaced controller no longer
			// drives this view.
			if (m_Controller != null)
			{
				m_Controller.RemoveView(this);
				m_Controller.FilterOptionsChanged -= OnFilterOptionsChanged;
				m_Controller.AllOptionsChanged -= OnFilterOptionsChanged;
				m_Controller.OptionChanged -= OnOptionChanged;
				m_Controller.StartingUpdate -= OnStartingBatchUpdate;
				m_Controller.FinishedUpdate -= OnFinishedBatchUpdate;
			}
			m_Controller = value;
			if (m_Controller != null)
			{
				m_Controller.FilterOptionsChanged += OnFilterOptionsChanged;
				// A change to the whole option set gets the same full rebuild as a filter change.
				m_Controller.AllOptionsChanged += OnFilterOptionsChanged;
				m_Controller.OptionChanged += OnOptionChanged;
				m_Controller.StartingUpdate += OnStartingBatchUpdate;
				m_Controller.FinishedUpdate += OnFinishedBatchUpdate;
				m_Controller.AddView(this);
			}
		}

		get { return m_Controller; }
	}

	void OnStartingBatchUpdate(object sender, EventArgs e)
	{
        // Between StartingUpdate and FinishedUpdate the list does not repaint, so a batch of
        // option changes costs one redraw.
        m_ListControl.SuspendLayout();
		m_ListControl.BeginUpdate();
	}

	void OnFinishedBatchUpdate(object sender, EventArgs e)
	{
		m_ListControl.EndUpdate();
        m_ListControl.ResumeLayout();
	}


	protected override void OnVisibleChanged(EventArgs e)
	{
		// Changes made while the control was hidden are not shown, so the list is rebuilt each
		// time it becomes visible.
		if (this.Visible && m_Controller != null)
			OnFilterOptionsChanged(m_Controller, EventArgs.Empty);
		base.OnVisibleChanged(e);
	}

	/// <summary>
	/// Rebuilds in two passes: the first adds bool options as checkable items and image or null
	/// options as disabled headers, dropping any other value type; the second applies dependency
	/// rules and removes headers with no option beneath them.
	/// </summary>
	void OnFilterOptionsChanged(object sender, EventArgs e)
	{
		m_ListControl.SuspendLayout();
		m_ListControl.BeginUpdate();

		try
		{
			m_ListControl.Items.Clear();
			m_OptionsMapping.Clear();

			
			foreach (IOption opt in m_Controller.FilteredOptions)
			{
				CheckedListBoxItem item = new CheckedListBoxItem(new OptionItemWrapper(opt, this));
				//SQL compare options are boolean so this code is only there to handle that rare case
				if (opt.Value is bool)
				{
					item.Enabled = true;
					item.CheckState = (bool)opt.Value ? CheckState.Checked : CheckState.Unchecked;
				}
				else if (opt.Value is Image || opt.Value == null) //Two types of headers
					item.Enabled = false;
				else
					continue;

				// Only checkboxes and headers reach this point.
				m_ListControl.Items.Add(item);
				m_OptionsMapping[opt.Identifier] = item;
			}
			// Clean up unneccesary section headers
			for (int i = 0; i < m_ListControl.Items.Count; i++)
			{
				// A header stays only when the next item is a non-header: headers A, B then option
				// x leaves B and x, and a header ending the list is removed.
				var item = m_ListControl.Items[i];
				OptionItemWrapper ovo = item.Value as OptionItemWrapper;
				if(ovo != null)
				{
					// Each option's current value is applied to the items it controls, so
					// dependencies hold right after a rebuild.
					if(!(ovo.GetOption().Value == null || ovo.GetOption().Value is Image)) //If not a header
						SetEnabledState(item);
					else
					{
						//Check next item
						bool visible;
						if ((i + 1) >= m_ListControl.Items.Count)
							visible = false;
						else
						{
							CheckedListBoxItem nextItem = m_ListControl.Items[i + 1];
							OptionItemWrapper nextOvo = nextItem.Value as OptionItemWrapper;
							if (nextOvo == null || nextOvo.GetOption().Value == null || nextOvo.GetOption().Value is Image) //Is a header
								visible = false;
							else //Is an item in section
								visible = true;
						}
						if(!visible)
						{
							// The next item slides into slot i, so i steps back to examine it on
							// the next pass.
							m_ListControl.Items.RemoveAt(i);
							--i;
						}
					}
				}
			}
		}
		finally
		{
			m_ListControl.ResumeLayout();
			m_ListControl.EndUpdate();				
		}
	}

	/// <summary>
	/// The sender is the changed option itself; only bool options are mirrored, and nothing is
	/// touched unless the checkbox differs from the value.
	/// </summary>
	void OnOptionChanged(object sender, EventArgs e)
	{
		IOption opt = sender as IOption;
		if (opt == null) return;

		if (!(opt.Value is bool)) return;
		bool val = (bool)opt.Value;

		CheckedListBoxItem item = null;
		if (m_OptionsMapping.ContainsKey(opt.Identifier))
			item = m_OptionsMapping[opt.Identifier];
		if (item == null)
			return;

		bool isChecked = (item.CheckState == CheckState.Checked);
		if (isChecked != val)
		{
			item.CheckState = val ? CheckState.Checked : CheckState.Unchecked;
			SetEnabledState(item);
		}
	}


	/// <summary>
	/// Headers get an optional image and bold text, other items a themed checkbox indented 20
	/// pixels; text follows with word-ellipsis trimming and, when focused, a dotted focus
	/// rectangle.
	/// </summary>
	void OnDrawItem(object sender, ListBoxDrawItemEventArgs e)
	{
		e.Handled = false;
		CheckedListBoxItem controlItem = m_ListControl.Items[e.Index];
		
		if (controlItem == null) return;
		OptionItemWrapper value = controlItem.Value as OptionItemWrapper;
		if (value == null) return;
		IOption option = value.GetOption();

		Rectangle bounds = e.Bounds;
		int textX = bounds.Left;
		Font font = e.Appearance.Font;
		Control owner = (Control)sender;
		if (option.Value is Image || option.Value == null) //Two types of headers
		{
			Image image = option.Value as Image;
			using (SolidBrush backBrush = new SolidBrush(owner.BackColor))
				e.Graphics.FillRectangle(backBrush, e.Bounds);
			if (image != null)
			{
				// The image sits 2 pixels in and is centred vertically; text starts 4 pixels after
				// it, while imageless headers indent text by 20 pixels.
				e.Graphics.DrawImage(image,
									 new Rectangle(
										 new Point(e.Bounds.Left + 2, e.Bounds.Top + (e.Bounds.Height - image.Size.Height) / 2),
										 image.Size));
				textX += (image.Size.Width + 4);
			}
			else
			{
				textX += 20;
			}

			// This bold font is owned by this method and disposed at the end.
			font = new System.Drawing.Font(e.Appearance.Font, System.Drawing.FontStyle.Bold);

			e.Handled = true;
		}
		else
		{
			using (SolidBrush backBrush = new SolidBrush(owner.BackColor))
				e.Graphics.FillRectangle(backBrush, e.Bounds);

			CheckBoxState state;
			if (!controlItem.Enabled)
				state = CheckBoxState.UncheckedDisabled;
			else
			{
				state = controlItem.CheckState == CheckState.Checked
				        	? CheckBoxState.CheckedNormal
				        	: CheckBoxState.UncheckedNormal;
				// Only the hovered item shows hot or pressed; with the button down it shows
				// pressed only while the pointer is still over it, otherwise normal.
				if (e.Index == m_HoverIndex)
				{
					if (m_IsMouseDown)
					{
						if (m_IsMouseOverOption)
							state = state == CheckBoxState.CheckedNormal ? CheckBoxState.CheckedPressed : CheckBoxState.UncheckedPressed;
					}
					else
						state = state == CheckBoxState.CheckedNormal ? CheckBoxState.CheckedHot : CheckBoxState.UncheckedHot;
				}
			}
			Size glyphSize = CheckBoxRenderer.GetGlyphSize(e.Graphics, state);
			CheckBoxRenderer.DrawCheckBox(e.Graphics, new Point(e.Bounds.Left + 20, e.Bounds.Top + (e.Bounds.Height - glyphSize.Height) / 2), state);
			// Text starts after the 20-pixel indent, the glyph and a 2-pixel gap, so a
			// 13-pixel-wide glyph puts it 35 pixels from the left edge.
			textX += 20 + glyphSize.Width + 2;
			e.Handled = true;
        }
        
        string text = e.Item.ToString();
        StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
        format.Alignment = StringAlignment.Near;
        format.LineAlignment = StringAlignment.Center;
        format.Trimming = StringTrimming.EllipsisWord;
        Rectangle rect = new Rectangle(textX, e.Bounds.Top, e.Bounds.Right - textX, e.Bounds.Height);
        SizeF textSize = e.Graphics.MeasureString(text, font, rect.Width, format);
        // The focus rectangle wraps the measured text, centred vertically and slightly enlarged so
        // the dotted outline clears the glyphs.
        Rectangle focusRect = new Rectangle(textX, e.Bounds.Top + (e.Bounds.Height - (int)textSize.Height) / 2, (int)textSize.Width + 1, (int)textSize.Height + 1);
        focusRect.Y -= 1;
        focusRect.Height += 1;
        focusRect.Width += 2;
        Brush textBrush = SystemBrushes.ControlText;
        if ((e.State & DrawItemState.Focus) != 0)
        {
            using (SolidBrush focusBrush = new SolidBrush(e.Appearance.BackColor))
                e.Graphics.FillRectangle(focusBrush, focusRect);
            textBrush = SystemBrushes.HighlightText;
            Pen p = new Pen(Color.FromKnownColor(KnownColor.ControlText));
            p.DashPattern = new float[] { 1, 1 };
            focusRect.Width -= 1;
            focusRect.Height -= 1;
            e.Graphics.DrawRectangle(p, focusRect);
            p.Dispose();
        }
        e.Graphics.DrawString(text, font, textBrush, rect, format);
        format.Dispose();
        // Only the header font created above is disposed; the appearance font belongs to the list.
        if (font != e.Appearance.Font)
            font.Dispose();
    }

	/// <summary>
	/// Runs once a check change is accepted: writes the new state back to the bool option, then
	/// updates the options that depend on it.
	/// </summary>
	void OnItemCheck(object sender, DevExpress.XtraEditors.Controls.ItemCheckEventArgs e)
	{
		CheckedListBoxItem controlItem = m_ListControl.Items[e.Index];
		if (controlItem == null) return;
		OptionItemWrapper value = controlItem.Value as OptionItemWrapper;
		if (value == null) return;
		IOption option = value.GetOption();
		if (!(option.Value is bool)) return;

		bool val = (bool) option.Value;
		bool isChecked = e.State == CheckState.Checked;

		if (val != isChecked)
		{
			option.Value = isChecked;
			SetEnabledState(controlItem);
		}
	}

	/// <summary>
	/// Asks the component settings which options depend on this option's value and finds each in
	/// the list by option equality; under Default a checked source unchecks and disables the target
	/// and an unchecked one re-enables it, under AlwaysOff the target is unchecked and disabled.
	/// </summary>
	void SetEnabledState(CheckedListBoxItem itemOption)
	{
		OptionItemWrapper optionValue = itemOption.Value as OptionItemWrapper;
		if (optionValue == null)
			return;

		IOption option = optionValue.GetOption();
		if (!(option.Value is bool))
			return; //Only set enabled state of bool datatypes!

		//Find the setting where this option is controlled.
		var optionsChanged = ApplicationConfiguration.ComponentSettings.OptionsToChangeEnabledState(option, (bool)option.Value);

		//Loop through those, finding the relevant item for the option, then setting its enabled state based on the items behaviour.
		if (optionsChanged != null)
		{
			foreach (OptionSettingConfig optionSetting in optionsChanged)
			{
				for (int i = 0; i < m_ListControl.Items.Count; i++)
				{
					CheckedListBoxItem controlItem = m_ListControl.Items[i];
					OptionItemWrapper value = controlItem.Value as OptionItemWrapper;
					if (value != null && optionSetting.Option.Equals(value.GetOption()))
					{
						switch (optionSetting.m_Behaviour)
						{
							case OptionBehaviour.Default:
								if (itemOption.CheckState == CheckState.Checked)
								{
									controlItem.CheckState = CheckState.Unchecked;
									controlItem.Enabled = false;
								}
								else
								{
									controlItem.Enabled = true;
								}
								break;
							case OptionBehaviour.AlwaysOff:
								controlItem.CheckState = CheckState.Unchecked;
								controlItem.Enabled = false;
								break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Cancelling for headers and non-bool options keeps clicks from changing their check state.
	/// </summary>
	void OnItemChecking(object sender, ItemCheckingEventArgs e)
	{
		CheckedListBoxItem controlItem = m_ListControl.Items[e.Index];
		if (controlItem == null) return;
		OptionItemWrapper value = controlItem.Value as OptionItemWrapper;
		if (value == null) return;
		IOption option = value.GetOption();
		if (!(option.Value is bool)) 	
			e.Cancel = true;
	}

	/// <summary>
	/// Repaints one item's rectangle; out-of-range indexes such as -1 are ignored.
	/// </summary>
	void FireHotTracking(int index)
	{
		if (index >= 0 && index < m_ListControl.Items.Count)
			m_ListControl.Invalidate(m_ListControl.GetItemRectangle(index));
	}

	void OnMouseMove(object sender, MouseEventArgs e)
	{
		if (sender != m_ListControl) return;
		int index = m_ListControl.IndexFromPoint(e.Location);

		// While pressed, the hover index stays on the pressed item and only its pressed look
		// toggles as the pointer leaves or returns.
		if (m_IsMouseDown)
		{
			if (m_IsMouseOverOption && index != m_HoverIndex)
			{
				m_IsMouseOverOption = false;
				FireHotTracking(m_HoverIndex);
			}
			else if (!m_IsMouseOverOption && index == m_HoverIndex)
			{
				m_IsMouseOverOption = true;
				FireHotTracking(m_HoverIndex);
			}
		}
		else
		{
			if (index != m_HoverIndex)
			{
				FireHotTracking(m_HoverIndex);
				m_HoverIndex = index;
				FireHotTracking(m_HoverIndex);
				FireOptionHotTracked(index);
			}
		}
	}

	/// <summary>
	/// Passes null when the index is out of range or the item carries no option.
	/// </summary>
	void FireOptionHotTracked(int index)
	{
		if (OptionHotTracked != null)
		{
			IOption option = null;
			if (index >= 0 && index < m_ListControl.Items.Count)
			{
				CheckedListBoxItem controlItem = m_ListControl.Items[index];
				OptionItemWrapper value = null;
				if (controlItem != null)
					value = controlItem.Value as OptionItemWrapper;
				if (value != null)
					option = value.GetOption();
			}
			FireHotTracking(option);
		}
	}

	void OnMouseDown(object sender, MouseEventArgs e)
	{
		// Updating hover first makes the pressed look land on the item actually under the pointer.
		OnMouseMove(sender, e);
		m_IsMouseOverOption = true;
		m_IsMouseDown = true;
		FireHotTracking(m_HoverIndex);
	}

	void OnMouseUp(object sender, MouseEventArgs e)
	{
		// Clearing the flag before repainting redraws the released item as hot, and the move call
		// resumes normal tracking.
		m_IsMouseDown = false;
		FireHotTracking(m_HoverIndex);
		OnMouseMove(sender, e);
	}

	void OnMouseLeave(object sender, EventArgs e)
	{
		FireHotTracking(m_HoverIndex);
		m_HoverIndex = -1;
	}


	#region Tracking option changes


	void FireHotTracking(IOption option)
	{
		if (OptionHotTracked != null)
			OptionHotTracked(this, new OptionEventArgs(option, Controller));
	}


	//Fires whether the mouse is over the list box or not; if not, the option will be null.
	public event EventHandler<OptionEventArgs> OptionHotTracked;

	/// <summary>
	/// Leaving the whole control reports a null option so listeners can clear what they show.
	/// </summary>
	void OnListMouseLeave(object sender, EventArgs e)
	{
		//fire up a hot tracking of null
		if (OptionHotTracked != null)
			FireHotTracking((IOption)null);
	}


	#endregion //Tracking option changes


	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Turns on click-to-check with 18-pixel items and wires the drawing, checking and mouse
	/// handlers.
	/// </summary>
	private void InitializeComponent()
	{
		this.m_ListControl = new CheckedListBoxControl();
		((ISupportInitialize)(this.m_ListControl)).BeginInit();
		this.SuspendLayout();
		// 
		// m_ListControl
		// 
		this.m_ListControl.CheckOnClick = true;
		this.m_ListControl.Dock = DockStyle.Fill;
		this.m_ListControl.ItemHeight = 18;
		this.m_ListControl.Location = new Point(0, 0);
		this.m_ListControl.LookAndFeel.UseWindowsXPTheme = true;
		this.m_ListControl.Name = "m_ListControl";
		this.m_ListControl.Size = new Size(352, 342);
		this.m_ListControl.TabIndex = 0;
		this.m_ListControl.DrawItem += new ListBoxDrawItemEventHandler(this.OnDrawItem);
		this.m_ListControl.ItemCheck += new DevExpress.XtraEditors.Controls.ItemCheckEventHandler(this.OnItemCheck);
		this.m_ListControl.MouseUp += new MouseEventHandler(this.OnMouseUp);
		this.m_ListControl.MouseMove += new MouseEventHandler(this.OnMouseMove);
		this.m_ListControl.MouseLeave += new EventHandler(this.OnMouseLeave);
		this.m_ListControl.ItemChecking += new ItemCheckingEventHandler(this.OnItemChecking);
		this.m_ListControl.MouseDown += new MouseEventHandler(this.OnMouseDown);
		// 
		// OptionsListControl
		// 
		this.AutoScaleMode = AutoScaleMode.Inherit;
		this.Controls.Add(this.m_ListControl);
		this.Name = "OptionsListControl";
		this.Size = new Size(352, 342);
		this.MouseLeave += new EventHandler(this.OnListMouseLeave);
		((ISupportInitialize)(this.m_ListControl)).EndInit();
		this.ResumeLayout(false);
	}


	/// <summary>
	/// Item value pairing an option with its list; ToString gives the item text, the controller's
	/// title when a controller is set, else the identifier.
	/// </summary>
	sealed class OptionItemWrapper
	{
		readonly IOption m_Option;
		readonly OptionsListControl m_OptionList;

		public OptionItemWrapper(IOption opt, OptionsListControl optList)
		{
			m_Option = opt;
			m_OptionList = optList;
		}

		public IOption GetOption()
		{
			return m_Option;
		}

		public override string ToString()
		{
			if (m_OptionList.Controller != null)
				return m_OptionList.Controller.TitleForOption(m_Option);
			else
				return m_Option.Identifier;
		}
	}
}
