/*
 * Shows a dialog that hosts an EditEnvironmentsGrid, a WPF control, in an ElementHost and binds it
 * to the given view model. A checkbox drives the grid's gradient setting. Save closes the dialog
 * with DialogResult.OK and Escape maps to Cancel, so the caller reads UseGradientColors and the
 * view model once the dialog returns.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Views;
using ZalriLio.SQLPrompt.CommonUI.Forms;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring;

internal class EditEnvironmentsForm : BaseForm
{
	private EditEnvironmentsGrid _editEnvironmentsGrid;

	private IContainer components;

	private Button _cancelButton;

	private Button _saveButton;

	private System.Windows.Forms.Integration.ElementHost _editEnvironmentsElementHost;

	private CheckBox _useGradientColorsCheckBox;

	public bool UseGradientColors
	{
		get
		{
			return _useGradientColorsCheckBox.Checked;
		}
		set
		{
			_useGradientColorsCheckBox.Checked = value;
		}
	}

	public EditEnvironmentsForm(EditEnvironmentsGridViewModel gridViewModel, bool useGradientColors)
	{
		InitializeComponent();
		base.CancelButton = _cancelButton;
		base.AcceptButton = _saveButton;
		_editEnvironmentsGrid = new EditEnvironmentsGrid
		{
			UseGradientColors = useGradientColors,
			DataContext = gridViewModel
		};
		_editEnvironmentsElementHost.Child = _editEnvironmentsGrid;
		// The grid must exist before this line, because a change to the checkbox raises
		// CheckedChanged, and that handler writes to _editEnvironmentsGrid.
		UseGradientColors = useGradientColors;
	}

	private void _useFlatColorsCheckBox_CheckedChanged(object sender, EventArgs e)
	{
		_editEnvironmentsGrid.UseGradientColors = UseGradientColors;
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
		this._cancelButton = new System.Windows.Forms.Button();
		this._saveButton = new System.Windows.Forms.Button();
		this._editEnvironmentsElementHost = new System.Windows.Forms.Integration.ElementHost();
		this._useGradientColorsCheckBox = new System.Windows.Forms.CheckBox();
		base.SuspendLayout();
		this._cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this._cancelButton.Location = new System.Drawing.Point(240, 300);
		this._cancelButton.Name = "_cancelButton";
		this._cancelButton.Size = new System.Drawing.Size(75, 23);
		this._cancelButton.TabIndex = 1;
		this._cancelButton.Text = "&Cancel";
		this._cancelButton.UseVisualStyleBackColor = true;
		this._saveButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
		this._saveButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this._saveButton.Location = new System.Drawing.Point(159, 300);
		this._saveButton.Name = "_saveButton";
		this._saveButton.Size = new System.Drawing.Size(75, 23);
		this._saveButton.TabIndex = 0;
		this._saveButton.Text = "&Save";
		this._saveButton.UseVisualStyleBackColor = true;
		this._editEnvironmentsElementHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
		this._editEnvironmentsElementHost.Location = new System.Drawing.Point(0, 0);
		this._editEnvironmentsElementHost.Name = "_editEnvironmentsElementHost";
		this._editEnvironmentsElementHost.Size = new System.Drawing.Size(324, 292);
		this._editEnvironmentsElementHost.TabIndex = 2;
		this._editEnvironmentsElementHost.Text = "elementHost1";
		this._editEnvironmentsElementHost.Child = null;
		this._useGradientColorsCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
		this._useGradientColorsCheckBox.AutoSize = true;
		this._useGradientColorsCheckBox.Location = new System.Drawing.Point(12, 304);
		this._useGradientColorsCheckBox.Name = "_useGradientColorsCheckBox";
		this._useGradientColorsCheckBox.Size = new System.Drawing.Size(118, 17);
		this._useGradientColorsCheckBox.TabIndex = 3;
		this._useGradientColorsCheckBox.Text = "Use gradient colors";
		this._useGradientColorsCheckBox.UseVisualStyleBackColor = true;
		this._useGradientColorsCheckBox.CheckedChanged += new System.EventHandler(_useFlatColorsCheckBox_CheckedChanged);
		base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		base.ClientSize = new System.Drawing.Size(324, 331);
		base.Controls.Add(this._useGradientColorsCheckBox);
		base.Controls.Add(this._editEnvironmentsElementHost);
		base.Controls.Add(this._saveButton);
		base.Controls.Add(this._cancelButton);
		base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
		base.MinimumSize = new System.Drawing.Size(340, 370);
		base.Name = "EditEnvironmentsForm";
		base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		this.Text = "Edit environments and colors";
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}
