/*
 * Base form for the licensing wizards: a left icon panel, a page area and a button panel, into
 * which a PageHandler swaps each WizardPage and its PageButtonSet as a PageCursor moves.
 * Construction first takes a named system-wide mutex, offering a Retry dialog until the mutex is
 * free or the user stops, which leaves DialogResult at Abort. Derived forms supply pages through
 * PageHandlerConfigure and must call ConfigurePages after construction. Licence dialogs are shown
 * modally through RunLicensingAction, and their clicks reach the caller's callback through
 * InvokeCallback with the dialog name prefixed to the tag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;

using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;

using ZalriLio.Licensing.Client;

/// <summary>
/// Handles the activation of the software.
/// </summary>
internal class LicensingWizardForm : Form
{
    /// <summary>
    /// Callback for the OK message dialog; the click needs no further handling.
    /// </summary>
    private static void DelWriteMessage(object objSender, EventArgs eEvent) { } // Empty handler

    /// <summary>
    /// Null until ConfigurePages runs; SetButtonState and GetHelpUrl check it.
    /// </summary>
    protected PageHandler pageHandler;
    /// <summary>
    /// Set in the main constructor and shared with every page and licence dialog the form opens.
    /// </summary>
    protected WizardParameters wizardParams;

    /// <summary>
    /// Set once the activation mutex has been acquired after a retry.
    /// </summary>
    private bool mutexAcquired;

    /// <summary>
    /// Set when the user closes the retry dialog.
    /// </summary>
    private bool fStopRetries;

    private System.ComponentModel.IContainer components;

    private Panel m_pnlLeft;
    private Panel m_pnlBottom;
    private Panel m_pnlActivationPages;
    private PictureBox imgLeft;
    private PictureBox m_pbZalriLioLogo;
    private Panel m_pnlButtons;

    /// <summary>
    /// PageHandler calls this when a page is shown, putting that page's icon in the left picture
    /// box; null args leave the image unchanged.
    /// </summary>
    protected void OnPageIconChanged(object source, PageIconChangedEventArgs e)
    {
        if (e != null) this.imgLeft.Image = e.GetNewIcon();
    }

    /// <summary>
    /// Designer constructor: no parameters, pages or mutex are set up.
    /// </summary>
    public LicensingWizardForm()
    {
        // for the designer

        mutexAcquired = false;
        fStopRetries = false;
    }

    /// <summary>
    /// Chains with the mutex check turned on.
    /// </summary>
    protected LicensingWizardForm(WizardParameters wizfrmparampacket, System.Drawing.Icon icon)
        : this(wizfrmparampacket, true, icon)
    {
        this.mutexAcquired = false;
        fStopRetries = false;
    }

    /// <summary>
    /// Callback of the retry dialog: notes whether the mutex could be taken or the user gave up.
    /// </summary>
    private void DelHdlClsd(object source, EventArgs e)
    {
        // Tags arrive with the mxc- prefix added by InvokeCallback. Retry tries the mutex again
        // and records only success; the close tag records that the user stopped. Any other click
        // sets neither flag, so the constructor loop shows the dialog again.
        if (source is PageButtonSet.ButtonClickEventArgs)
        {
            PageButtonSet.ButtonClickEventArgs args = (PageButtonSet.ButtonClickEventArgs)source;
            if ((string)args.Tag == "mxc-Retry")
            {
                if (this.wizardParams.AcquireInstanceMutex())
                {
                    this.mutexAcquired = true;
                    return;
                }
            }
            else if ((string)args.Tag == "mxc-LicDlgClose")
            {
                this.fStopRetries = true;
            }
        }
    }

    /// <summary>
    /// Instantiates the form and stores the parameter packet.
    /// </summary>
    protected LicensingWizardForm(WizardParameters wizfrmparampacket, bool fDoMutexCheck, System.Drawing.Icon icon)
    {
        // InitializeComponent must run before SetIcon, which writes into imgLeft.
        this.InitializeComponent();

        SetIcon(icon);

        wizardParams = wizfrmparampacket;
        // Pages report button changes through this callback, which lands in SetButtonState.
        wizardParams.statusCallback = new WizardPage.ProgressCallback(this.SetButtonState);
        // Licence dialogs use this form as their modal owner.
        wizardParams.ownerForm = this;
        // {PRODUCT_NAME} is replaced through this formatter; OnVisibleChanged formats the window
        // title with it.
        Dictionary<string, object> dictPlaceHolders = new Dictionary<string, object>();
        dictPlaceHolders.Add("{PRODUCT_NAME}", wizardParams.productName);
        wizardParams.placeholders = new PlaceholderFormatter(dictPlaceHolders);

        if (fDoMutexCheck && !wizfrmparampacket.AcquireInstanceMutex())
        {   // Another activation holds the mutex: keep offering a retry until it is free
            // The licence dialog picks its text and logo from licenseKey, so this selects the
            // activation-in-progress content.
            wizardParams.licenseKey = ClientResources.ActivationInProgressKey();
            PageButtonSet.ButtonClickEventArgs data = new PageButtonSet.ButtonClickEventArgs();
            data.Sender = this;
            // Each pass shows the dialog modally, and DelHdlClsd sets one of the two flags from
            // the clicked tag. If neither flag is set, the loop waits 500 ms and shows the dialog
            // again.
            do
            {
                ExecuteButtonActionWithFlag(data, "mxc-", new EventArgs(), PageButtonSet.ButtonId.Retry, "Retry",
                    new EventCallback(DelHdlClsd), false);
                if (fStopRetries)
                {   // The User has cancelled the activation attempt.
                    // Returning here skips the icon setup and the Closed handler; ShowWizard and
                    // derived initialisation test Abort and do nothing.
                    this.DialogResult = DialogResult.Abort; return;
                }
                if (!mutexAcquired) System.Threading.Thread.Sleep(500);
            } while (!mutexAcquired);
        }

        // Ignore marks a normal start, distinct from the Abort value that callers test.
        this.DialogResult = DialogResult.Ignore;
        // Pages take the icon chosen by SetIcon as their starting image.
        wizardParams.iconImage = imgLeft.Image;
        wizardParams.defaultIcon = ClientResources.LogoImage();
        // Releasing on Closed covers every way the form can close.
        this.Closed += new EventHandler(this.HandleClosing);
    }

    /// <summary>
    /// Releases the activation mutex so another instance can use the lock.
    /// </summary>
    private void HandleClosing(object objSender, EventArgs eEvent)
    {
        // Does nothing when the mutex was already released or never taken by these parameters.
        wizardParams.ReleaseInstanceMutex();
    }

    internal WizardParameters GetWizardParameters()
    {
        return wizardParams;
    }

    /// <summary>
    /// Prefixes the tag of the clicked button with the dialog name and passes the click on to the stored callback.
    /// </summary>
    internal static void InvokeCallback(object source, EventArgs e)
    {
        // source is the InvokeArgs stored as the button's state, and its state holds the click
        // args. With tag aa- and button tag ActivateManually, the callback sees
        // aa-ActivateManually. A null source is ignored.
        if (source != null)
        {
            InvokeArgs invokeArgs = (InvokeArgs)source;
            PageButtonSet.ButtonClickEventArgs clickArgs = (PageButtonSet.ButtonClickEventArgs)invokeArgs.state;
            clickArgs.Tag = string.Concat(invokeArgs.tag, clickArgs.Tag);
            invokeArgs.state = clickArgs;
            invokeArgs.callback(invokeArgs.state, invokeArgs.eventArgs);
        }
    }

    /// <summary>
    /// Sets the images displayed within this licensing form.
    /// </summary>
    /// <param name="icon">The icon to be used by this form and all child forms.</param>
    private void SetIcon(System.Drawing.Icon icon)
    {
        // With no icon given, the executable's shell icon is used for both the window icon and the
        // picture; if the shell call returns 0, both stay as designed.
        if (icon == null)
        {
            // we didn't specifically set the icon, in which case use the program icon
            ShellFileInfo shfi = new ShellFileInfo();
            uint cbFileInfo = (uint)Marshal.SizeOf(shfi);
            int retValue = NativeMethods.SHGetFileInfo(
                Application.ExecutablePath, 0,
                ref shfi, cbFileInfo, 256);
            if (retValue != 0)
            {
                // Icon.FromHandle does not own the native handle, so a clone is kept as the window
                // icon and the handle is destroyed explicitly after the wrapper is disposed.
                using (Icon shellIcon = Icon.FromHandle(shfi.hIcon))
                {
                    this.imgLeft.Image = (Icon = (Icon)shellIcon.Clone()).ToBitmap();
                }
                NativeMethods.DestroyIcon(shfi.hIcon);
            }
        }
        else
        {
            // use the custom icon for the image
            this.imgLeft.Image = icon.ToBitmap();
        }
    }

    /// <summary>
    /// Calls the overloaded ExecuteButtonActionWithFlag with a default value of false for fShowInTaskbar.
    /// </summary>
    protected void ExecuteButtonAction(object senderControl, string strUniqueDialogName, EventArgs eTriggerEvent, PageButtonSet.ButtonId eButton, string strButtonTag, EventCallback delCallback)
    {
        // Dialogs opened this way get no taskbar entry and centre on the parent.
        ExecuteButtonActionWithFlag(senderControl, strUniqueDialogName, eTriggerEvent, eButton, strButtonTag, delCallback, false);
    }

    /// <summary>
    /// Calls RunLicensingAction with this form's parameters.
    /// </summary>
    protected void ExecuteButtonActionWithFlag(object senderControl, string strUniqueDialogName, EventArgs eTriggerEvent, PageButtonSet.ButtonId eButton, string strButtonTag, EventCallback delCallback, bool fShowInTaskbar)
    {
        // Dialogs started from a form instance always use the Normal kind.
        RunLicensingAction(wizardParams, LicenceDialog2.DialogKind.Normal, senderControl, strUniqueDialogName, eTriggerEvent, eButton, strButtonTag, delCallback, fShowInTaskbar);
    }

    /// <summary>
    /// Shows a licence dialog with an optional button whose click is passed on to the callback.
    /// </summary>
    internal static void RunLicensingAction(WizardParameters parameters, LicenceDialog2.DialogKind kind, object senderControl, string strUniqueDialogName, EventArgs eTriggerEvent, PageButtonSet.ButtonId eButton, string strButtonTag, EventCallback delCallback, bool fShowInTaskbar)
    {
        // The dialog's text, logo and subtitle depend on the current licence key and on whether
        // these parameters are for activation or deactivation.
        LogoInfo iccd = LicenseInfoFactory.GetLicenseInfo(parameters.licenseKey,
            parameters.activationEnabled ? ClientResources.ActivationText() : ClientResources.DeactivationText());
        // Bundles the caller's sender, callback and dialog name so that InvokeCallback can prefix
        // and forward a click.
        InvokeArgs invokeArgs = new InvokeArgs();
        invokeArgs.eventArgs = eTriggerEvent;
        invokeArgs.callback = delCallback;
        invokeArgs.tag = strUniqueDialogName;
        invokeArgs.state = senderControl;

        // An extra button is made only when the licence info is visible and a real button was
        // asked for; otherwise the array passed on holds a single null entry.
        PageButtonSet.ButtonDefinition dbmButt = (iccd.IsVisible && eButton != PageButtonSet.ButtonId.None) ?
            new PageButtonSet.ButtonDefinition(eButton, true, new EventHandler<EventArgs>(InvokeCallback), strButtonTag, invokeArgs) : null;

        // The extra button and the dialog's own handler both use InvokeCallback with the same
        // InvokeArgs, so each click reaches delCallback with the name prefix.
        ShowLicenseDialog(parameters, kind, new LicenceState(parameters, iccd, iccd.Logo),
            new PageButtonSet.ButtonDefinition[] { dbmButt }, new EventHandler<EventArgs>(InvokeCallback), invokeArgs, iccd.Subtitle, fShowInTaskbar);
    }

    /// <summary>
    /// Builds fresh wizard parameters with the default callbacks and runs the mutex check.
    /// </summary>
    protected LicensingWizardForm(Licence licence, string strProductName, bool fActivation, System.Drawing.Icon icon)
        : this(new WizardParameters(licence, strProductName, fActivation), icon)
    {
    }

    /// <summary>
    /// As above, but the parameters also keep delafx as the response handler and objContext as the
    /// context.
    /// </summary>
    protected LicensingWizardForm(LicenceResponseHandler delafx, object objContext, Licence licence, string strProductName, bool fActivation, System.Drawing.Icon icon)
        : this(new WizardParameters(licence, strProductName, fActivation, delafx, objContext), icon)
    {
    }

    /// <summary>
    /// Uses the given refresh and product callbacks instead of the defaults.
    /// </summary>
    protected LicensingWizardForm(LicenceCallback deldwd, RegisteredProductsHandler delgsnd, object objContext, Licence licence, string strProductName, bool fActivation, System.Drawing.Icon icon)
        : this(new WizardParameters(licence, strProductName, fActivation, deldwd, delgsnd, objContext), icon)
    {
    }

    public void ShowWizard()
    {
        // Abort comes from the constructor when the user stopped waiting for the mutex.
        if (DialogResult == DialogResult.Abort) return;
        ShowDialog();
    }

    /// <summary>
    /// Derived forms call this after the base constructor. AttachControls creates the cursor and
    /// state before StartPages shows page 0, and the title is set once the form becomes visible.
    /// </summary>
    protected void ConfigurePages()
    {
        pageHandler = PageHandlerConfigure();
        pageHandler.AttachControls(this, m_pnlActivationPages, m_pnlButtons);
        pageHandler.StartPages();
        this.VisibleChanged += new EventHandler(this.OnVisibleChanged);
    }

    protected string GetHelpUrl()
    {
        // Returns an empty string while no pages exist.
        if (pageHandler != null) return pageHandler.GetCurrentPageControl().StrGetHelpURL();
        return "";
    }

    protected virtual PageHandler PageHandlerConfigure()
    {
        return null;
    }

    protected virtual string StrGetTitle()
    {
        return "";
    }

    /// <summary>
    /// When the form is shown, the window icon is removed if the form has no taskbar entry, and the
    /// derived title gets its placeholders filled.
    /// </summary>
    private void OnVisibleChanged(object sender, EventArgs e)
    {
        if (this.Visible)
        {
            if (!ShowInTaskbar) Icon = null;
            this.Text = wizardParams.placeholders.Format(StrGetTitle());
        }
    }

    private void ThemeChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Enabling also sets whether the button is the default one; disabling leaves the default state
    /// as it is. Commands go to the current page's buttons, and nothing happens before pages exist.
    /// </summary>
    protected void SetButtonState(PageButtonSet.ButtonId button, bool fEnable, bool fDefault)
    {
        if (pageHandler != null)
        {
            if (fEnable)
            {
                pageHandler.EnableButton(button);
                if (fDefault)
                {
                    pageHandler.MakeDefaultButton(button);
                    return;
                }
                pageHandler.MakeNotDefaultButton(button);
                return;
            }
            pageHandler.DisableButton(button);
        }
    }

    /// <summary>
    /// Modal over the owner form, centred on the screen when the dialog has its own taskbar entry
    /// and on the parent otherwise. Returns true only for an OK result.
    /// </summary>
    protected static bool ShowLicenseDialog(WizardParameters parameters, LicenceDialog2.DialogKind kind, WizardPage page, PageButtonSet.ButtonDefinition[] buttons, EventHandler<EventArgs> handler, InvokeArgs invokeArgs, string strSubtitle, bool fShowInTaskbar)
    {
        LicenceDialog2 dialog = new LicenceDialog2(page, parameters, kind, buttons, handler, invokeArgs, strSubtitle);
        dialog.ShowInTaskbar = fShowInTaskbar;
        dialog.StartPosition = fShowInTaskbar ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent;
        DialogResult result = dialog.ShowDialog(parameters.ownerForm);
        return result == DialogResult.OK;
    }

    protected int GetButtonPanelHeight()
    {
        return m_pnlButtons.Height;
    }

    /// <summary>
    /// Displays the Registration Details dialog for this product.
    /// </summary>
    /// <param name="senderControl">Any control that lives within the application.</param>
    /// <param name="parameters">Wizard parameters holding the licence information.</param>
    internal static void ShowOkDialog(object senderControl, WizardParameters parameters)
    {
        // The click args carry the given control as sender. The OK- prefix and the empty
        // DelWriteMessage callback end the handling there.
        PageButtonSet.ButtonClickEventArgs args = new PageButtonSet.ButtonClickEventArgs();
        args.Sender = senderControl;
        InvokeArgs invokeArgs = new InvokeArgs();
        invokeArgs.eventArgs = new EventArgs();
        invokeArgs.callback = new EventCallback(DelWriteMessage);
        invokeArgs.tag = "OK-";
        invokeArgs.state = args;

        LogoInfo e = LicenseInfoFactory.GetLicenseInfo(ClientResources.RegistrationDetailsKey(), ClientResources.RegistrationDetailsText());
        e.Title = "";
        PageButtonSet.ButtonDefinition bm = new PageButtonSet.ButtonDefinition(PageButtonSet.GetButtonId(1), true, true,
            new EventHandler<EventArgs>(InvokeCallback), "OK", invokeArgs, ClientResources.OkButtonText());
        LicenceState page = new LicenceState(parameters, e, e.Logo);

        LicenceDialog2 dialog = new LicenceDialog2(page, parameters, LicenceDialog2.DialogKind.Message,
            new PageButtonSet.ButtonDefinition[] { bm }, new EventHandler<EventArgs>(InvokeCallback), invokeArgs, e.Subtitle);
        // The status callback stored in the dialog's parameters enables the OK button and makes it
        // the default before the dialog opens.
        dialog.GetParameters().statusCallback(bm.GetButtonId(), true, true);
        dialog.ShowInTaskbar = false;
        dialog.StartPosition = FormStartPosition.CenterParent;
        dialog.ShowDialog(parameters.ownerForm);
    }

    protected override void Dispose( bool disposing )
    {
        if( disposing && components != null )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    private void InitializeComponent() {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicensingWizardForm));
        this.m_pnlLeft = new System.Windows.Forms.Panel();
        this.imgLeft = new System.Windows.Forms.PictureBox();
        this.m_pnlBottom = new System.Windows.Forms.Panel();
        this.m_pbZalriLioLogo = new System.Windows.Forms.PictureBox();
        this.m_pnlButtons = new System.Windows.Forms.Panel();
        this.m_pnlActivationPages = new System.Windows.Forms.Panel();
        this.m_pnlLeft.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).BeginInit();
        this.m_pnlBottom.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_pbZalriLioLogo)).BeginInit();
        this.SuspendLayout();
        // 
        // m_pnlLeft
        // 
        this.m_pnlLeft.BackColor = System.Drawing.SystemColors.Window;
        this.m_pnlLeft.Controls.Add(this.imgLeft);
        this.m_pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.m_pnlLeft.Location = new System.Drawing.Point(0, 0);
        this.m_pnlLeft.Name = "m_pnlLeft";
        this.m_pnlLeft.Size = new System.Drawing.Size(93, 329);
        this.m_pnlLeft.TabIndex = 1;
        // 
        // imgLeft
        // 
        this.imgLeft.Location = new System.Drawing.Point(26, 24);
        this.imgLeft.Name = "m_pbIcon";
        this.imgLeft.Size = new System.Drawing.Size(40, 32);
        this.imgLeft.TabIndex = 0;
        this.imgLeft.TabStop = false;
        // 
        // m_pnlBottom
        // 
        this.m_pnlBottom.BackColor = System.Drawing.SystemColors.Control;
        this.m_pnlBottom.Controls.Add(this.m_pbZalriLioLogo);
        this.m_pnlBottom.Controls.Add(this.m_pnlButtons);
        this.m_pnlBottom.Cursor = System.Windows.Forms.Cursors.Arrow;
        this.m_pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.m_pnlBottom.Location = new System.Drawing.Point(0, 329);
        this.m_pnlBottom.Name = "m_pnlBottom";
        this.m_pnlBottom.Size = new System.Drawing.Size(544, 46);
        this.m_pnlBottom.TabIndex = 2;
        // 
        // m_pbZalriLioLogo
        // 
        this.m_pbZalriLioLogo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
        this.m_pbZalriLioLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_pbZalriLioLogo.Image")));
        this.m_pbZalriLioLogo.Location = new System.Drawing.Point(12, 10);
        this.m_pbZalriLioLogo.Name = "m_pbZalriLioLogo";
        this.m_pbZalriLioLogo.Size = new System.Drawing.Size(67, 18);
        this.m_pbZalriLioLogo.TabIndex = 1;
        this.m_pbZalriLioLogo.TabStop = false;
        // 
        // m_pnlButtons
        // 
        this.m_pnlButtons.Dock = System.Windows.Forms.DockStyle.Right;
        this.m_pnlButtons.Location = new System.Drawing.Point(94, 0);
        this.m_pnlButtons.Name = "m_pnlButtons";
        this.m_pnlButtons.Size = new System.Drawing.Size(450, 46);
        this.m_pnlButtons.TabIndex = 0;
        // 
        // m_pnlActivationPages
        // 
        this.m_pnlActivationPages.BackColor = System.Drawing.SystemColors.Window;
        this.m_pnlActivationPages.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_pnlActivationPages.Location = new System.Drawing.Point(93, 0);
        this.m_pnlActivationPages.Name = "m_pnlActivationPages";
        this.m_pnlActivationPages.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
        this.m_pnlActivationPages.Size = new System.Drawing.Size(451, 329);
        this.m_pnlActivationPages.TabIndex = 3;
        // 
        // LicensingWizardForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(544, 375);
        this.Controls.Add(this.m_pnlActivationPages);
        this.Controls.Add(this.m_pnlLeft);
        this.Controls.Add(this.m_pnlBottom);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LicensingWizardForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "DESIGN: {0}";
        this.SystemColorsChanged += new System.EventHandler(this.ThemeChanged);
        this.m_pnlLeft.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.imgLeft)).EndInit();
        this.m_pnlBottom.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.m_pbZalriLioLogo)).EndInit();
        this.ResumeLayout(false);

    }

    /// <summary>
    /// Thrown by PageCursor.GoToPage for an index outside the page array; the reason records which
    /// end was overrun.
    /// </summary>
    internal class PageIndexException : Exception
    {
        private readonly PageIndexFailure reason;

        internal PageIndexException(PageIndexFailure failure)
        {
            reason = failure;
        }

        internal PageIndexFailure GetReason()
        {
            return reason;
        }

        internal enum PageIndexFailure
        {
            BelowFirstPage,
            BeyondLastPage
        }
    }

    /// <summary>
    /// Valid indices run from 0 to maxPage minus 1. With four pages, GoToPage(4) throws
    /// BeyondLastPage and GoToPage(-1) throws BelowFirstPage before any page changes.
    /// </summary>
    internal class PageCursor
    {
        private int currentPage;
        private readonly int maxPage;
        private readonly IPageNavigator navigator;

        internal PageCursor(IPageNavigator sp, int iCurPage, int iMaxPage)
        {
            currentPage = iCurPage;
            this.maxPage = iMaxPage;
            navigator = sp;
        }

        internal int GetCurrentPageNumber()
        {
            return currentPage;
        }

        internal void GoToPage(int iPage)
        {
            if (iPage < 0) throw new PageIndexException(PageIndexException.PageIndexFailure.BelowFirstPage);
            if (iPage >= this.maxPage) throw new PageIndexException(PageIndexException.PageIndexFailure.BeyondLastPage);
            // The old page is hidden before the index moves, so DisableOldPage receives the page
            // being left.
            navigator.DisableOldPage(currentPage);
            currentPage = iPage;
            navigator.ShowNewPage(currentPage);
        }
    }

    internal class PageIconChangedEventArgs : EventArgs
    {
        private readonly Image newIcon;

        internal PageIconChangedEventArgs(Image imgNewIcon)
        {
            newIcon = imgNewIcon;
        }

        internal Image GetNewIcon()
        {
            return newIcon;
        }
    }

    /// <summary>
    /// One wizard page: its control, its buttons and the handler called with its icon when the page
    /// is shown.
    /// </summary>
    internal struct PageDescriptor
    {
        internal WizardPage container;
        internal PageButtonSet buttons;
        internal EventHandler<PageIconChangedEventArgs> iconChangedHandler;

        internal PageDescriptor(EventHandler<PageIconChangedEventArgs> ehChangeIcon, WizardPage apb, PageButtonSet bm)
        {
            iconChangedHandler = ehChangeIcon;
            this.container = apb;
            buttons = bm;
        }
    }

    /// <summary>
    /// Shows one page at a time in the host's page and button panels, and sends button commands to
    /// the current page's button set. AttachControls must run before any other call because it
    /// creates the cursor and the shared state.
    /// </summary>
    internal class PageHandler : IPageNavigator
    {
        private PageState state;
        private readonly PageDescriptor[] pages;
        private PageCursor cursor;
        private Control host;
        private Control pageContainer;
        private Control buttonContainer;

        internal PageHandler(PageDescriptor[] rgActivationPages)
        {
            host = null;
            pageContainer = null;
            buttonContainer = null;
            pages = rgActivationPages;
        }

        internal void AttachControls(Control ctlHost, Control ctlPages, Control ctlButtons)
        {
            host = ctlHost;
            pageContainer = ctlPages;
            buttonContainer = ctlButtons;
            state = new PageState();
            // The cursor starts at page 0 and is bounded by the page count.
            cursor = new PageCursor(this, 0, pages.Length);
        }

        internal void SendButtonCommand(PageButtonSet.ButtonId button, object command)
        {
            pages[cursor.GetCurrentPageNumber()].buttons.SendCommand(button, command);
        }

        internal void EnableButton(PageButtonSet.ButtonId button)
        {
            pages[cursor.GetCurrentPageNumber()].buttons.SendCommand(button, "EnableButton");
        }

        internal void DisableButton(PageButtonSet.ButtonId button)
        {
            pages[cursor.GetCurrentPageNumber()].buttons.SendCommand(button, "DisableButton");
        }

        internal void MakeDefaultButton(PageButtonSet.ButtonId button)
        {
            pages[cursor.GetCurrentPageNumber()].buttons.SendCommand(button, "DefaultButton");
        }

        internal void MakeNotDefaultButton(PageButtonSet.ButtonId button)
        {
            pages[cursor.GetCurrentPageNumber()].buttons.SendCommand(button, "NotDefaultButton");
        }

        internal void ShowButton(PageButtonSet.ButtonId button)
        {
            pages[cursor.GetCurrentPageNumber()].buttons.SendCommand(button, "ShowButton");
        }

        internal void HideButton(PageButtonSet.ButtonId button)
        {
            pages[cursor.GetCurrentPageNumber()].buttons.SendCommand(button, "HideButton");
        }

        internal void StartPages()
        {
            // Page 0 is shown directly, with nothing hidden first, since no page has been shown
            // yet.
            ShowNewPage(0);
        }

        public void DisableOldPage(int iOldPage)
        {
            // -1 means there is no previous page.
            if (iOldPage != -1)
            {
                pages[iOldPage].buttons.Deactivate();
                pages[iOldPage].container.Visible = false;
            }
        }

        internal WizardPage GetCurrentPageControl()
        {
            return pages[cursor.GetCurrentPageNumber()].container;
        }

        public void ShowNewPage(int iNewPage)
        {
            try
            {
                PageDescriptor page = pages[iNewPage];
                // The button panel receives the cursor and shared state, so its handlers can move
                // between pages.
                Control buttonPanel = page.buttons.CreatePanel(cursor, state);
                page.buttons.Activate();
                Control pageControl = page.container;
                // On a form host, Enter and Escape map to the page's accept and cancel buttons.
                if (host is Form)
                {
                    ((Form)host).CancelButton = (IButtonControl)page.buttons.GetCancelButton();
                    ((Form)host).AcceptButton = (IButtonControl)page.buttons.GetAcceptButton();
                }
                if (page.iconChangedHandler != null)
                {
                    page.iconChangedHandler(this, new PageIconChangedEventArgs(page.container.GetIcon()));
                }
                host.SuspendLayout();
                buttonPanel.Visible = true;
                buttonContainer.Controls.Clear();
                buttonContainer.Controls.Add(buttonPanel);
                // The top padding centres the buttons vertically: a 46-pixel container and a
                // 30-pixel panel give (46 - 30) / 2 = 8.
                buttonPanel.Padding = new Padding(buttonContainer.Padding.Left, (buttonContainer.Height - buttonPanel.Height) / 2,
                    buttonContainer.Padding.Right + 3, buttonContainer.Padding.Bottom);
                buttonPanel.Size = buttonContainer.Size;
                pageControl.Visible = true;
                pageControl.Size = pageContainer.Size;
                // Both containers are cleared before adding, so only one page and one button panel
                // are in place at a time.
                pageContainer.Controls.Clear();
                pageContainer.Controls.Add(pageControl);
                host.ResumeLayout(false);
                host.PerformLayout();
            }
            catch (Exception)
            {
            }
        }
    }

    /// <summary>
    /// Shared state for a wizard and the dialogs it opens: the licence, the current key, the mutex,
    /// the owner form, icons and the callbacks the licence code calls back with the context.
    /// </summary>
    internal class WizardParameters
    {
        internal Licence licence;
        internal PlaceholderFormatter placeholders;
        internal Form ownerForm;
        internal string licenseKey;
        internal string productName;
        internal WizardPage.ProgressCallback statusCallback;
        internal object pendingValues;
        internal Mutex instanceMutex;
        internal Image defaultIcon;
        internal Image iconImage;
        internal bool activationEnabled;
        internal object context;
        internal LicenceCallback refreshHandler;
        internal RegisteredProductsHandler pendingItemsLoader;
        private LicenceResponseHandler responseHandler;

        internal LicenceResponseHandler GetContextValidator()
        {
            return responseHandler;
        }

        /// <summary>
        /// With these parameters as context, the licence is reloaded. Otherwise, if a response
        /// handler is set, an activated licence is deactivated once the handler accepts, and a
        /// ConnectionException is thrown if it refuses. An unactivated licence passes its
        /// activation request to the handler.
        /// </summary>
        internal void ProcessLicenceResponse(Licence objLicence, object objContext)
        {
            if (objContext is WizardParameters)
            {
                ReloadLicence();
                return;
            }
            if (responseHandler != null)
            {
                if (objLicence.IsActivated())
                {
                    if (!responseHandler("", objLicence, true, objContext))
                    {
                        throw new ConnectionException(ClientResources.DeactivationFailedMessage());
                    }
                    objLicence.Deactivate(null, true);
                    return;
                }
                string strRequest = objLicence.GetActivationRequest();
                if (responseHandler(strRequest, objLicence, false, objContext))
                {
                    XmlDocument doc = new XmlDocument();
                    try
                    {
                        // Without a resolver the document loads nothing external; a string that
                        // fails to parse becomes a ConnectionException with the invalid-response
                        // message.
                        doc.XmlResolver = null;
                        doc.PreserveWhitespace = true;
                        doc.InnerXml = strRequest;
                    }
                    catch
                    {
                        throw new ConnectionException(ClientResources.InvalidResponseMessage());
                    }
                    Licence.LicenceData data = new Licence.LicenceData();
                    if (Licence.TryParseResponse(doc.SelectSingleNode("/"), ref data))
                    {
                        licence.ApplyLicenceData(data);
                    }
                }
                // Activation is completed whether or not the handler accepted the request.
                objLicence.CompleteActivation(true);
            }
        }

        /// <summary>
        /// Default refresh callback: acts only when the context is a WizardParameters, by applying
        /// its pending values.
        /// </summary>
        internal static void RefreshLicence(Licence objLicence, object objContext)
        {
            if (objContext is WizardParameters)
            {
                ((WizardParameters)objContext).ApplyPendingValues();
            }
        }

        /// <summary>
        /// Default product callback: with no product name or no licence it returns the features of
        /// all products, otherwise those of the licence's product code; any other context yields
        /// null.
        /// </summary>
        internal static void GetPendingItems(string strProduct, out IDictionary<string, IList<Licence.LicenceFeature>> pendingItems, object objContext)
        {
            if (objContext is WizardParameters)
            {
                WizardParameters parameters = (WizardParameters)objContext;
                if (strProduct == null || parameters.licence == null)
                {
                    pendingItems = LicenseUtility.GetProductFeatures(true);
                    return;
                }
                pendingItems = LicenseUtility.GetProductFeatures(parameters.licence.GetProductCode(), true);
                return;
            }
            pendingItems = null;
        }

        /// <summary>
        /// The chained constructor receives a null context, which is then set to this instance, so
        /// the default callbacks and ProcessLicenceResponse receive these parameters.
        /// </summary>
        internal WizardParameters(Licence licence, string strProductName, bool fActivation)
            : this(licence, strProductName, fActivation, new LicenceCallback(RefreshLicence), new RegisteredProductsHandler(GetPendingItems), null)
        {
            context = this;
        }

        internal WizardParameters(Licence licence, string strProductName, bool fActivation, LicenceResponseHandler delafx, object objContext)
            : this(licence, strProductName, fActivation, new LicenceCallback(RefreshLicence), new RegisteredProductsHandler(GetPendingItems), objContext)
        {
            responseHandler = delafx;
        }

        /// <summary>
        /// Starts with an empty licence key and no mutex, owner, formatter or icons; the form's
        /// constructor fills these in.
        /// </summary>
        internal WizardParameters(Licence licence, string strProductName, bool fActivation, LicenceCallback deldwd, RegisteredProductsHandler delgsnd, object objContext)
        {
            this.licence = licence;
            statusCallback = null;
            ownerForm = null;
            licenseKey = "";
            placeholders = null;
            productName = strProductName;
            pendingValues = null;
            instanceMutex = null;
            defaultIcon = null;
            iconImage = null;
            activationEnabled = fActivation;
            context = objContext;
            refreshHandler = deldwd;
            pendingItemsLoader = delgsnd;
            responseHandler = null;
        }

        /// <summary>
        /// Copies every field except the mutex, so releasing the copy never releases a mutex held
        /// by the original.
        /// </summary>
        internal WizardParameters(WizardParameters wizfrmparampacket)
        {
            licence = wizfrmparampacket.licence;
            placeholders = wizfrmparampacket.placeholders;
            ownerForm = wizfrmparampacket.ownerForm;
            licenseKey = wizfrmparampacket.licenseKey;
            productName = wizfrmparampacket.productName;
            statusCallback = wizfrmparampacket.statusCallback;
            pendingValues = wizfrmparampacket.pendingValues;
            defaultIcon = wizfrmparampacket.defaultIcon;
            iconImage = wizfrmparampacket.iconImage;
            activationEnabled = wizfrmparampacket.activationEnabled;
            context = wizfrmparampacket.context;
            refreshHandler = wizfrmparampacket.refreshHandler;
            pendingItemsLoader = wizfrmparampacket.pendingItemsLoader;
            responseHandler = wizfrmparampacket.responseHandler;
            instanceMutex = null;
        }

        private void ReloadLicence()
        {
            // Replaces the licence reference with the reloaded one while locked on the previous
            // instance.
            lock (licence)
            {
                licence = licence.Reload();
            }
        }

        /// <summary>
        /// Clearing the field makes repeat calls do nothing, so several close paths can each call
        /// this.
        /// </summary>
        internal void ReleaseInstanceMutex()
        {
            if (instanceMutex != null)
            {
                instanceMutex.ReleaseMutex();
                instanceMutex.Close();
                instanceMutex = null;
            }
        }

        /// <summary>
        /// The mutex is named from the Base64 of a fixed ASCII string, so every process using this
        /// code shares one lock. Ownership is requested at creation and granted only when the mutex
        /// is new. Otherwise the handle is closed, instanceMutex is left null and the method
        /// returns false.
        /// </summary>
        internal bool AcquireInstanceMutex()
        {
            bool fCreatedNew;
            instanceMutex = new Mutex(true, Convert.ToBase64String(new ASCIIEncoding().GetBytes("RG_MUTEX_ACT_DEACT")), out fCreatedNew);
            if (!fCreatedNew)
            {
                instanceMutex.Close();
                instanceMutex = null;
            }
            return fCreatedNew;
        }

        /// <summary>
        /// At most one product is applied: the first key's feature names are registered with the
        /// licence. If that key has no features, the loop stops without registering anything.
        /// </summary>
        private void ApplyPendingValues()
        {
            if (pendingValues != null)
            {
                lock (pendingValues)
                {
                    if (pendingValues is IDictionary<string, IList<Licence.LicenceFeature>>)
                    {
                        IDictionary<string, IList<Licence.LicenceFeature>> pending = (IDictionary<string, IList<Licence.LicenceFeature>>)pendingValues;
                        foreach (string strKey in pending.Keys)
                        {
                            IList<Licence.LicenceFeature> features;
                            if (!pending.TryGetValue(strKey, out features) || features.Count < 1) break;
                            List<string> names = new List<string>(features.Count);
                            foreach (Licence.LicenceFeature feature in features)
                            {
                                names.Add(feature.GetName());
                            }
                            licence.RegisterProducts(strKey, true, names);
                            break;
                        }
                    }
                }
            }
        }

        internal delegate void CustomEventHandler(object objCustomParam, object source, EventArgs e);
    }

    /// <summary>
    /// Shell and user32 entry points used by SetIcon.
    /// </summary>
    private class NativeMethods
    {
        [DllImport("shell32.dll", EntryPoint = "SHGetFileInfo")]
        public static extern int SHGetFileInfo(string pszPath, uint dwFileAttributes, ref ShellFileInfo psfi, uint cbFileInfo, uint uFlags);

        [DllImport("user32.dll", EntryPoint = "DestroyIcon")]
        public static extern bool DestroyIcon(IntPtr hIcon);
    }

    internal interface IPageNavigator
    {
        void DisableOldPage(int iOldPage);
        void ShowNewPage(int iNewPage);
    }

    /// <summary>
    /// Stored as a button's state object; InvokeCallback unpacks it to prefix the tag and forward
    /// the click.
    /// </summary>
    internal struct InvokeArgs
    {
        internal object state;
        internal EventArgs eventArgs;
        internal string tag;
        internal EventCallback callback;
    }

    internal delegate void EventCallback(object source, EventArgs e);

    /// <summary>
    /// Layout that receives SHGetFileInfo's result; Marshal.SizeOf of it is passed as cbFileInfo,
    /// and only hIcon is read.
    /// </summary>
    public struct ShellFileInfo
    {
        public IntPtr hIcon;
        public IntPtr iIcon;
        public uint attributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string displayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
        public string typeName;
    }
}
