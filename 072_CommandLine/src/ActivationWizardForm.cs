/*
 * Drives a four-page licence activation wizard on top of LicensingWizardForm: an intro page, a
 * page whose worker does the online exchange, a manual activation page and a success page.
 * PageHandlerConfigure builds the pages in that order. HandleButtonClick routes every button, help
 * request and licence-dialog result by its string tag, and moves the shared PageCursor by page
 * index. The worker's result comes back through ctlrBW_ExchangeData, which re-enters the current
 * page's buttons as a Cancel or Next command.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Resources;

using ZalriLio.Licensing.Client;

/// <summary>
/// Wizard that activates the product licence online or manually.
/// </summary>
internal class ActivationWizardForm : LicensingWizardForm
{
    /// <summary>
    /// Passing true as the activation flag makes the base's licence dialogs use the activation text
    /// rather than the deactivation text.
    /// </summary>
    internal ActivationWizardForm(Licence licence, Icon icon)
    : base(licence, licence.GetProductName(), true, icon)
    {
        InitialiseWizard();
    }
            
    /// <summary>
    /// Same as the other constructor, but the wizard parameters also keep delafx as the response
    /// handler and objContext as the context for licence callbacks.
    /// </summary>
    internal ActivationWizardForm(Licence licence, LicenceResponseHandler delafx, object objContext, Icon icon) 
        : base (delafx, objContext, licence, licence.GetProductName(), true, icon)
    {
        InitialiseWizard();
    }

    void InitialiseWizard() 
    {
        // The base constructor sets Abort when the user gave up waiting for the instance mutex; no
        // pages or help handler are set up then, and ShowWizard will not show the form.
        if (DialogResult == DialogResult.Abort) return;

        this.HelpRequested += new HelpEventHandler(this.AP_HelpRequested);
        this.ConfigurePages();
    }

    /// <summary>
    /// Page order must match the indices HandleButtonClick passes to GoToPage: 0 intro, 1 online
    /// activating, 2 manual activation, 3 success. Each button carries a string tag that
    /// HandleButtonClick switches on.
    /// </summary>
    protected override PageHandler PageHandlerConfigure()
    {
        // The worker page reports its finished exchange to ctlrBW_ExchangeData, and the manual
        // page gets CloseDialog so it can cancel the wizard itself.
        ActivatingPage ctlrPS1 = new ActivatingPage(wizardParams, new WorkerPage.WorkerEventDelegate(this.ctlrBW_ExchangeData),
            wizardParams.iconImage);
        ManualActivationPage manualPage = new ManualActivationPage(wizardParams, new PageActionHandler(this.CloseDialog),
            wizardParams.iconImage);

        // The activating page's Cancel goes first to the worker page's OnButtonClicked, with a
        // binding to HandleButtonClick and the page; the manual page's Finish likewise goes first
        // to ManualActivationPage.OnNextClicked.
        return new PageHandler( new PageDescriptor[] {
            new PageDescriptor( new EventHandler<PageIconChangedEventArgs>(this.OnPageIconChanged),
                new IntroPage(wizardParams, wizardParams.iconImage),
                new PageButtonSet(new PageButtonSet.ButtonDefinition[] {
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.ActivateManually, true, false, new EventHandler<EventArgs>(this.HandleButtonClick), "ActivationPageIntro-ActivateManually", null),
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Next, false, new EventHandler<EventArgs>(this.HandleButtonClick), "ActivationPageIntro-Next"),
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Cancel, true, new EventHandler<EventArgs>(this.HandleButtonClick), "Cancel") }) ),
            new PageDescriptor( new EventHandler<PageIconChangedEventArgs>(this.OnPageIconChanged),
                ctlrPS1,
                new PageButtonSet( new PageButtonSet.ButtonDefinition[] {
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Next, false, new EventHandler<EventArgs>(this.HandleButtonClick), "ActivationPageActivating-Next"),
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Cancel, true, new EventHandler<EventArgs>(ctlrPS1.OnButtonClicked),
                        "ActivationPageActivating-Cancel",
                        new WorkerPage.ButtonBinding(new EventHandler<EventArgs>(this.HandleButtonClick), ctlrPS1)) })
            ),
            new PageDescriptor( new EventHandler<PageIconChangedEventArgs>(this.OnPageIconChanged),
                manualPage,
                new PageButtonSet( new PageButtonSet.ButtonDefinition[] {
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Previous, true, new EventHandler<EventArgs>(this.HandleButtonClick), "ActivationPageManualActivation-Previous"),
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Finish, false, new EventHandler<EventArgs>(ManualActivationPage.OnNextClicked),
                        "ActivationPageManualActivation-Next", new ManualActivationPage.NextAction(new EventHandler<EventArgs>(this.HandleButtonClick), manualPage)),
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Cancel, true, new EventHandler<EventArgs>(this.HandleButtonClick), "ActivationPageManualActivation-Cancel") }) ),
            new PageDescriptor( new EventHandler<PageIconChangedEventArgs>(this.OnPageIconChanged),
                new CloseSuccessPage(wizardParams, wizardParams.iconImage),
                new PageButtonSet( new PageButtonSet.ButtonDefinition[] {
                    new PageButtonSet.ButtonDefinition(PageButtonSet.ButtonId.Close, true, new EventHandler<EventArgs>(this.HandleButtonClick), "CloseSuccess") }))

            });
    }
    protected override string StrGetTitle() { return ClientResources.ActivationWizardTitle(); }

    /// <summary>
    /// Sends Cancel to whichever page is current, so the click runs through that page's Cancel
    /// definition and tag.
    /// </summary>
    private void CloseDialog() { if (pageHandler != null) pageHandler.SendButtonCommand(PageButtonSet.ButtonId.Cancel, null); }

    /// <summary>
    /// A cancelled exchange becomes a Cancel click on the current page. Otherwise the returned
    /// message is stored as the licence key, which later licence dialogs read, and is sent with a
    /// Next command.
    /// </summary>
    private void ctlrBW_ExchangeData(object objSender, WorkerPage.WorkerEventArgs e)
    {
        if (pageHandler != null)
        {
            if (e.IsCancelled)
            {
                pageHandler.SendButtonCommand(PageButtonSet.ButtonId.Cancel, null);
                return;
            }
            wizardParams.licenseKey = e.Message;
            pageHandler.SendButtonCommand(PageButtonSet.ButtonId.Next, e.Message);
        }
    }

    /// <summary>
    /// F1 help goes through the same tag switch as button clicks, wrapped in click args tagged
    /// HelpRequested.
    /// </summary>
    private void AP_HelpRequested(object sender, HelpEventArgs hlp)
    {
        this.HandleButtonClick(new PageButtonSet.ButtonClickEventArgs("HelpRequested", null, sender, null), new EventArgs());
    }

    /// <summary>
    /// Only click args with a string tag are acted on; any other sender or an unknown tag does
    /// nothing. Tags with an aa- or ma- prefix come back from licence dialogs through
    /// InvokeCallback, which prepends the dialog name: aa- plus ActivateManually gives
    /// aa-ActivateManually.
    /// </summary>
    internal void HandleButtonClick(object objSender, EventArgs eArgs)
    {
        if (objSender is PageButtonSet.ButtonClickEventArgs)
        {
            PageButtonSet.ButtonClickEventArgs pq = (PageButtonSet.ButtonClickEventArgs) objSender;
            string strTag = pq.Tag as string;
            if (strTag != null)
            {
                switch (strTag)
                {
                    case "HelpRequested":
                        // Opens the activation help page with the system's default handler for the
                        // address.
                        System.Diagnostics.Process.Start("http://www.vendor.example/Products/Licensing/v_2/ActivationHelp"); break;
                    case "ActivationPageIntro-Next":
                        pq.Cursor.GoToPage(1); break;
                    case "ActivationPageIntro-ActivateManually":
                        pq.Cursor.GoToPage(2); break;
                    case "ActivationPageActivating-Next":
                        // True means online activation succeeded. False shows a licence dialog
                        // named aa-: with no extra button if the licence is activated anyway,
                        // otherwise with an Activate Manually button that leads to page 2. A
                        // non-bool value leaves the wizard where it is.
                        if (pq.Value is bool)
                        {
                            if ((bool)pq.Value) pq.Cursor.GoToPage(3);
                            else if (wizardParams.licence.IsActivated())
                                this.ExecuteButtonAction(objSender, "aa-", eArgs, PageButtonSet.ButtonId.None, "", new EventCallback(this.HandleButtonClick));
                            else this.ExecuteButtonAction(objSender, "aa-", eArgs, PageButtonSet.ButtonId.ActivateManually, "ActivateManually", new EventCallback(this.HandleButtonClick));
                        }
                        break;
                    case "aa-ActivateManually":
                        pq.Cursor.GoToPage(2); break;
                    // Closing the aa- licence dialog returns to the intro page.
                    case "aa-LicDlgClose":
                        pq.Cursor.GoToPage(0); break;
                    case "ma-ActivateManually":
                        pq.Cursor.GoToPage(2); break;
                    case "ActivationPageManualActivation-Previous":
                        pq.Cursor.GoToPage(0);
                        // This runs after GoToPage, and button commands go to the current page, so
                        // the intro page's ActivateManually button is the one shown.
                        pageHandler.ShowButton(PageButtonSet.ButtonId.ActivateManually);
                        break;
                    case "ActivationPageManualActivation-Next":
                        // True reaches the success page; false shows a licence dialog named ma-,
                        // whose ActivateManually tag leads back to page 2.
                        if (pq.Value is bool)
                        {
                            if ((bool)pq.Value) pq.Cursor.GoToPage(3);
                            else this.ExecuteButtonAction(objSender, "ma-", eArgs, PageButtonSet.ButtonId.None, "", new EventCallback(this.HandleButtonClick));
                        }
                        break;
                    case "ActivationPageManualActivation-Cancel":
                    case "ActivationPageActivating-Cancel":
                    case "Cancel":
                    case "INVALID": // cancel or something wrong so unclick everything
                        // Every cancel path clears the activation key before closing. The base's
                        // Closed handler releases the mutex again, and that call does nothing
                        // because ReleaseInstanceMutex clears its field after the first release.
                        wizardParams.licence.SetActivationKey(""); Close(); wizardParams.ReleaseInstanceMutex(); break;
                    case "CloseSuccess":
                        // DialogResult is set before Close so that ShowDialog returns OK; no other
                        // tag sets OK.
                        DialogResult = System.Windows.Forms.DialogResult.OK;
                        Close();
                        wizardParams.ReleaseInstanceMutex();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Signature of CloseDialog, handed to the manual activation page.
    /// </summary>
    internal delegate void PageActionHandler();
}
