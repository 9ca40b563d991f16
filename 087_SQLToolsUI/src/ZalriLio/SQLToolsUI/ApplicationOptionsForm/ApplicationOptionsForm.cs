/*
 * Loads the saved application options into the dialog, lets the user edit them, and writes them
 * back when the dialog closes with OK. The constructor builds the layout, adds any tab pages
 * supplied by a subclass, and shows or hides control groups according to the edition and component
 * settings. Populate copies values from ApplicationConfiguration.SavedApplicationOptions into the
 * controls. The Closing handler checks the custom-program choice, writes every field back, and
 * then calls the virtual SaveConfiguration hook. Subclasses can extend the dialog through
 * ExtraTabPages, SaveConfiguration and OpenChooseFolderDialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.Shared.Utils.IO;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.SQLToolsUI.Common;

namespace ZalriLio.SQLToolsUI.ApplicationOptionsForm
{
	
    public partial class ApplicationOptionsForm : Form, IApplicationOptionsForm
	{
		/// <summary>
		/// The order of this array sets the order of the encoding list, and
		/// PopulateEncodingCombobox relies on list positions matching array positions.
		/// </summary>
		private readonly EncodingTypeWrapper[] m_Encodings =
			new EncodingTypeWrapper[] {new EncodingTypeWrapper(EncodingType.UTF8),
									   new EncodingTypeWrapper(EncodingType.UTF8WithPreamble),
									   new EncodingTypeWrapper(EncodingType.Unicode),
									   new EncodingTypeWrapper(EncodingType.ASCII)};

		/// <summary>
		/// ExtraTabPages is virtual and is read here, so a subclass override runs before the
		/// subclass constructor body has run.
		/// </summary>
		protected ApplicationOptionsForm()
		{
			InitializeComponent();
			AddExtraTabPages();

			// Only the image list is set up here; a tab shows the rosette only if that page picks
			// it through its own image index or key.
			if (ApplicationConfiguration.Licensing.Edition != Edition.Professional)
			{
				ImageList tabImages = new ImageList();
				tabImages.ColorDepth = ColorDepth.Depth32Bit;
				tabImages.Images.Add(ApplicationConfiguration.ImageRepository.Rosette);
				TabControl.ImageList = tabImages;
				TabControl.ShowToolTips = true;
			}

			// The filter folder heading, rule line and path row are shown or hidden together as
			// one group.
			m_TableLayoutFilter.Visible =
				m_FilterFolderLabelText.Visible =
				m_FilterFolderLine.Visible = ApplicationConfiguration.ComponentSettings.UseFilterPanels;

			m_MaximumSizeOfTransactionLabel.Visible = 
				m_MaximumSizeOfTransactions.Visible = 
				m_TransactionSize.Visible = 
				m_MBLabel.Visible = ApplicationConfiguration.ComponentSettings.ShowMaximumTransactionSizeControls;
			// Attached here rather than in the designer code; Populate calls this handler directly
			// to set the starting state.
			m_MaximumSizeOfTransactions.CheckedChanged += m_MaximumSizeOfTransactions_CheckedChanged;

			// Without visual styles, give all tabs the 'standard' colours.
			if (!Application.RenderWithVisualStyles)
			{
				// This loop runs after AddExtraTabPages, so subclass pages are recoloured as well.
				foreach (TabPage page in m_OptionTabControl.Controls)
				{
					page.BackColor = SystemColors.Control;
				}
			}
			
			Icon = ApplicationConfiguration.ProductIcon;
		}

		private void m_MaximumSizeOfTransactions_CheckedChanged(object sender, EventArgs e)
		{
			m_MaximumSizeOfTransactionLabel.Enabled = m_TransactionSize.Enabled = m_MBLabel.Enabled = m_MaximumSizeOfTransactions.Checked;
		}

		protected TabControl TabControl
		{
			get { return m_OptionTabControl; }
		}

		protected Panel ButtonPanel
		{
			get { return m_BottomPanel; }
		}

		private void AddExtraTabPages()
		{
			TabPage[] tabs = ExtraTabPages;

			// A subclass override may return null, and that adds no pages.
			if (tabs == null)
				return;

			foreach (TabPage page in tabs)
			{
				m_OptionTabControl.SuspendLayout();
				page.SuspendLayout();
				m_OptionTabControl.Controls.Add(page);
				page.ResumeLayout(false);
				m_OptionTabControl.ResumeLayout(true);
				m_OptionTabControl.Invalidate();
			}
		}

		protected virtual TabPage[] ExtraTabPages
		{
			get{return new TabPage[0];}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The key code is masked out, so Enter is caught here even with Shift or Ctrl held,
			// and returning true stops it from reaching the focused control.
			if ((keyData & Keys.KeyCode) == Keys.Return)
			{
				NativeUtils.InvokeButton(NativeUtils.ActiveControlIsButton(Controls), AcceptButton);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		public virtual void Populate()
		{
			m_UserExe.Text = ApplicationConfiguration.SavedApplicationOptions.UserProg;
			m_UserArgs.Text = ApplicationConfiguration.SavedApplicationOptions.UserArgs;
			m_SyncScriptDirectory.Text = ApplicationConfiguration.SavedApplicationOptions.AutoSaveSyncScriptLocation;
			m_FilterDirectory.Text = ApplicationConfiguration.SavedApplicationOptions.FilterFolder;
			PopulateViewerPanel(ApplicationConfiguration.SavedApplicationOptions.ViewerType);
			m_MaximumSizeOfTransactions.Checked = ApplicationConfiguration.SavedApplicationOptions.UseMaximumTransactionSize;
			m_TransactionSize.Value = ApplicationConfiguration.SavedApplicationOptions.MaximumTransactionSize;
			PopulateEncodingCombobox();

			// Built-in viewers that are not available stay disabled, but a saved choice of one of
			// them is still checked by PopulateViewerPanel.
			m_QueryAnalyzer.Enabled = ApplicationOptions.QueryAnalyzerAvailable;
			m_SSMS2k5.Enabled = ApplicationOptions.SSMS2k5Available;
			m_SSMS2k8.Enabled = ApplicationOptions.SSMS2k8Available;
			
			// Setting Checked to the value it already holds raises no CheckedChanged event. For
			// example, a saved false on a box that is already false would leave the size controls
			// enabled without this call.
			m_MaximumSizeOfTransactions_CheckedChanged(m_MaximumSizeOfTransactions, EventArgs.Empty);

		}

		private void PopulateEncodingCombobox()
		{
			m_Encoding.Items.AddRange(Encodings);

			EncodingType type = ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding;
			int selectedIndex = 0;
			// This is a linear search; break leaves selectedIndex on the first wrapper whose type
			// matches the saved encoding.
			for (; selectedIndex < Encodings.Length; selectedIndex++)
			{
				EncodingType e = Encodings[selectedIndex].EncodingType;
				if (type == e)
				{
					break;
				}
			}
			m_Encoding.SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// This is the reverse of PopulateViewerPanel: the 2008 Management Studio button maps to
		/// ViewerType.Default, and so does the case where no button is checked.
		/// </summary>
		private ViewerType SelectedViewerType
		{
			get
			{
				if (m_QueryAnalyzer.Checked)
					return ViewerType.QueryAnalyzer;
				if (m_SSMS2k5.Checked)
					return ViewerType.SSMS2k5;
				if (m_SSMS2k8.Checked)
					return ViewerType.Default;
				if (m_CustomEditor.Checked)
					return ViewerType.UserDefined;
                return ViewerType.Default;
			}
		}

		private void PopulateViewerPanel(ViewerType viewerType)
		{
			RadioButton button;
			switch (viewerType)
			{
				case ViewerType.QueryAnalyzer:
					button = m_QueryAnalyzer;
					break;
				case ViewerType.SSMS2k5:
					button = m_SSMS2k5;
					break;
				case ViewerType.Default:
					button = m_SSMS2k8;
					break;
				// Any viewer type other than the three listed selects the custom program button.
				default:
					button = m_CustomEditor;
					break;
			}
			button.Checked = true;
		}

		protected EncodingTypeWrapper[] Encodings
		{
			get { return m_Encodings; }
		}

		private void m_Ok_Click(object sender, EventArgs e)
		{
			// Close raises Closing, which validates and saves the options; that handler can
			// cancel, leaving the dialog open.
			DialogResult = DialogResult.OK;
			Close();
		}
	
		private void ApplicationOptionsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			HelpSystem.ShowHelp(this, (long) ApplicationConfiguration.Help.ApplicationOptions);
			hlpevent.Handled = true;
		}

		private void ApplicationOptionsForm_Closing(object sender, CancelEventArgs e)
		{
			// A close with any other result, such as Cancel or the title-bar close button, leaves
			// the saved options unchanged.
			if (DialogResult == DialogResult.OK)
			{
				if (SelectedViewerType == ViewerType.UserDefined)
				{
					// Only the custom program needs an executable path; an empty path cancels the
					// close, so nothing is saved.
					if (string.IsNullOrEmpty(m_UserExe.Text))
					{
						UsefulFunctions.ShowErrorMessageBox("Executable path cannot be empty.");
						e.Cancel = true;
						return;
					}
				}
				ApplicationConfiguration.SavedApplicationOptions.ViewerType = SelectedViewerType;
				ApplicationConfiguration.SavedApplicationOptions.UserProg = m_UserExe.Text;
				ApplicationConfiguration.SavedApplicationOptions.UserArgs = m_UserArgs.Text;
				ApplicationConfiguration.SavedApplicationOptions.UseMaximumTransactionSize = m_MaximumSizeOfTransactions.Checked;
				
				try
				{
					// Convert.ToInt32 rounds the decimal spinner value; if the conversion throws,
					// the value falls back to 10.
					ApplicationConfiguration.SavedApplicationOptions.MaximumTransactionSize = Convert.ToInt32(m_TransactionSize.Value);
				}
				catch
				{
					ApplicationConfiguration.SavedApplicationOptions.MaximumTransactionSize = 10;
				}

				ApplicationConfiguration.SavedApplicationOptions.DefaultEncoding =
					((EncodingTypeWrapper) m_Encoding.SelectedItem).EncodingType;

				// The path is stored with a trailing backslash: "C:\Scripts" becomes
				// "C:\Scripts\", and an empty box becomes "\".
				string dir = m_SyncScriptDirectory.Text;
				if (!dir.EndsWith("\\"))
					dir = dir + "\\";
				ApplicationConfiguration.SavedApplicationOptions.AutoSaveSyncScriptLocation = dir;
				ApplicationConfiguration.SavedApplicationOptions.FilterFolder = m_FilterDirectory.Text;

				SaveConfiguration();
			}
		}

		/// <summary>
		/// This does nothing here; subclasses override it to persist the options just written.
		/// </summary>
		protected virtual void SaveConfiguration()
		{
		}

		private void m_CustomExecutableBrowse_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog f = new OpenFileDialog())
			{
				f.Filter = "Executables (*.exe)|*.exe";
				f.DefaultExt = "exe";
				f.Multiselect = false;
				if (f.ShowDialog(this) == DialogResult.OK)
				{
					m_UserExe.Text = f.FileName;
				}
			}
		}

		private void CustomExecutable_CheckedChanged(object sender, EventArgs e)
		{
			// All four radio buttons share this handler, which decides from the sender, not from
			// the Checked state, whether the custom program fields are enabled.
			bool enableCustomArgs = sender == m_CustomEditor;
			m_UserExe.Enabled = enableCustomArgs;
			m_UserArgs.Enabled = enableCustomArgs;
			m_CustomExecutableBrowse.Enabled = enableCustomArgs;
			Color customColor = (enableCustomArgs)
				? SystemColors.ControlText
				: SystemColors.GrayText;
			m_UserArgsLabel.ForeColor = customColor;
			m_UserExeLabel.ForeColor = customColor;
			m_CustomExecutableBrowse.ForeColor = customColor;
			m_ServerNameTagLabel.ForeColor = customColor;
			m_UserNameTagLabel.ForeColor = customColor;
			m_DBNameTagLabel.ForeColor = customColor;
			m_PasswordTagLabel.ForeColor = customColor;
			m_SQLFileTagLabel.ForeColor = customColor;
		}

		private void m_FilterBrowse_Click(object sender, EventArgs e)
		{
			string result = OpenChooseFolderDialog(m_FilterDirectory.Text);
			if (!string.IsNullOrEmpty(result))
				m_FilterDirectory.Text = result;
		}

		private void m_SyncScriptBrowse_Click(object sender, EventArgs e)
		{
			string result = OpenChooseFolderDialog(m_SyncScriptDirectory.Text);
			if (!string.IsNullOrEmpty(result))
				m_SyncScriptDirectory.Text = result;
		}

		protected string OpenChooseFolderDialog(string folder)
		{
			using (ModalFolderChooser chooser = new ModalFolderChooser())
			{
				chooser.IsOpenDialog = true;
				// If setting the starting folder throws, for example on an invalid path typed in
				// the box, the error is ignored so the chooser still opens.
				try
				{
					chooser.Folder = folder;
				}
				catch
				{
				}
				if (chooser.ShowDialog(this) == DialogResult.OK)
				{
					folder = chooser.Folder;
					if (!folder.EndsWith("\\"))
						folder = folder + "\\";
					return folder;
				}
				// On cancel an empty string is returned, and the browse handlers then keep the
				// existing text.
				return String.Empty;
			}
		}

		// Simulate ComboBox behaviour when typing special key combinations (Right cursor) into a text box editor.
		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox textBox = (TextBox) sender;
			// Right arrow with text selected moves the caret to the end of the selection and
			// clears it; for example, start 2 with length 3 leaves the caret at 5.
			if (e.KeyData == Keys.Right && textBox.SelectionStart >= 0 && textBox.SelectionLength > 0)
			{
				textBox.SelectionStart+= textBox.SelectionLength;
				textBox.SelectionLength = 0;
				e.Handled = true;
			}
		}
	}
}
