/*
 * Configures and runs a ProgressDialog around a caller-supplied ProgressDialogStart delegate and
 * ICancellable, then turns the outcome into a DialogResult. Callers set TargetMethod, ICancellable
 * and the text, image and icon properties first. RunEx copies those settings onto either a dialog
 * injected through SetProgressDialog or a newly created one, and lets exceptions propagate. Run
 * wraps RunEx, shows a message box for cancellation or failure, logs failures and records them in
 * ExceptionRaised.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using ZalriLio.SQL.Shared;

namespace ZalriLio.SQL.Controls
{
	public class ProgressDialogWrapper : System.ComponentModel.Component
	{
		private ImageList m_Images;
		private System.ComponentModel.IContainer components;

		private ProgressDialogStart m_Target		= null;
		/// <summary>
		/// Must be set before RunEx: its Status is cleared first, so null here throws
		/// NullReferenceException, which Run reports as a failure.
		/// </summary>
		private ICancellable        m_Cancellable	= null;
		private Image				m_Image			= null;
		private Icon				m_Icon			= null;
		
		/// <summary>
		/// Defaults come from the shared Message constants; ProductName is also the message box
		/// caption and the event-log source.
		/// </summary>
		private string				m_Product		= Message.MSG_PRODUCTUNKNOWN;
		private string				m_Title			= Message.MSG_PROGRESSTITLE;
		private string				m_CanceledText	= Message.MSG_PROGRESSCANCELLED;
		private string				m_CompletedText	= Message.MSG_PROGRESSCOMPLETE;
		private string				m_CancellingText = Message.MSG_PROGRESSCANCELLING;
		private string				m_Text			= "";
		/// <summary>
		/// Only ever set to true, in Run's general catch, so once a run fails it stays true for
		/// this instance.
		/// </summary>
		private bool				m_Exception		= false;
		/// <summary>
		/// Dialog injected by SetProgressDialog; when set, RunEx reuses it and leaves disposing it
		/// to the caller.
		/// </summary>
		private ProgressDialog			m_ProgressDialog = null;

		
		public ProgressDialogWrapper(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ProgressDialogWrapper()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Loads a 48x48, 32-bit image list from this type's embedded resources into the components
		/// container, so Dispose frees it.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ProgressDialogWrapper));
			this.m_Images = new System.Windows.Forms.ImageList(this.components);
			//
			// m_Images
			//
			this.m_Images.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.m_Images.ImageSize = new System.Drawing.Size(48, 48);
			this.m_Images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_Images.ImageStream")));
			this.m_Images.TransparentColor = System.Drawing.Color.Transparent;
		}

		/// <summary>
		/// Sets a ProgressDialog instance for this wrapper class to use
		/// </summary>
		/// <param name="progressDialog">Theh ProgressDialog to use to show progress</param>
		public void SetProgressDialog(ProgressDialog progressDialog) {	
			m_ProgressDialog = progressDialog;
		}
		
		#region Properties	

		public ProgressDialogStart TargetMethod
		{
			get { return m_Target; }
			set { m_Target = value; }
		}

		public ICancellable ICancellable
		{
			get { return m_Cancellable; }
			set { m_Cancellable = value; }
		}
		
		public Image Image 
		{
			get { return m_Image; }
			set { m_Image = value; }
		}

		public Icon ProgressDialogIcon 
		{
			get { return m_Icon; }
			set { m_Icon = value; }
		}

		public string ProgressTitle 
		{
			get { return m_Title; }
			set { m_Title = value; }
		}


		public string CancellingMessage 
		{
			get { return m_CancellingText; }
			set { m_CancellingText = value; }
		}

		public string CanceledMessage 
		{
			get { return m_CanceledText; }
			set { m_CanceledText = value; }
		}

		public string SucceededMessage 
		{
			get { return m_CompletedText; }
			set { m_CompletedText = value; }
		}

		public string Text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		public Product Product {
			get { return Product.Unknown; }
			set {}
		}

		public string ProductName
		{
			get { return m_Product; }
			set { m_Product = value; }
		}

		public bool ExceptionRaised
		{
			get { return m_Exception; }
		}

		#endregion

		/// <summary>
		/// No method to respond to Status Events
		/// </summary>
		public void Update(object sender, StatusEventArgs e) {
			
		}
			
		/// <summary>
		/// Marks F1 handled so it goes no further, then opens help; a null event argument is
		/// ignored.
		/// </summary>
		private void ProgressDialog_KeyF1(object sender, KeyEventArgs e)
		{
			if (e != null)
			{
				e.Handled = true;
				NativeMethods.ShowHelp();
			}
		}

		/// <summary>
		/// Propagates whatever the dialog's run throws, including cancellation, after the finally
		/// block has unhooked and, if owned, disposed the dialog.
		/// </summary>
		public void RunEx()
		{
			ProgressDialog p = null;
			try {
				
				if(m_ProgressDialog != null) {						
					p = m_ProgressDialog;
				} else {
					// No injected dialog, so this run creates and owns one.
					p = new ProgressDialog(true);
				}

				p.CancellingText = m_CancellingText;
				p.ProgressText = m_Title;
				p.StartedText = m_Text;
				p.CanceledText = m_CanceledText;
				// Aborted and canceled runs share the same message.
				p.AbortedText = m_CanceledText;

				// Fixed timings applied on every run, overriding whatever an injected dialog
				// already had.
				p.MaximumTimeWithoutDialog	= 1000;
				p.MinimumTimeDialogIsShown  = 1500;

				System.Resources.ResourceManager manager = new ResourceManager(typeof(ProgressDialogWrapper));
								
				// Only non-null values are copied, so a null keeps whatever the dialog already
				// has.
				if (m_Image != null) {
					p.Image = m_Image;
				}
				if (m_Icon != null) {
					p.ProgressDialogIcon = m_Icon;
				}
				
				// Hooked per run and removed in finally, so a reused injected dialog does not
				// collect duplicate F1 handlers.
				p.KeyF1 += new KeyEventHandler(ProgressDialog_KeyF1);
				m_Cancellable.Status = null;
				p.Run(m_Cancellable, m_Target);
			} finally {
				if(p != null) {
					// A new delegate instance removes the earlier one because delegates compare
					// equal by target and method.
					p.KeyF1 -= new KeyEventHandler(ProgressDialog_KeyF1);
				}
				// Disposes only a dialog created here; an injected one stays alive for reuse.
				if((p != null) && (p != m_ProgressDialog)) {
					p.Dispose();
				}
			}
		}

		public DialogResult Run()
		{
			// Either catch changes this to Cancel, so only a run that throws nothing returns OK.
			DialogResult result = DialogResult.OK;

			try
			{
				this.RunEx();
			}
			catch (OperationCancelledException)
			{
				// Cancellation shows CanceledMessage as information, is not logged and leaves
				// ExceptionRaised unchanged.
				MessageBox.Show(m_CanceledText, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				result = DialogResult.Cancel;
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, this.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				TraceEvent(ex);
				m_Exception = true;
				result = DialogResult.Cancel;
			}
			return result;
		}

		private void TraceEvent(Exception e)
		{
			if (e != null)
			{
				try
				{
					// Message and stack trace are joined with CRLF; any logging failure is
					// swallowed so it cannot replace the error already shown.
					EventLog.WriteEntry(this.ProductName, e.Message + "\r\n" + e.StackTrace, EventLogEntryType.Error);
				}
				catch
				{
				}
			}
		}
	}
}
