/*
 * Lets the user choose which Visual Studio versions get the add-in and whether shell extensions
 * are registered. The constructor reads the current state from the IAddInStall and
 * ShellIntegration into the checkboxes. The OK handler writes the choices back by installing,
 * removing or removing everything, then signals running Visual Studio instances and updates shell
 * registration. CheckForVersion and YearForVersion map each version to its checkbox and display
 * year.
 */
using Reflector.AddinInstallation;
using Reflector.Application.Licensing;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace Reflector.Application.UserInterface
{
	internal class AddInStallDialog : Dialog
	{
		public AddInStallDialog(IAddInStall addInStall)
		{
			m_AddInStall = addInStall;
			InitializeComponent();

			m_Label_Infobubble.Image = new Bitmap(typeof (ImageResource).Assembly.GetManifestResourceStream(@"Reflector.Application.UserInterface.InfoBubble.png"));
			if (addInStall.IsAddinAvailable)
			{
				m_Group_VsIntegration.Visible = true;
				m_Label_NoAddin.Visible = false;

				m_Group_VsIntegration.Text = TheBouncer.EnableVSFeatures ? AddInStallDialogMessages.VSIntegrationHeader_Normal : AddInStallDialogMessages.VSIntegrationHeader_NotLicensed;
			
				// Every VisualStudioVersion value must map to a checkbox in CheckForVersion, which
				// throws for any other value. A version absent from InstalledVersions gets a
				// disabled, unchecked box with the not-installed text.
				foreach (VisualStudioVersion version in Enum.GetValues(typeof(VisualStudioVersion)))
				{
					var checkbox = CheckForVersion(version);
					var installedVersions = m_AddInStall.InstalledVersions;
					bool enabled = installedVersions.Contains(version);

					checkbox.Enabled = enabled;
					// The stored value is unboxed, so each InstalledVersions entry must hold a
					// bool, which sets the box's initial check.
					checkbox.Checked = enabled && (bool)installedVersions[version];

					string template = enabled ? AddInStallDialogMessages.VisualStudioCheck_Installed : AddInStallDialogMessages.VisualStudioCheck_NotInstalled; // placeholders
					checkbox.Text = string.Format(template, YearForVersion(version));
				}
			}
			else
			{
				m_Group_VsIntegration.Visible = false;
				m_Label_NoAddin.Visible = true;
			}

			m_Check_Shell.Checked = ShellIntegration.ExtensionsRegistered;
		}

		private void m_Button_Ok_Click(object sender, EventArgs e)
		{
			if (m_AddInStall.IsAddinAvailable)
			{
				try
				{
					bool allUnchecked = true;
					// Only versions present in InstalledVersions are looked at, and these are the
					// ones whose boxes were enabled.
					foreach (VisualStudioVersion version in m_AddInStall.InstalledVersions.Keys)
					{
						if (CheckForVersion(version).Checked)
						{
							allUnchecked = false;
							break;
						}
					}

					// All versions unchecked, perform full removal
					if (allUnchecked)
						m_AddInStall.RemoveAll();
					else
					{
						// Only uninstall specific versions, those unchecked
						foreach (VisualStudioVersion version in m_AddInStall.InstalledVersions.Keys)
						{
							if (CheckForVersion(version).Checked)
								m_AddInStall.DoInstallation(version);
							else
								m_AddInStall.RemoveInstall(version);
						}
					}
				}
				catch (IOException ioe)
				{
					ShowAddinInstallFailureMessage(ioe);
				}
				catch (UnauthorizedAccessException uae)
				{
					ShowAddinInstallFailureMessage(uae);
				}

				// To ensure any running VSs refresh their add-in lists, we kick all of them.
				VsAddinKicker.KickAllTheVss();
			}

			// Registration runs whenever the box is checked, even if the extensions are already
			// registered. Unregistration runs only when they are currently registered.
			if (m_Check_Shell.Checked)
				ShellIntegration.RegisterAllExtensions();
			else if (ShellIntegration.ExtensionsRegistered)
				ShellIntegration.UnregisterAllExtensions();

			DialogResult = DialogResult.OK;
			Close();
		}

		private static void ShowAddinInstallFailureMessage(Exception e)
		{
			MessageBox.Show(string.Format(AddInStallDialogMessages.Message_InstallFailed, e.Message));
		}

		private CheckBox CheckForVersion(VisualStudioVersion version)
		{
			switch (version)
			{
				case VisualStudioVersion.VS2005:
					return m_Check_2005;
				case VisualStudioVersion.VS2008:
					return m_Check_2008;
				case VisualStudioVersion.VS2010:
					return m_Check_2010;
				default:
					throw new ArgumentOutOfRangeException("version");
			}
		}

		private static string YearForVersion(VisualStudioVersion version)
		{
			switch(version)
			{
				case VisualStudioVersion.VS2005:
					return "2005";
				case VisualStudioVersion.VS2008:
					return "2008";
				case VisualStudioVersion.VS2010:
					return "2010";
			}
			throw new ArgumentOutOfRangeException("version");
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The version boxes start disabled until the constructor enables those found in
		/// InstalledVersions. Cancel returns DialogResult.Cancel through CancelButton, while OK is
		/// wired to m_Button_Ok_Click.
		/// </summary>
		private void InitializeComponent()
		{
			m_Check_2005 = new CheckBox();
			m_Check_2010 = new CheckBox();
			m_Button_Cancel = new Button();
			m_Check_2008 = new CheckBox();
			m_Button_Ok = new Button();
			m_Group_VsIntegration = new GroupBox();
			m_Label_Infobubble = new Label();
			m_Label_AddinDescription = new Label();
			m_Label_VisualStudioTip = new Label();
			m_Label_NoAddin = new Label();
			m_Label_Summary = new Label();
			m_Group_ShellIntegration = new GroupBox();
			m_Check_Shell = new CheckBox();
			m_Label_ShellTip = new Label();
			m_Group_VsIntegration.SuspendLayout();
			m_Group_ShellIntegration.SuspendLayout();
			SuspendLayout();

			m_Check_2005.Enabled = false;
			m_Check_2005.FlatStyle = FlatStyle.System;
			m_Check_2005.Location = new Point(6, 93);
			m_Check_2005.Name = "m_Check_2005";
			m_Check_2005.Size = new Size(371, 15);
			m_Check_2005.TabIndex = 5;
			m_Check_2005.Text = "Visual Studio 2005";

			m_Check_2010.Enabled = false;
			m_Check_2010.FlatStyle = FlatStyle.System;
			m_Check_2010.Location = new Point(6, 139);
			m_Check_2010.Name = "m_Check_2010";
			m_Check_2010.Size = new Size(371, 15);
			m_Check_2010.TabIndex = 7;
			m_Check_2010.Text = "Visual Studio 2010";

			m_Button_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_Button_Cancel.DialogResult = DialogResult.Cancel;
			m_Button_Cancel.FlatStyle = FlatStyle.System;
			m_Button_Cancel.Location = new Point(408, 293);
			m_Button_Cancel.Name = "m_Button_Cancel";
			m_Button_Cancel.Size = new Size(75, 23);
			m_Button_Cancel.TabIndex = 3;
			m_Button_Cancel.Text = "Cancel";

			m_Check_2008.Enabled = false;
			m_Check_2008.FlatStyle = FlatStyle.System;
			m_Check_2008.Location = new Point(6, 116);
			m_Check_2008.Name = "m_Check_2008";
			m_Check_2008.Size = new Size(371, 15);
			m_Check_2008.TabIndex = 6;
			m_Check_2008.Text = "Visual Studio 2008";

			m_Button_Ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			m_Button_Ok.FlatStyle = FlatStyle.System;
			m_Button_Ok.Location = new Point(327, 293);
			m_Button_Ok.Name = "m_Button_Ok";
			m_Button_Ok.Size = new Size(75, 23);
			m_Button_Ok.TabIndex = 4;
			m_Button_Ok.Text = "OK";
			m_Button_Ok.Click += new EventHandler(m_Button_Ok_Click);

			m_Group_VsIntegration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_Group_VsIntegration.Controls.Add(m_Label_Infobubble);
			m_Group_VsIntegration.Controls.Add(m_Label_AddinDescription);
			m_Group_VsIntegration.Controls.Add(m_Check_2005);
			m_Group_VsIntegration.Controls.Add(m_Label_VisualStudioTip);
			m_Group_VsIntegration.Controls.Add(m_Check_2008);
			m_Group_VsIntegration.Controls.Add(m_Check_2010);
			m_Group_VsIntegration.FlatStyle = FlatStyle.System;
			m_Group_VsIntegration.Location = new Point(12, 35);
			m_Group_VsIntegration.Name = "m_Group_VsIntegration";
			m_Group_VsIntegration.Size = new Size(471, 162);
			m_Group_VsIntegration.TabIndex = 8;
			m_Group_VsIntegration.TabStop = false;
			m_Group_VsIntegration.Text = "Visual Studio Integration";

			m_Label_Infobubble.Location = new Point(6, 17);
			m_Label_Infobubble.Name = "m_Label_Infobubble";
			m_Label_Infobubble.Size = new Size(36, 39);
			m_Label_Infobubble.TabIndex = 11;

			m_Label_AddinDescription.FlatStyle = FlatStyle.System;
			m_Label_AddinDescription.Location = new Point(51, 17);
			m_Label_AddinDescription.Name = "m_Label_AddinDescription";
			m_Label_AddinDescription.Size = new Size(414, 39);
			m_Label_AddinDescription.TabIndex = 11;
			m_Label_AddinDescription.Text = "";

			m_Label_VisualStudioTip.AutoSize = true;
			m_Label_VisualStudioTip.FlatStyle = FlatStyle.System;
			m_Label_VisualStudioTip.Location = new Point(6, 69);
			m_Label_VisualStudioTip.Name = "m_Label_VisualStudioTip";
			m_Label_VisualStudioTip.Size = new Size(288, 13);
			m_Label_VisualStudioTip.TabIndex = 0;
			m_Label_VisualStudioTip.Text = "";

			m_Label_NoAddin.AutoSize = true;
			m_Label_NoAddin.FlatStyle = FlatStyle.System;
			m_Label_NoAddin.Location = new Point(15, 49);
			m_Label_NoAddin.Name = "m_Label_NoAddin";
			m_Label_NoAddin.Size = new Size(373, 26);
			m_Label_NoAddin.TabIndex = 8;
			m_Label_NoAddin.Text = "";
			m_Label_NoAddin.Click += new EventHandler(m_Label_NoAddin_Click);

			m_Label_Summary.AutoSize = true;
			m_Label_Summary.FlatStyle = FlatStyle.System;
			m_Label_Summary.Location = new Point(12, 13);
			m_Label_Summary.Name = "m_Label_Summary";
			m_Label_Summary.Size = new Size(472, 13);
			m_Label_Summary.TabIndex = 9;
			m_Label_Summary.Text = "";

			m_Group_ShellIntegration.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			m_Group_ShellIntegration.Controls.Add(m_Check_Shell);
			m_Group_ShellIntegration.Controls.Add(m_Label_ShellTip);
			m_Group_ShellIntegration.FlatStyle = FlatStyle.System;
			m_Group_ShellIntegration.Location = new Point(12, 210);
			m_Group_ShellIntegration.Name = "m_Group_ShellIntegration";
			m_Group_ShellIntegration.Size = new Size(471, 66);
			m_Group_ShellIntegration.TabIndex = 10;
			m_Group_ShellIntegration.TabStop = false;
			m_Group_ShellIntegration.Text = "";

			m_Check_Shell.FlatStyle = FlatStyle.System;
			m_Check_Shell.Location = new Point(6, 43);
			m_Check_Shell.Name = "m_Check_Shell";
			m_Check_Shell.Size = new Size(371, 17);
			m_Check_Shell.TabIndex = 1;
			m_Check_Shell.Text = "";

			m_Label_ShellTip.AutoSize = true;
			m_Label_ShellTip.FlatStyle = FlatStyle.System;
			m_Label_ShellTip.Location = new Point(6, 17);
			m_Label_ShellTip.Name = "m_Label_ShellTip";
			m_Label_ShellTip.Size = new Size(232, 13);
			m_Label_ShellTip.TabIndex = 0;
			m_Label_ShellTip.Text = "";

			CancelButton = m_Button_Cancel;
			ClientSize = new Size(495, 328);
			Controls.Add(m_Label_NoAddin);
			Controls.Add(m_Group_ShellIntegration);
			Controls.Add(m_Label_Summary);
			Controls.Add(m_Group_VsIntegration);
			Controls.Add(m_Button_Cancel);
			Controls.Add(m_Button_Ok);
			Name = "AddInStallDialog";
			Text = "";
			m_Group_VsIntegration.ResumeLayout(false);
			m_Group_VsIntegration.PerformLayout();
			m_Group_ShellIntegration.ResumeLayout(false);
			m_Group_ShellIntegration.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		private IContainer components;
		private CheckBox m_Check_2005;
		private Label m_Label_NoAddin;
		private CheckBox m_Check_2010;
		private Button m_Button_Cancel;
		private CheckBox m_Check_2008;
		private Button m_Button_Ok;
		private GroupBox m_Group_VsIntegration;
		private Label m_Label_Summary;
		private GroupBox m_Group_ShellIntegration;
		private Label m_Label_ShellTip;
		private CheckBox m_Check_Shell;
		/// <summary>
		/// Source of add-in availability and per-version state, and target of each install and
		/// removal.
		/// </summary>
		private readonly IAddInStall m_AddInStall;
		private Label m_Label_AddinDescription;
		private Label m_Label_Infobubble;
		private Label m_Label_VisualStudioTip;

		private void m_Label_NoAddin_Click(object sender, EventArgs e)
		{ 
		}
	}
}
