/*
 * Modal dialog that lists processes and records the ID of the one the user confirms. Loading fills
 * the list and disables OK. Selection changes enable OK only while an item is selected. OK stores
 * the item's ID and closes the dialog with an OK result, while Cancel leaves the stored ID at 0.
 */
using System;

[Provider]
[PermitService(typeof(IEngineHost))]
public partial class ProcessSelectForm : System.Windows.Forms.Form {
	private DevExpress.XtraEditors.SimpleButton okButton;
	private DevExpress.XtraEditors.ListBoxControl processListBox;
	private DevExpress.XtraEditors.SimpleButton cancelButton;
	private System.Windows.Forms.Label promptLabel;
	private System.ComponentModel.Container components = null;
	private int selectedId = 0;
	[RouterName]
	private ChildHost childHost = new ChildHost(StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓛᓘᓌᓎᓜᓜᒯᓘᓛᓖ"));

	public ProcessSelectForm() {
		InitializeComponent();
	}

	private void OnFormLoad(object sender, System.EventArgs e) {
		LoadProcessList();
		okButton.Enabled = false;
	}

	protected override void Dispose(bool disposing) {
		if (disposing && (components != null)) {
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	public int GetSelectedId() {
		return selectedId;
	}

	/// <summary>
	/// Builds the controls between BeginInit/EndInit and SuspendLayout/ResumeLayout so the layout
	/// is applied once, and wires the Load, Click and SelectedIndexChanged handlers.
	/// </summary>
	private void InitializeComponent() {
		System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProcessSelectForm));
		okButton = new DevExpress.XtraEditors.SimpleButton();
		processListBox = new DevExpress.XtraEditors.ListBoxControl();
		cancelButton = new DevExpress.XtraEditors.SimpleButton();
		promptLabel = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)processListBox).BeginInit();
		base.SuspendLayout();

		okButton.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
		okButton.Location = new System.Drawing.Point(172, 300);
		okButton.Name = StringDecoder.Decode("ᓖᓈᒸᒴ");
		okButton.Size = new System.Drawing.Size(80, 23);
		okButton.TabIndex = 0;
		okButton.Text = StringDecoder.Decode("ᒸᒴ");
		okButton.Click += new System.EventHandler(OnOkClick);

		processListBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
		processListBox.ItemHeight = 16;
		processListBox.Location = new System.Drawing.Point(8, 40);
		processListBox.Name = StringDecoder.Decode("ᓖᓈᒵᓒᓜᓝᒫᓘᓡ");
		processListBox.Size = new System.Drawing.Size(332, 248);
		processListBox.TabIndex = 1;
		processListBox.SelectedIndexChanged += new System.EventHandler(OnSelectedIndexChanged);

		cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Right | System.Windows.Forms.AnchorStyles.Bottom;
		cancelButton.Location = new System.Drawing.Point(260, 300);
		cancelButton.Name = StringDecoder.Decode("ᓖᓈᒬᓊᓗᓌᓎᓕ");
		cancelButton.Size = new System.Drawing.Size(80, 23);
		cancelButton.TabIndex = 2;
		cancelButton.Text = StringDecoder.Decode("ᒬᓊᓗᓌᓎᓕ");
		cancelButton.Click += new System.EventHandler(OnCancelClick);

		promptLabel.Location = new System.Drawing.Point(8, 16);
		promptLabel.Name = StringDecoder.Decode("ᓖᓈᒵᓊᓋᓎᓕᒚ");
		promptLabel.Size = new System.Drawing.Size(328, 16);
		promptLabel.TabIndex = 3;
		promptLabel.Text = StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒉᓊᒉᓛᓞᓗᓗᓒᓗᓐᒉᓙᓛᓘᓌᓎᓜᓜᒗ");

		AutoScaleBaseSize = new System.Drawing.Size(5, 13);
		ClientSize = new System.Drawing.Size(352, 334);
		Controls.Add(promptLabel);
		Controls.Add(cancelButton);
		Controls.Add(processListBox);
		Controls.Add(okButton);
		Icon = (System.Drawing.Icon)resources.GetObject(StringDecoder.Decode("ᒍᓝᓑᓒᓜᒗᒲᓌᓘᓗ"));
		Name = StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒹᓛᓘᓌᓎᓜᓜᒯᓘᓛᓖ");
		Text = StringDecoder.Decode("ᒼᓎᓕᓎᓌᓝᒉᒹᓛᓘᓌᓎᓜᓜ");
		base.Load += new System.EventHandler(OnFormLoad);
		((System.ComponentModel.ISupportInitialize)processListBox).EndInit();
		ResumeLayout(false);
	}

	private void OnOkClick(object sender, System.EventArgs e) {
		selectedId = ((ProcessItem)processListBox.SelectedItem).GetId();
		DialogResult = System.Windows.Forms.DialogResult.OK;
	}

	private void OnCancelClick(object sender, System.EventArgs e) {
		DialogResult = System.Windows.Forms.DialogResult.Cancel;
	}

	private void OnSelectedIndexChanged(object sender, System.EventArgs e) {
		okButton.Enabled = processListBox.SelectedIndex != -1;
	}

	private partial class ProcessItem {
		public override string ToString() {
			return string.Format(StringDecoder.Decode("ᓤᒙᓦᒉᒑᓤᒚᓦᒒ"), process.Name, process.ID);
		}

		public int GetId() {
			return process.ID;
		}
	}
}
