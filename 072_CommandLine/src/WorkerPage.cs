/*
 * Base for wizard pages that run one blocking task in the background behind a spinner. When the
 * page becomes visible, StartWorker is invoked on the UI thread and launches Work on a new thread.
 * Work calls the subclass's DoWork, pads the run to at least ms_iMininumWorkerTime, and marshals
 * the outcome back through Invoke to DispatchResult. DispatchResult routes a string-and-Licence
 * pair to HandleResult and a lone ApplicationFailureException to HandleLicenseException; both
 * raise the worker event that the owning form handles. While shown, the page blocks closing the
 * owner form until a button is clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

internal class WorkerPage : WizardPage
{
	/// <summary>
	/// Outcome passed to the form: whether the run was cancelled, whether it succeeded, and the
	/// message, which is empty on success.
	/// </summary>
	internal class WorkerEventArgs
	{
		private bool m_blnCancel;

		private bool m_blnReturnCode;

		private string m_strErrorMessage;

		internal WorkerEventArgs()
		{
			this.m_blnReturnCode = false;
			this.m_blnCancel = false;
		}

		internal bool IsCancelled()
		{
			return this.m_blnCancel;
		}

		internal void IsCancelled(bool blnCancel)
		{
			this.m_blnCancel = blnCancel;
		}

		internal bool IsSuccess()
		{
			return this.m_blnReturnCode;
		}

		internal void IsSuccess(bool blnReturnCode)
		{
			this.m_blnReturnCode = blnReturnCode;
		}

		internal string Message()
		{
			return this.m_strErrorMessage;
		}

		internal void Message(string strErrorMessage)
		{
			this.m_strErrorMessage = strErrorMessage;
		}
	}

	/// <summary>
	/// Button data that lets OnButtonClicked hand a click, together with the form's click handler,
	/// to the page that owns it.
	/// </summary>
	internal class ButtonBinding
	{
		internal EventHandler<EventArgs> ClickHandler;

		internal WorkerPage OwnerPage;

		internal ButtonBinding(EventHandler<EventArgs> clickHandler, WorkerPage lwtp)
		{
			this.ClickHandler = clickHandler;
			this.OwnerPage = lwtp;
		}
	}

	internal delegate void WorkerEventDelegate(object sender, WorkerPage.WorkerEventArgs e);

	internal delegate void ResultCallback(object[] rgobjEventParameterData);

	internal delegate void WorkerStartDelegate();

	/// <summary>
	/// Set to DispatchResult in the constructor and invoked on the UI thread from Work.
	/// </summary>
	internal WorkerPage.ResultCallback CompletionCallback;

	/// <summary>
	/// True once the worker has started for this showing. HandleResult clears it so that the next
	/// showing starts the work again.
	/// </summary>
	private bool m_blnFirstIntialization;

	/// <summary>
	/// Set by any button click; until then, Dlg_Closing cancels the owner form's Closing.
	/// </summary>
	private bool m_blnPageAccepted;

	private ProgressCallback m_evtIntroPageClosePage;

	protected LicensingWizardForm.WizardParameters Packet;

	protected Thread workerThread;

	private WorkerPage.WorkerEventDelegate m_evthLicensingWorkerEventHandler;

	private IContainer components;

	private TableLayoutPanel m_tlp3;

	private Label m_lblPleaseWait;

	private Panel m_pnlSpinnyThing;

	private Label m_lblConnect;

	private SpinnerControl m_spinnerControl;

	private Panel panel1;

	/// <summary>
	/// Minimum run time in milliseconds. For example, if DoWork takes 400 ms, Work sleeps a further
	/// 1100 ms before reporting.
	/// </summary>
	private static readonly int ms_iMininumWorkerTime = 1500;

	[MethodImpl(MethodImplOptions.Synchronized)]
	protected void AddActionHandler(ProgressCallback handler)
	{
		this.m_evtIntroPageClosePage = (ProgressCallback)Delegate.Combine(this.m_evtIntroPageClosePage, handler);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	protected void RemoveActionHandler(ProgressCallback handler)
	{
		this.m_evtIntroPageClosePage = (ProgressCallback)Delegate.Remove(this.m_evtIntroPageClosePage, handler);
	}

	/// <summary>
	/// Leaves Packet unset and builds no controls.
	/// </summary>
	public WorkerPage()
		: base((LicensingWizardForm.WizardParameters)null)
	{
	}

	internal WorkerPage(LicensingWizardForm.WizardParameters wizfrmparampacket, WorkerPage.WorkerEventDelegate evthLicensingWorkerEventHandler, Image imgIcon)
		: base(wizfrmparampacket, imgIcon)
	{
		this.InitializeComponent();
		this.m_evthLicensingWorkerEventHandler = evthLicensingWorkerEventHandler;
		base.VisibleChanged += this.OnVisibleChanged;
		this.Packet = wizfrmparampacket;
		this.workerThread = null;
		// The chain is invoked with the Cancel button in OnVisibleChanged.
		this.m_evtIntroPageClosePage += this.Packet.statusCallback;
		this.CompletionCallback = this.DispatchResult;
		this.m_spinnerControl.SetAnimation(new StartIt());
		this.m_spinnerControl.GetAnimation().Reset();
	}

	/// <summary>
	/// Runs on the worker thread, not the UI thread, so overrides must not touch controls directly.
	/// </summary>
	internal virtual void DoWork()
	{
	}

	private void Work()
	{
		DateTime now = DateTime.Now;
		try
		{
			this.DoWork();
			TimeSpan timeSpan = DateTime.Now - now;
			int num = (int)timeSpan.TotalMilliseconds;
			if (num < WorkerPage.ms_iMininumWorkerTime)
			{
				Thread.Sleep(WorkerPage.ms_iMininumWorkerTime - num);
			}
			// HandleResult treats an empty string as success.
			base.Invoke(this.CompletionCallback, new object[]
			{
				new object[]
				{
					"",
					this.Packet.licence
				}
			});
		}
		catch (ConnectionException ex)
		{
			TimeSpan timeSpan = DateTime.Now - now;
			int num = (int)timeSpan.TotalMilliseconds;
			if (num < WorkerPage.ms_iMininumWorkerTime)
			{
				Thread.Sleep(WorkerPage.ms_iMininumWorkerTime - num);
			}
			// A failure of the Invoke itself is swallowed, in which case the page receives no
			// result.
			try
			{
				base.Invoke(this.CompletionCallback, new object[]
				{
					new object[]
					{
						ex.Message,
						this.Packet.licence
					}
				});
			}
			catch
			{
			}
		}
		catch (LicensingException ex)
		{
			TimeSpan timeSpan = DateTime.Now - now;
			int num = (int)timeSpan.TotalMilliseconds;
			if (num < WorkerPage.ms_iMininumWorkerTime)
			{
				Thread.Sleep(WorkerPage.ms_iMininumWorkerTime - num);
			}
			try
			{
				base.Invoke(this.CompletionCallback, new object[]
				{
					new object[]
					{
						ex.Message,
						this.Packet.licence
					}
				});
			}
			catch
			{
			}
		}
		catch (ApplicationFailureException se)
		{
			// Sent alone and without the minimum-time padding; a one-element array selects
			// HandleLicenseException.
			base.Invoke(this.CompletionCallback, new object[]
			{
				new object[]
				{
					se
				}
			});
		}
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void AddLicensingHandler(WorkerPage.WorkerEventDelegate e)
	{
		this.m_evthLicensingWorkerEventHandler = (WorkerPage.WorkerEventDelegate)Delegate.Combine(this.m_evthLicensingWorkerEventHandler, e);
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	internal void RemoveLicensingHandler(WorkerPage.WorkerEventDelegate e)
	{
		this.m_evthLicensingWorkerEventHandler = (WorkerPage.WorkerEventDelegate)Delegate.Remove(this.m_evthLicensingWorkerEventHandler, e);
	}

	protected virtual void OnLicensingWorkerEventHandler(WorkerPage.WorkerEventArgs e)
	{
		if (this.m_evthLicensingWorkerEventHandler != null)
		{
			this.m_evthLicensingWorkerEventHandler(this, e);
		}
	}

	internal void DispatchResult(object[] rgobjEventParameterData)
	{
		if (rgobjEventParameterData != null && rgobjEventParameterData.Length >= 1)
		{
			if (rgobjEventParameterData.Length == 1)
			{
				// Walks the base types, so any subclass of ApplicationFailureException is
				// accepted.
				Type type = rgobjEventParameterData[0].GetType();
				bool flag = false;
				do
				{
					if (type == typeof(ApplicationFailureException))
					{
						flag = true;
						break;
					}
					type = type.BaseType;
				}
				while (type != null);
				if (flag)
				{
					this.HandleLicenseException(rgobjEventParameterData[0] as ApplicationFailureException);
				}
			}
			else if (rgobjEventParameterData.Length == 2 && rgobjEventParameterData[0].GetType() == typeof(string) && rgobjEventParameterData[1].GetType() == typeof(Licence))
			{
				// The Licence check compares exact types, so an instance of a derived class is not
				// dispatched.
				this.HandleResult(rgobjEventParameterData[0] as string, rgobjEventParameterData[1] as Licence);
			}
		}
	}

	internal void ReturnToHost()
	{
		LicensingWizardForm.ShowOkDialog(this, this.Packet);
	}

	internal void HandleLicenseException(ApplicationFailureException e)
	{
		// A configuration failure first shows the OK dialog. In every case the form is then told
		// the run was cancelled.
		if (e is ConfigurationFailureException)
		{
			this.ReturnToHost();
		}
		if (this.m_evthLicensingWorkerEventHandler != null)
		{
			WorkerPage.WorkerEventArgs licensingWorkerEventArgs = new WorkerPage.WorkerEventArgs();
			licensingWorkerEventArgs.IsCancelled(true);
			this.m_evthLicensingWorkerEventHandler(this, licensingWorkerEventArgs);
		}
	}

	internal void HandleResult(string strReturnCode, Licence licence)
	{
		WorkerPage.WorkerEventArgs licensingWorkerEventArgs = new WorkerPage.WorkerEventArgs();
		licensingWorkerEventArgs.IsSuccess(strReturnCode == "");
		licensingWorkerEventArgs.Message(strReturnCode);
		// Clearing these lets the page start a new worker the next time it is shown, and makes
		// StopWorker do nothing.
		this.m_blnFirstIntialization = false;
		this.workerThread = null;
		if (!(licensingWorkerEventArgs.IsSuccess()))
		{
			this.SetFailureMessages();
			this.m_spinnerControl.GetAnimation().Reset();
		}
		this.OnLicensingWorkerEventHandler(licensingWorkerEventArgs);
	}

	internal virtual void SetFailureMessages()
	{
	}

	internal void StartWorker()
	{
		this.workerThread = new Thread(new ThreadStart(this.Work));
		this.workerThread.Start();
	}

	internal void StopWorker()
	{
		if (this.workerThread != null)
		{
			this.workerThread.Abort();
		}
	}

	internal virtual void HandleButtons(WorkerPage.ButtonBinding hcp, object source, EventArgs e, string strCmd)
	{
	}

	internal void OnButtonClicked(object sender, EventArgs e)
	{
		if (sender is PageButtonSet.ButtonClickEventArgs)
		{
			this.m_blnPageAccepted = true;
			PageButtonSet.ButtonClickEventArgs closePageData = (PageButtonSet.ButtonClickEventArgs)sender;
			if (closePageData.m_objData is WorkerPage.ButtonBinding)
			{
				WorkerPage.ButtonBinding buttonClickPair = (WorkerPage.ButtonBinding)closePageData.m_objData;
				// The command string comes from m_objShareData and decides what the owning page
				// does.
				buttonClickPair.OwnerPage.HandleButtons(buttonClickPair, sender, e, (string)closePageData.m_objShareData);
			}
		}
	}

	internal virtual void DoVisibleWork()
	{
	}

	internal Label GetConnectLabel()
	{
		return this.m_lblConnect;
	}

	internal Label GetPleaseWaitLabel()
	{
		return this.m_lblPleaseWait;
	}

	protected void OnVisibleChanged(object sender, EventArgs e)
	{
		if (base.Visible)
		{
			// Closing is hooked only while the page is visible and is unhooked when the page is
			// hidden.
			this.Packet.ownerForm.Closing += this.Dlg_Closing;
			this.m_evtIntroPageClosePage(PageButtonSet.ButtonId.Cancel, true, true);
			if (!this.m_blnFirstIntialization)
			{
				this.m_spinnerControl.GetAnimation().Reset();
				this.DoVisibleWork();
				// Invoke needs a window handle, so without one the start is deferred to
				// OnHandleCreated.
				if (base.Handle == IntPtr.Zero)
				{
					this.HandleCreated += new EventHandler(this.OnHandleCreated);
					return;
				}
				try
				{
					// Invoke runs StartWorker on the UI thread. ApplicationFailureException is
					// rethrown, any other exception is swallowed, and the flag is set either way.
					base.Invoke(new WorkerPage.WorkerStartDelegate(this.StartWorker));
				}
				catch (ApplicationFailureException)
				{
					throw;
				}
				catch
				{
				}
				this.m_blnFirstIntialization = true;
			}
		}
		else
		{
			this.Packet.ownerForm.Closing -= this.Dlg_Closing;
		}
	}

	private void Dlg_Closing(object sender, CancelEventArgs e)
	{
		e.Cancel = !this.m_blnPageAccepted;
	}

	internal void OnHandleCreated(object sender, EventArgs e)
	{
		// Starts the worker only if none has run yet for this showing and the page is still
		// visible.
		if (!this.m_blnFirstIntialization && this.Visible)
		{
			try
			{
				base.Invoke(new WorkerPage.WorkerStartDelegate(this.StartWorker));
			}
			catch (ApplicationFailureException)
			{
				throw;
			}
			catch
			{
			}
			this.m_blnFirstIntialization = true;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this.components != null)
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Lays out a three-row table with the spinner panel in the stretching middle row and the
	/// please-wait label below it; DeactivatingPage replaces the design texts.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
        this.m_tlp3 = new System.Windows.Forms.TableLayoutPanel();
        this.m_lblPleaseWait = new System.Windows.Forms.Label();
        this.m_pnlSpinnyThing = new System.Windows.Forms.Panel();
        this.panel1 = new System.Windows.Forms.Panel();
        this.m_spinnerControl = new SpinnerControl(this.components);
        this.m_lblConnect = new System.Windows.Forms.Label();
        this.m_tlp3.SuspendLayout();
        this.m_pnlSpinnyThing.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_spinnerControl)).BeginInit();
        this.SuspendLayout();
        // 
        // m_tlp3
        // 
        this.m_tlp3.ColumnCount = 1;
        this.m_tlp3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.m_tlp3.Controls.Add(this.m_lblPleaseWait, 0, 2);
        this.m_tlp3.Controls.Add(this.m_pnlSpinnyThing, 0, 1);
        this.m_tlp3.Location = new System.Drawing.Point(0, 68);
        this.m_tlp3.Name = "m_tlp3";
        this.m_tlp3.RowCount = 3;
        this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.m_tlp3.Size = new System.Drawing.Size(426, 249);
        this.m_tlp3.TabIndex = 3;
        // 
        // m_lblPleaseWait
        // 
        this.m_lblPleaseWait.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.m_lblPleaseWait.Location = new System.Drawing.Point(3, 207);
        this.m_lblPleaseWait.Name = "m_lblPleaseWait";
        this.m_lblPleaseWait.Size = new System.Drawing.Size(420, 42);
        this.m_lblPleaseWait.TabIndex = 26;
        this.m_lblPleaseWait.Text = "DESIGN: Please wait while your software is {actioned}.  This may take a couple of" +
" minutes...";
        // 
        // m_pnlSpinnyThing
        // 
        this.m_pnlSpinnyThing.Controls.Add(this.panel1);
        this.m_pnlSpinnyThing.Controls.Add(this.m_spinnerControl);
        this.m_pnlSpinnyThing.Controls.Add(this.m_lblConnect);
        this.m_pnlSpinnyThing.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_pnlSpinnyThing.Location = new System.Drawing.Point(3, 3);
        this.m_pnlSpinnyThing.Name = "m_pnlSpinnyThing";
        this.m_pnlSpinnyThing.Size = new System.Drawing.Size(420, 201);
        this.m_pnlSpinnyThing.TabIndex = 27;
        // 
        // panel1
        // 
        this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
        this.panel1.Location = new System.Drawing.Point(335, 0);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(85, 201);
        this.panel1.TabIndex = 2;
        // 
        // m_spinnerControl
        // 
        this.m_spinnerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.m_spinnerControl.Location = new System.Drawing.Point(157, 64);
        this.m_spinnerControl.Name = "m_spinnerControl";
        this.m_spinnerControl.Size = new System.Drawing.Size(35, 35);
        this.m_spinnerControl.TabIndex = 1;
        this.m_spinnerControl.TabStop = false;
        // 
        // m_lblConnect
        // 
        this.m_lblConnect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.m_lblConnect.Location = new System.Drawing.Point(3, 111);
        this.m_lblConnect.Name = "m_lblConnect";
        this.m_lblConnect.Size = new System.Drawing.Size(335, 23);
        this.m_lblConnect.TabIndex = 0;
        this.m_lblConnect.Text = "DESIGN: Connecting to Server ...";
        this.m_lblConnect.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // LicensingWorkerThreadPage
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.m_tlp3);
        this.Name = "LicensingWorkerThreadPage";
        this.Controls.SetChildIndex(this.m_tlp3, 0);
        this.m_tlp3.ResumeLayout(false);
        this.m_pnlSpinnyThing.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.m_spinnerControl)).EndInit();
        this.ResumeLayout(false);
	}
}
