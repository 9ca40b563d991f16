/*
 * Shows the header of the embedded commit progress panel: a spinner with running text while a
 * commit is in progress, then a check or abort image with the outcome. The owner calls TaskStarted
 * when work begins and TaskFinished with the result string and an error flag, and TaskFinished
 * picks the success or error branch. On error, the full result string goes to one
 * ErrorDetailsForm, which is built in the constructor, reused for every error and opened from the
 * "See error details" link. A support link is shown only when the result string contains
 * SourceControlStrings.TfsCheckinPolicyFailure. Designer positions are rescaled for DPI once,
 * after InitializeComponent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Honeycomb.Winforms.InteractiveHelp;
using ZalriLio.Shared.Controls.Utils;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Shared.Controls.Spinner;
using ZalriLio.Shared.Controls.UI;
using ZalriLio.Vcs.Common.Resources;
using UiStrings = ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
	public class CommitHeaderControl : FormattableUserControl
	{
		private static readonly ILogger s_Logger = LogManager.GetLogger(typeof (CommitHeaderControl));
		private readonly ErrorDetailsForm m_ErrorDetailsForm;
		
		/// <summary>
		/// Shown in the description on error instead of the result string, which can be long and is
		/// moved into the details form.
		/// </summary>
		private const string ErrorMessage = "An error occured while committing changes.";

		public CommitHeaderControl()
		{
			InitializeComponent();

			// These must be set manually -- seems if we set it in the designer the control falls back to zeros
			// when the containing Dialog switches from the neutral to IDE-specific language.
			CornerRadius = 13;
			BorderThickness = 2;
			BorderColour = Color.FromArgb(161, 190, 234);
			BackgroundColour = Color.FromArgb(228, 237, 249);
			ShowShadow = false;

			m_SupportLink.Text = SourceControlStrings.TfsPolicesSupportText;
			var length = SourceControlStrings.TfsPolicesSupportText.Length;
			// The link spans the text from index 0 to its full length, so a click anywhere on the
			// label counts, and it carries the support link string as its data.
			m_SupportLink.Links.Add(0, length, SourceControlStrings.TfsPolicesSupportLink);
			m_SupportLink.LinkClicked += SupportLinkClicked;
			// Stays hidden until TaskFinishedWithError finds the policy failure text in the
			// result.
			m_SupportLink.Visible = false;
			m_SupportLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            
            // Owned by this control and disposed in Dispose, because it is not added to
            // components.
            m_ErrorDetailsForm = new ErrorDetailsForm();

			// Must run after InitializeComponent because it multiplies the designer values. A
			// second call would scale them twice.
			ScaleForDpi();
		}

		/// <summary>
		/// Write-only: the owner pushes the name in, and it is never read back.
		/// </summary>
		public string DatabaseName
		{
			set { m_DatabaseName.Text = value; }
		}

		public void TaskStarted()
		{
			// put panel in running state
			m_Header.Text = UiStrings.CheckInBoundDatabaseProgressRunning;
			m_Description.Text = UiStrings.ProgressAsyncCommitDescription;
			m_Description.Visible = true;
			
			m_TaskStatePicture.Visible = false;
			m_SpinnyWidget.Visible = true;

			// Hides the error-only links left over from an earlier failed run, so the same control
			// can be started again.
			m_SupportLink.Visible = false;
			errorDetailsLabel.Visible = false;
		}

		public void TaskFinished(string resultString, bool errorOccurred)
		{
			// Hidden before either branch runs, so the spinner never stays on once the task has
			// finished.
			m_SpinnyWidget.Visible = false;

			if (errorOccurred)
				TaskFinishedWithError(resultString);
			else
				TaskFinishedSuccessfully(resultString);

			m_TaskStatePicture.Visible = true;
			m_TaskStatePicture.Width = 32; // fix for the shifted image that appears and can't be fixed in DesignTime
		}

		private void TaskFinishedSuccessfully(string resultString)
		{
			// Clears the error link in case an earlier run on this control failed.
			errorDetailsLabel.Visible = false;
			m_TaskStatePicture.Image = UiArtwork.Check_32x32;
			m_Header.Text = UiStrings.CheckInBoundDatabaseProgressSuccess;
			m_Description.Text = resultString;
		}

        private void TaskFinishedWithError(string resultString)
		{
			m_TaskStatePicture.Image = UiArtwork.abort32;
            m_Header.Text = UiStrings.CheckInBoundDatabaseProgressAborted;
			m_Description.Text = ErrorMessage;
            // Replaces any earlier details, so the form always shows the latest failure.
            m_ErrorDetailsForm.SetErrorDetailsToDisplay(resultString);
            errorDetailsLabel.Visible = true;

            // A null result string gives null from ?. and therefore fails the == true test, so the
            // support link stays hidden.
            if (resultString?.Contains(SourceControlStrings.TfsCheckinPolicyFailure) == true)
            {
                m_SupportLink.Visible = true;
            }
		}

		private void SupportLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			var externalLink = new Uri(SourceControlStrings.TfsPolicesSupportLink);
			// Errors raised by the help handler are logged here instead of escaping from the click
			// event.
			try
			{
				var args = new UriLaunchedEventArgs(externalLink);
				ZalriLio.Shared.Controls.Help.HelpSystem.HelpUriEventHandler(this, args);
			}
			catch (Exception exception)
			{
				s_Logger.Error(exception, SourceControlStrings.TfsPolicesLinkBroken);
			}
		}

		private void errorDetailsLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Opens modally; the same form instance is shown again each time the link is clicked.
			m_ErrorDetailsForm.ShowDialog();
		}

		private void ScaleForDpi()
		{
			m_TaskStatePicture.Location = new Point(DrawingUtils.ScaleForDpi(m_TaskStatePicture.Location.X), DrawingUtils.ScaleForDpi(m_TaskStatePicture.Location.Y));
			m_TaskStatePicture.Size = new Size(DrawingUtils.ScaleForDpi(m_TaskStatePicture.Size.Width), DrawingUtils.ScaleForDpi(m_TaskStatePicture.Size.Height));

			m_Header.Location = new Point(DrawingUtils.ScaleForDpi(m_Header.Location.X), DrawingUtils.ScaleForDpi(m_Header.Location.Y));
			m_Header.Size = new Size(DrawingUtils.ScaleForDpi(m_Header.Size.Width), DrawingUtils.ScaleForDpi(m_Header.Size.Height));

			m_Description.Location = new Point(DrawingUtils.ScaleForDpi(m_Description.Location.X), DrawingUtils.ScaleForDpi(m_Description.Location.Y));
			m_Description.Size = new Size(DrawingUtils.ScaleForDpi(m_Description.Size.Width), DrawingUtils.ScaleForDpi(m_Description.Size.Height));

			m_SupportLink.Location = new Point(DrawingUtils.ScaleForDpi(m_SupportLink.Location.X), DrawingUtils.ScaleForDpi(m_SupportLink.Location.Y));
			// Only the height is scaled; the width stays at its designer value.
			m_SupportLink.Size = new Size(m_SupportLink.Size.Width, DrawingUtils.ScaleForDpi(m_SupportLink.Size.Height));

			errorDetailsLabel.Location = new Point(DrawingUtils.ScaleForDpi(errorDetailsLabel.Location.X), DrawingUtils.ScaleForDpi(errorDetailsLabel.Location.Y));
			errorDetailsLabel.Size = new Size(DrawingUtils.ScaleForDpi(errorDetailsLabel.Size.Width), DrawingUtils.ScaleForDpi(errorDetailsLabel.Size.Height));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			if (disposing)
			{
				m_ErrorDetailsForm?.Dispose();
			}
			base.Dispose(disposing);
		}

		private IContainer components;
		private Spinner m_SpinnerImages;
		private PictureBox pictureBox2;
		private Label m_DatabaseName;
		private SpinnyWidget m_SpinnyWidget;
		private PictureBox m_TaskStatePicture;
		private Label m_Header;
		private Label m_Description;
		private LinkLabelWithAnchorSupport m_SupportLink;
		private LinkLabel errorDetailsLabel;


		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommitHeaderControl));
			this.m_SpinnerImages = new ZalriLio.Shared.Controls.Spinner.Spinner(this.components);
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.m_DatabaseName = new System.Windows.Forms.Label();
			this.m_SpinnyWidget = new ZalriLio.Shared.Controls.Spinner.SpinnyWidget();
			this.m_TaskStatePicture = new System.Windows.Forms.PictureBox();
			this.m_Header = new System.Windows.Forms.Label();
			this.m_Description = new System.Windows.Forms.Label();
			this.m_SupportLink = new ZalriLio.SQLSourceControl.CommonUI.Controls.LinkLabelWithAnchorSupport();
			this.errorDetailsLabel = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_TaskStatePicture)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox2
			// 
			this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.Location = new System.Drawing.Point(745, 3);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(22, 34);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBox2.TabIndex = 5;
			this.pictureBox2.TabStop = false;
			// 
			// m_DatabaseName
			// 
			this.m_DatabaseName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_DatabaseName.AutoEllipsis = true;
			this.m_DatabaseName.BackColor = System.Drawing.Color.Transparent;
			this.m_DatabaseName.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_DatabaseName.ForeColor = System.Drawing.Color.Gray;
			this.m_DatabaseName.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.m_DatabaseName.Location = new System.Drawing.Point(381, 6);
			this.m_DatabaseName.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.m_DatabaseName.Name = "m_DatabaseName";
			this.m_DatabaseName.Padding = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.m_DatabaseName.Size = new System.Drawing.Size(361, 49);
			this.m_DatabaseName.TabIndex = 6;
			this.m_DatabaseName.Text = "DrRobotniksDb1WithALongNameToTest";
			this.m_DatabaseName.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_SpinnyWidget
			// 
			this.m_SpinnyWidget.BackColor = System.Drawing.Color.Transparent;
			this.m_SpinnyWidget.Location = new System.Drawing.Point(6, 6);
			this.m_SpinnyWidget.Margin = new System.Windows.Forms.Padding(0);
			this.m_SpinnyWidget.Name = "m_SpinnyWidget";
			this.m_SpinnyWidget.Size = new System.Drawing.Size(32, 80);
			this.m_SpinnyWidget.SpinnerDrawer = this.m_SpinnerImages;
			this.m_SpinnyWidget.TabIndex = 7;
			// 
			// m_TaskStatePicture
			// 
			this.m_TaskStatePicture.Image = ((System.Drawing.Image)(resources.GetObject("m_TaskStatePicture.Image")));
			this.m_TaskStatePicture.Location = new System.Drawing.Point(6, 6);
			this.m_TaskStatePicture.Margin = new System.Windows.Forms.Padding(0);
			this.m_TaskStatePicture.Name = "m_TaskStatePicture";
			this.m_TaskStatePicture.Size = new System.Drawing.Size(32, 80);
			this.m_TaskStatePicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.m_TaskStatePicture.TabIndex = 8;
			this.m_TaskStatePicture.TabStop = false;
			this.m_TaskStatePicture.Visible = false;
			// 
			// m_Header
			// 
			this.m_Header.BackColor = System.Drawing.Color.Transparent;
			this.m_Header.Font = new System.Drawing.Font("Segoe UI", 13F);
			this.m_Header.Location = new System.Drawing.Point(41, 12);
			this.m_Header.Name = "m_Header";
			this.m_Header.Size = new System.Drawing.Size(334, 25);
			this.m_Header.TabIndex = 9;
			this.m_Header.Text = "Committing changes to Source Control...";
			this.m_Header.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// m_Description
			// 
			this.m_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Description.AutoEllipsis = true;
			this.m_Description.BackColor = System.Drawing.Color.Transparent;
			this.m_Description.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_Description.Location = new System.Drawing.Point(43, 37);
			this.m_Description.Name = "m_Description";
			this.m_Description.Size = new System.Drawing.Size(702, 34);
			this.m_Description.TabIndex = 10;
			this.m_Description.Text = "You can continue using SSMS while your changes are being committed to source contr" +
    "ol.\r\nYou will be notified when your commit is completed or needs your attention.";
			// 
			// m_SupportLink
			// 
			this.m_SupportLink.AutoEllipsis = true;
			this.m_SupportLink.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
			this.m_SupportLink.Location = new System.Drawing.Point(767, 65);
			this.m_SupportLink.Name = "m_SupportLink";
			this.m_SupportLink.Size = new System.Drawing.Size(0, 13);
			this.m_SupportLink.TabIndex = 11;
			// 
			// errorDetailsLabel
			// 
			this.errorDetailsLabel.Location = new System.Drawing.Point(41, 58);
			this.errorDetailsLabel.Name = "errorDetailsLabel";
			this.errorDetailsLabel.Size = new System.Drawing.Size(83, 13);
			this.errorDetailsLabel.TabIndex = 12;
			this.errorDetailsLabel.TabStop = true;
			this.errorDetailsLabel.Text = "See error details";
			this.errorDetailsLabel.Visible = false;
			this.errorDetailsLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.errorDetailsLabel_LinkClicked);
			// 
			// CommitHeaderControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.errorDetailsLabel);
			this.Controls.Add(this.m_SupportLink);
			this.Controls.Add(this.m_Description);
			this.Controls.Add(this.m_Header);
			this.Controls.Add(this.m_TaskStatePicture);
			this.Controls.Add(this.m_SpinnyWidget);
			this.Controls.Add(this.pictureBox2);
			this.Controls.Add(this.m_DatabaseName);
			this.Margin = new System.Windows.Forms.Padding(6);
			this.Name = "CommitHeaderControl";
			this.Padding = new System.Windows.Forms.Padding(6, 6, 6, 10);
			this.Size = new System.Drawing.Size(776, 112);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_TaskStatePicture)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
