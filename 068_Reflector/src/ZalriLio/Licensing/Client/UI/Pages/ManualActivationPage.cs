/*
 * Provides the manual (offline) activation page. The activation engine builds a request text that
 * the user can copy from a read-only box or save to a file. The user then pastes or loads the
 * reply into a second box. Every change to that box is checked by ValidResponse, and the form's
 * accept button is enabled only while the text holds a well-formed response element. Response
 * exposes that element. StartPage must run before the response box changes, because the change
 * handler uses the form it stores.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using App.Resources;
using ZalriLio.Licensing.Client.Properties;
using ZalriLio.Licensing.Client.WebService;
using ZalriLio.Licensing.Client.UI.Controls;
using ZalriLio.Licensing.Client.UI.Properties;

namespace ZalriLio.Licensing.Client.UI.Pages
{
	public class ManualActivationPage : UserControl, ILicensingPage
	{
		/// <summary>
		/// Set by StartPage and null before it; m_txtResponse_TextChanged dereferences it to reach
		/// the accept button.
		/// </summary>
		private LicensingForm m_Form;

		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private RichTextLabel m_TextAboveRequest;
		private RichTextLabel m_TextAboveResponse;
		private Button m_btnSave;
		private Button m_btnLoad;
		private TextBox m_txtRequest;
		private TextBox m_txtResponse;

		public ManualActivationPage(ActivationEngineBase activationEngine, string productCode)
		{
			InitializeComponent();

			m_TextAboveRequest.RTFText = Converters.Html2Rtf.ConvertHtml2Rtf(Resources.ManualActivation_Request);
			m_TextAboveResponse.RTFText = Converters.Html2Rtf.ConvertHtml2Rtf(Resources.MaunalActivation_Response);

			// Generated once per page; the box is read-only (see InitializeComponent), so the user
			// can only select, copy or save it.
			m_txtRequest.Text = activationEngine.GetActivationRequest(productCode);
		}

        /// <summary>
        /// Shared Ctrl+A handler for both text boxes; SuppressKeyPress stops the key from also
        /// reaching the box as input.
        /// </summary>
        private void textBox_KeyDown( object sender,KeyEventArgs e)
        {
            if (e.Control)
            {
                //CTRL+A OR CTRL+a - select all text in textbox
                switch (e.KeyValue)
                {
                    case 0x41: //A
                        ((TextBox)sender).SelectAll();
                        e.SuppressKeyPress = true; break;
                    case 0x61: //a
                        ((TextBox)sender).SelectAll();
                        e.SuppressKeyPress = true; break;
                }
            }
            return;
        }
		public string Title
		{
			get { return Resources.ManualActivationTitle; }
		}

		/// <summary>
		/// Null until the response text validates, and reset to null whenever a later edit fails,
		/// because ValidResponse clears its out value first.
		/// </summary>
		private string m_Response = null;
		public string Response
		{
			get { return m_Response; }
		}

		/// <summary>
		/// Sizes the host form for two side-by-side boxes and relabels its spare button as Save.
		/// Activate stays disabled until a valid response appears.
		/// </summary>
		public void StartPage(LicensingForm licensingForm)
		{
			m_Form = licensingForm;

			licensingForm.Height = 440;
			licensingForm.Width = 620;

			licensingForm.OtherButton.Text = Resources.ButtonTexts_Save;
			licensingForm.OtherButton.Visible = true;
			licensingForm.OtherButton.Enabled = true;

			Button acceptButton = licensingForm.AcceptButton as Button;
			acceptButton.Text = Resources.ButtonTexts_Activate;
			acceptButton.Visible = true;
			acceptButton.Enabled = false;
		}

		/// <summary>
		/// Writes straight into m_Response through the out parameter, so Response and the button
		/// state always follow the latest text.
		/// </summary>
		private void m_txtResponse_TextChanged(object sender, EventArgs e)
		{
			((Button)m_Form.AcceptButton).Enabled = ValidResponse(m_txtResponse.Text, out m_Response);
		}

		/// <summary>
		/// On success the file contents replace the response box, which fires TextChanged and so
		/// validates them. If opening or reading fails, the box is left unchanged and a message is
		/// shown.
		/// </summary>
		private void LoadFromFile(object sender, EventArgs e)
		{
			OpenFileDialog dlgLoad = new OpenFileDialog();
			dlgLoad.FileName = (string)StringTable2.StringSegment139();
			dlgLoad.CheckPathExists = true;
			dlgLoad.Filter = Resources.FileDialogFilter;
			dlgLoad.Title = Resources.ManualActivationLoadTitle;
			if( dlgLoad.ShowDialog() == DialogResult.OK )
			{
				try
				{
					using( StreamReader reader = File.OpenText(dlgLoad.FileName) )
						m_txtResponse.Text = reader.ReadToEnd();
				}
				catch
				{
					MessageBox.Show(string.Format(Resources.LoadResponseError, dlgLoad.FileName), Resources.LoadResponseErrorTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1,MessageBoxOptions.DefaultDesktopOnly);
				}
			}
		}

		/// <summary>
		/// Saves the request text (not the response). The chosen name is copied out before the
		/// dialog is disposed, and any write failure is reported rather than thrown.
		/// </summary>
		private void SaveToFile(object sender, EventArgs e)
		{
			SaveFileDialog dlgSave = new SaveFileDialog();
			dlgSave.FileName = (string)StringTable2.StringSegment139();
			dlgSave.CheckPathExists = true;
			dlgSave.OverwritePrompt = true;
			dlgSave.Filter = Resources.FileDialogFilter;
			dlgSave.Title = Resources.ManualActivationSaveTitle;
			if( dlgSave.ShowDialog() == DialogResult.OK )
			{
				string fileName = dlgSave.FileName;
				dlgSave.Dispose();

				try
				{
					using( StreamWriter writer = new StreamWriter(fileName) )
						writer.Write(m_txtRequest.Text);
				}
				catch
				{
					MessageBox.Show(string.Format(Resources.SaveRequestError, fileName), Resources.SaveRequestErrorTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				}
			}
		}

		/// <summary>
		/// Extracts the span from the first "&lt;response " through the end of the first
		/// "&lt;/response&gt;" and accepts it only if it parses as XML. For example, "junk
		/// &lt;response id=\"1\"&gt;x&lt;/response&gt; tail" yields "&lt;response
		/// id=\"1\"&gt;x&lt;/response&gt;". The surrounding text is ignored, so text pasted with
		/// extra lines around it still passes.
		/// </summary>
		private static bool ValidResponse(string strTxt, out string strVerified)
		{
			strVerified = null;

			// Remove leading/trailing whitespace
			strTxt = strTxt.Trim();

			int iStart;
			if( (iStart = strTxt.IndexOf("<response ")) == -1 )
				return false;

			int iEnd;
			if( (iEnd = strTxt.IndexOf("</response>")) == -1 )
				return false;

			string strXmlDoc = strTxt.Substring(iStart, iEnd - iStart + "</response>".Length);

			XmlDocument xDoc = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities named in the
			// pasted text.
			xDoc.XmlResolver = null;
			try
			{
				xDoc.LoadXml(strXmlDoc);
			}
			catch( XmlException )
			{
				// Malformed XML leaves strVerified null, so the accept button is disabled.
				return false;
			}

			strVerified = strXmlDoc;
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// The table has four columns (request, 20px gap, response, 15px margin) and four rows
		/// (heading, 15px spacer, text boxes filling the rest, buttons).
		/// </summary>
		private void InitializeComponent()
		{
			tableLayoutPanel1 = new TableLayoutPanel();
			m_TextAboveRequest = new RichTextLabel();
			m_TextAboveResponse = new RichTextLabel();
			m_txtRequest = new TextBox();
			m_txtResponse = new TextBox();
			m_btnSave = new Button();
			m_btnLoad = new Button();
			tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			//
			// tableLayoutPanel1
			//
			tableLayoutPanel1.ColumnCount = 4;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
			tableLayoutPanel1.Controls.Add(m_TextAboveRequest, 0, 0);
			tableLayoutPanel1.Controls.Add(m_TextAboveResponse, 2, 0);
			tableLayoutPanel1.Controls.Add(m_txtRequest, 0, 2);
			tableLayoutPanel1.Controls.Add(m_txtResponse, 2, 2);
			tableLayoutPanel1.Controls.Add(m_btnSave, 0, 3);
			tableLayoutPanel1.Controls.Add(m_btnLoad, 2, 3);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Name = (string)StringTable2.StringSegment013();
			tableLayoutPanel1.RowCount = 4;
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 15F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.RowStyles.Add(new RowStyle());
			tableLayoutPanel1.Size = new Size(574, 279);
			tableLayoutPanel1.TabIndex = 0;
			//
			// m_TextAboveRequest
			//
			m_TextAboveRequest.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_TextAboveRequest.Location = new Point(3, 3);
			m_TextAboveRequest.Name = (string)StringTable2.StringSegment130();
			m_TextAboveRequest.RTFText = (string)StringTable2.StringSegment120();
			m_TextAboveRequest.Size = new Size(263, 14);
			m_TextAboveRequest.TabIndex = 0;
			//
			// m_TextAboveResponse
			//
			m_TextAboveResponse.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_TextAboveResponse.Location = new Point(292, 3);
			m_TextAboveResponse.Name = (string)StringTable2.StringSegment131();
			m_TextAboveResponse.RTFText = (string)StringTable2.StringSegment120();
			m_TextAboveResponse.Size = new Size(263, 14);
			m_TextAboveResponse.TabIndex = 3;
			//
			// m_txtRequest
			//
			m_txtRequest.BackColor = SystemColors.Window;
			m_txtRequest.BorderStyle = BorderStyle.FixedSingle;
			m_txtRequest.Dock = DockStyle.Fill;
			m_txtRequest.Location = new Point(3, 38);
			m_txtRequest.Multiline = true;
			m_txtRequest.Name = (string)StringTable2.StringSegment132();
			m_txtRequest.ReadOnly = true;
			m_txtRequest.ScrollBars = ScrollBars.Vertical;
			m_txtRequest.Size = new Size(263, 209);
			m_txtRequest.TabIndex = 1;
			m_txtRequest.KeyDown += new KeyEventHandler(textBox_KeyDown);
			//
			// m_txtResponse
			//
			m_txtResponse.BorderStyle = BorderStyle.FixedSingle;
			m_txtResponse.Dock = DockStyle.Fill;
			m_txtResponse.Location = new Point(292, 38);
			m_txtResponse.Multiline = true;
			m_txtResponse.Name = (string)StringTable2.StringSegment133();
			m_txtResponse.ScrollBars = ScrollBars.Vertical;
			m_txtResponse.Size = new Size(263, 209);
			m_txtResponse.TabIndex = 4;
			m_txtResponse.TextChanged += new EventHandler(m_txtResponse_TextChanged);
			m_txtResponse.KeyDown += new KeyEventHandler(textBox_KeyDown);
			//
			// m_btnSave
			//
			m_btnSave.AutoSize = true;
			m_btnSave.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_btnSave.BackColor = SystemColors.Control;
			m_btnSave.Image = Resources.save;
			m_btnSave.Location = new Point(3, 253);
			m_btnSave.Name = (string)StringTable2.StringSegment134();
			m_btnSave.Size = new Size(98, 23);
			m_btnSave.TabIndex = 2;
			m_btnSave.Text = (string)StringTable2.StringSegment135();
			m_btnSave.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_btnSave.UseVisualStyleBackColor = false;
			m_btnSave.Click += new EventHandler(SaveToFile);
			//
			// m_btnLoad
			//
			m_btnLoad.AutoSize = true;
			m_btnLoad.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			m_btnLoad.BackColor = SystemColors.Control;
			m_btnLoad.Image = Resources.folder;
			m_btnLoad.Location = new Point(292, 253);
			m_btnLoad.Name = (string)StringTable2.StringSegment136();
			m_btnLoad.Size = new Size(108, 23);
			m_btnLoad.TabIndex = 5;
			m_btnLoad.Text = (string)StringTable2.StringSegment137();
			m_btnLoad.TextImageRelation = TextImageRelation.ImageBeforeText;
			m_btnLoad.UseVisualStyleBackColor = false;
			m_btnLoad.Click += new EventHandler(LoadFromFile);
			//
			// ManualActivationPage
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.Controls.Add(tableLayoutPanel1);
			this.Name = (string)StringTable2.StringSegment138();
			this.Size = new Size(574, 279);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
