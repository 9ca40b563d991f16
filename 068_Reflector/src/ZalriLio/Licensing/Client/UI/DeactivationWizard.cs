/*
 * Runs a three-page deactivation wizard inside a LicensingForm: the user picks licences, a
 * ProgressingPage runs Deactivate, then a success page lists the deactivated licences. Page
 * changes happen in the accept-button handler, which switches on the form's PageId, and
 * FormClosing uses the same PageId to decide the outcome. Show holds an ExclusiveLock while the
 * modal dialog is open. Deactivate reaches the form only through Invoke, and its failures are
 * shown as a separate modal error dialog owned by the wizard form.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ZalriLio.Licensing.Client.UI.Pages;
using ZalriLio.Licensing.Client.UI.Properties;
using ZalriLio.Licensing.Client.WebService;

namespace ZalriLio.Licensing.Client.UI
{
    public class DeactivationWizard: IDisposable
    {
        /// <summary>
        /// Each value is passed to SetControl as a page id and read back from PageId to know which
        /// page is showing.
        /// </summary>
        private enum DeactivationWizardPage
        {
            ChooseProducts,
            Deactivating,
            Success
        }

        /// <summary>
        /// If EnsureExclusive fails, no form is created and Completed stays false. ShowDialog
        /// blocks until the form closes. The form is kept in a field and released by Dispose rather
        /// than here.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        public void Show(IWin32Window owner, DeactivationEngineBase deactivationEngine, Icon image)
        {
            m_DeactivationEngine = deactivationEngine;

            using (ExclusiveLock exclusiveLock = new ExclusiveLock())
            {
                if (exclusiveLock.EnsureExclusive(owner))
                {
                    // With no icon, the form gets a null bitmap.
                    m_LicensingForm = new LicensingForm(image == null ? null : image.ToBitmap());

                    m_LicensingForm.ShowInTaskbar = true;
                    m_LicensingForm.Text = Resources.WindowTitle;
                    m_LicensingForm.AcceptButtonClicked += m_LicensingForm_AcceptButtonClicked;
                    m_LicensingForm.FormClosing += m_LicensingForm_FormClosing;

                    m_ChooseProductsPage = new ChooseProductsPage(m_DeactivationEngine);
                    m_LicensingForm.SetControl(m_ChooseProductsPage, (int)DeactivationWizardPage.ChooseProducts);

                    if (owner == null)
                        m_LicensingForm.StartPosition = FormStartPosition.CenterScreen;
                    m_LicensingForm.ShowDialog(owner);
                }
            }
        }

        /// <summary>
        /// Set to true only when the form closes from the Success page, whether through the accept
        /// button or by closing the window.
        /// </summary>
        public bool Completed { get; private set; }

        /// <summary>
        /// While deactivating, closing is vetoed and the running progress page is asked to cancel.
        /// Closing from the choice page gives Completed false, and closing from the Success page
        /// gives true.
        /// </summary>
        void m_LicensingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch ((DeactivationWizardPage)m_LicensingForm.PageId)
            {
                default:
                    Completed = false;
                    break;

                case DeactivationWizardPage.Deactivating:
                    m_ProgressingPage.Cancel();
                    e.Cancel = true;
                    break;

                case DeactivationWizardPage.Success:
                    Completed = true;
                    break;
            }
        }

        void m_LicensingForm_AcceptButtonClicked(object sender, EventArgs e)
        {
            switch ((DeactivationWizardPage)m_LicensingForm.PageId)
            {
                case DeactivationWizardPage.ChooseProducts:
                    // Deactivate is handed to the progress page as its work callback.
                    m_ProgressingPage = new ProgressingPage(Resources.PleaseWait, Deactivate);
                    m_LicensingForm.SetControl(m_ProgressingPage, (int)DeactivationWizardPage.Deactivating);
                    break;

                case DeactivationWizardPage.Deactivating:
                    if (m_ProgressingPage.Success)
                    {
                        string message;
                        // The two message formats differ only by count: two or more licences
                        // select the multi text, but both formats receive only the first licence's
                        // serial number.
                        if (m_ChooseProductsPage.ChosenLicences.Count > 1)
                            message = String.Format(Resources.DeactivationSuccessfulMulti, m_ChooseProductsPage.ChosenLicences[0].SerialNumber);
                        else
                            message = String.Format(Resources.DeactivationSuccessful, m_ChooseProductsPage.ChosenLicences[0].SerialNumber);

                        m_DeactivationSuccessPage = new SuccessPage(Resources.DeactivationTitle, message, Resources.CloseButtonText, m_ChooseProductsPage.ChosenLicences);
                        m_LicensingForm.SetControl(m_DeactivationSuccessPage, (int)DeactivationWizardPage.Success);
                    }
                    else
                    {
                        // On failure the user goes back to the same choice page instance and can
                        // try again.
                        m_LicensingForm.SetControl(m_ChooseProductsPage, (int)DeactivationWizardPage.ChooseProducts);
                    }

                    break;

                case DeactivationWizardPage.Success:
                    Completed = true;
                    m_LicensingForm.Close();
                    break;
            }
        }

        /// <summary>
        /// Reports progress, gives a proxy-capable engine the form's window handle, loads the
        /// chosen licences into the engine and calls DeactivateFromWebService. manualActivation is
        /// always false here. Any exception is shown through DeactivationFailure, and the method
        /// then returns false.
        /// </summary>
        private bool Deactivate(SetProgress progressFunction, out bool manualActivation)
        {
            DateTime start = DateTime.Now;
            progressFunction(Resources.DeactivatingLicence);
            manualActivation = false;
            bool success = false;

            try
            {
                IParentWindowProperty parentWindowProperty = m_DeactivationEngine as IParentWindowProperty;
                if (parentWindowProperty != null)
                {
                    IntPtr handle = IntPtr.Zero;
                    // The handle is read on the form's own thread through Invoke, and Invoke
                    // waits, so handle is set before the next line uses it.
                    m_LicensingForm.Invoke((MethodInvoker)(() => handle = m_LicensingForm.Handle));
                    parentWindowProperty.ParentWindow = handle;
                }

                // Clearing first keeps licences from an earlier failed attempt out of this one.
                m_DeactivationEngine.Licences.Clear();
                foreach (Licence lic in m_ChooseProductsPage.ChosenLicences)
                {
                    m_DeactivationEngine.Licences.Add(lic);
                }

                success = m_DeactivationEngine.DeactivateFromWebService();

                TimeSpan duration = DateTime.Now - start;
                // Pads the run to at least 2 seconds: a call taking 0.5 s sleeps another 1.5 s,
                // and one taking 3 s does not sleep. An exception skips the padding.
                TimeSpan minimumDuration = new TimeSpan(0, 0, 0, 2);
                if (duration < minimumDuration)
                    Thread.Sleep(minimumDuration - duration);
            }
            catch (ThreadAbortException exc)
            {
                // In the case of exeception ThreadAbort we're using the class and not the method Invoke
                // because calling asynchronous this this exception ('Invoke), the main thread will exit
                // the calling method before this callback is called. 'Invoke is synchronous.
                DeactivationException de = new DeactivationException(Properties.Resources.MessageCancel, true, exc);
                m_LicensingForm.Invoke(new DeactivationFailureDelegate(DeactivationFailure), de);
                // Cancels the pending abort, so the method reaches the return below and returns
                // false.
                Thread.ResetAbort();
            }
            catch (DeactivationException de)
            {
                // see comment above
                m_LicensingForm.Invoke(new DeactivationFailureDelegate(DeactivationFailure), de);
            }
            catch (Exception exc)
            {
                // see comment above
                DeactivationException de = new DeactivationException(exc.Message, exc);
                // Other exceptions are wrapped with their own message so that the error dialog can
                // show them.
                m_LicensingForm.Invoke(new DeactivationFailureDelegate(DeactivationFailure), de);
            }

            return success;
        }

        private delegate void DeactivationFailureDelegate(DeactivationException de);
        /// <summary>
        /// Shows the error modally over the wizard form and disposes the dialog when it closes.
        /// </summary>
        private void DeactivationFailure(DeactivationException deactivationException)
        {
            ErrorMessage message = new ErrorMessage(deactivationException);

            using (LicensingForm warning = new LicensingForm(message.Image))
            {
                // The error dialog closes with OK through its accept button.
                warning.AcceptButtonClicked += delegate
                                               {
                                                   warning.DialogResult = DialogResult.OK;
                                                   warning.Close();
                                               };
                warning.Text = Resources.ErrorTitle;
                warning.SetControl(new ErrorPage(message), 0);
                warning.ShowDialog(m_LicensingForm);
            }
        }

        /// <summary>
        /// Fields that were never created, such as pages not reached, are null and skipped. Nulling
        /// each field makes a second Dispose call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_LicensingForm != null)
                {
                    m_LicensingForm.Dispose();
                    m_LicensingForm = null;
                }

                if (m_ChooseProductsPage != null)
                {
                    m_ChooseProductsPage.Dispose();
                    m_ChooseProductsPage = null;
                }

                if (m_ProgressingPage != null)
                {
                    m_ProgressingPage.Dispose();
                    m_ProgressingPage = null;
                }

                if (m_DeactivationSuccessPage != null)
                {
                    m_DeactivationSuccessPage.Dispose();
                    m_DeactivationSuccessPage = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Created by Show and the accept handler, and released in Dispose.
        /// </summary>
        private LicensingForm m_LicensingForm;
        private DeactivationEngineBase m_DeactivationEngine;
        private ChooseProductsPage m_ChooseProductsPage;
        private ProgressingPage m_ProgressingPage;
        private SuccessPage m_DeactivationSuccessPage;
    }
}
