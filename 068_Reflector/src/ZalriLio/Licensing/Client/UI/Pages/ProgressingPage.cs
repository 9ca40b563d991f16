/*
 * Runs a supplied worker function on a background thread while a spinner shows its progress, then
 * hands control back to the licensing form. The Load event starts the thread. The worker reports
 * status through ShowProgress, which posts the text to the UI thread. When the worker returns,
 * FunctionFinished runs on the UI thread, stops the spinner and calls the form's OnAccept. The
 * form can then read Success and ManualActivation. StartPage disables the accept and spare buttons
 * for the duration.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using App.Resources;
using ZalriLio.Licensing.Client.WebService;
using ZalriLio.Licensing.Client.UI.Controls;

namespace ZalriLio.Licensing.Client.UI.Pages
{
	public class ProgressingPage : UserControl, ILicensingPage
	{
		private LicensingForm m_LicensingForm;

		private readonly string m_Title;
		private readonly WorkerFunction m_Function;

		private bool m_bSuccess;
		/// <summary>
		/// Filled through the worker's out parameter on the background thread; meaningful only once
		/// FunctionFinished has run.
		/// </summary>
		private bool m_bManualActivation;

		private System.Threading.Thread m_FunctionThread;

		private IContainer components;
		private SpinnyWidget m_SpinnyWidget;
		private Label m_RubbishLabel;
		private Panel m_PanelSpacer;

		public string Title
		{
			get { return m_Title; }
		}

		public bool Success
		{
			get { return m_bSuccess; }
			private set { m_bSuccess = value; }
		}

		public bool ManualActivation
		{
			get { return m_bManualActivation; }
		}

		public ProgressingPage(string title, WorkerFunction function)
		{
			InitializeComponent();

			m_Title = title;
			m_Function = function;
		}

		public void StartPage(LicensingForm licensingForm)
		{
			m_LicensingForm = licensingForm;

			((Button)licensingForm.AcceptButton).Enabled = false;
			licensingForm.OtherButton.Enabled = false;

			m_SpinnyWidget.SpinnerDrawer = licensingForm.Spinner;
		}

		/// <summary>
		/// Invoked from the worker thread. BeginInvoke queues the update on the UI thread without
		/// blocking the worker.
		/// </summary>
		private void ShowProgress(string progressStatus)
		{
			this.BeginInvoke(new MethodInvoker(delegate { m_SpinnyWidget.SpinText = progressStatus; }));
		}

		/// <summary>
		/// The worker starts when the control's Load event fires, so StartPage should already have
		/// stored the form that FunctionFinished uses.
		/// </summary>
		private void ProgressingPage_Load(object sender, EventArgs e)
		{
			m_FunctionThread = new Thread(RunFunction);
			m_FunctionThread.Start();
		}

		private void RunFunction()
		{
			// Both results are written before the completion callback is queued, so
			// FunctionFinished and OnAccept see final values.
			Success = m_Function(new SetProgress(ShowProgress), out m_bManualActivation);
			this.BeginInvoke(new MethodInvoker(FunctionFinished));
		}

		private void FunctionFinished()
		{
			m_SpinnyWidget.Spin = false;

			//Cancel button may have been disabled during an abort -
			//re-enable it if so
			Button cancelButton = (Button)m_LicensingForm.CancelButton;
			if (!cancelButton.Enabled)
				cancelButton.Enabled = true;
			
			m_LicensingForm.OnAccept(this, new EventArgs());
		}

		/// <summary>
		/// Needs the thread created in Load. The cancel button is disabled here, and
		/// FunctionFinished turns it back on.
		/// </summary>
		public void Cancel()
		{
			((Button)m_LicensingForm.CancelButton).Enabled = false;
			m_FunctionThread.Abort();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			m_RubbishLabel = new Label();
			m_PanelSpacer = new Panel();
			m_SpinnyWidget = new SpinnyWidget();
			this.SuspendLayout();
			//
			// m_RubbishLabel
			//
			m_RubbishLabel.Dock = DockStyle.Bottom;
			m_RubbishLabel.Location = new Point(0, 214);
			m_RubbishLabel.Name = (string)StringTable2.StringSegment125();
			m_RubbishLabel.Size = new Size(294, 13);
			m_RubbishLabel.TabIndex = 1;
			m_RubbishLabel.Text = (string)StringTable2.StringSegment126();
			//
			// m_PanelSpacer
			//
			m_PanelSpacer.Dock = DockStyle.Right;
			m_PanelSpacer.Location = new Point(294, 0);
			m_PanelSpacer.Name = (string)StringTable2.StringSegment127();
			m_PanelSpacer.Size = new Size(75, 227);
			m_PanelSpacer.TabIndex = 2;
			//
			// m_SpinnyWidget
			//
			m_SpinnyWidget.BackColor = Color.Transparent;
			m_SpinnyWidget.Dock = DockStyle.Fill;
			m_SpinnyWidget.Location = new Point(0, 0);
			m_SpinnyWidget.Name = (string)StringTable2.StringSegment128();
			m_SpinnyWidget.Size = new Size(294, 214);
			m_SpinnyWidget.TabIndex = 0;
			//
			// ProgressingPage
			//
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(m_SpinnyWidget);
			this.Controls.Add(m_RubbishLabel);
			this.Controls.Add(m_PanelSpacer);
			this.Name = (string)StringTable2.StringSegment129();
			this.Size = new Size(369, 227);
			this.Load += new EventHandler(ProgressingPage_Load);
			this.ResumeLayout(false);
		}
	}
}
