using System;
using System.Windows.Forms;
using App.Resources;
using ZalriLio.Licensing.Client.UI.Properties;
using ZalriLio.Licensing.Client.UI.Pages;
using ZalriLio.Licensing.Client.WebService;
using System.Runtime.InteropServices;
using ZalriLio.Licensing.Client.Providers;  
using System.Text;
using System.Threading;

namespace ZalriLio.Licensing.Client.UI
{
    /// <summary>
    /// An exclusive lock... when created, this class checks whether
    /// another application instance is running and returns a message
    /// if so.
    /// </summary>
    public class ExclusiveLock : IDisposable
    {
        private Mutex m_ExclusiveMutex;

        /// <summary>
        /// Ensures that we are the only instance of the application
        /// </summary>
        /// <returns>whether we managed to obtain the lock</returns>
        public bool EnsureExclusive(IWin32Window iwin32Window)
        {
            bool isFirst;

            
            // retry allows us to try to get an exclusive lock more than
            // once, since another instance can fail to start with a
            // lock

            bool retry = true;

            do
            {
                                
                // Create the named mutex for us to check for
                m_ExclusiveMutex = new Mutex(true,
                    Convert.ToBase64String(new ASCIIEncoding().GetBytes(StringTable2.ExclusiveMutexName())),
                    out isFirst);

                if (isFirst)
                {
                    retry = false;
                    break;
                }

                // if we have failed we should close the mutex to allow the other
                // app instance to close before retrying if it was closing
                m_ExclusiveMutex.Close();
                m_ExclusiveMutex = null;

                // otherwise get an error message to pass up
                var error = new ErrorMessage(Resources.ExclusiveError);

                // and bring up a warning, letting the user choose to try to get
                // an exclusive lock more than once.
                using (var warning = new LicensingForm(error.Image))
                {
                    warning.AcceptButtonClicked += (_, __) => { warning.DialogResult = DialogResult.OK; warning.Close(); };
                    warning.Text = error.Title;
                    warning.SetControl(new ErrorPage(error), LicenseType.ASingle);
                    ((Button)warning.AcceptButton).Text = StringTable2.RetryButtonText();
                    ((Button)warning.CancelButton).Text = StringTable2.TextAt12868Len12();
                    // Cancel ends the loop with isFirst false. Accept loops back and tries to
                    // create the mutex again.
                    if (warning.ShowDialog(iwin32Window) == DialogResult.Cancel)
                    {
                        retry = false;
                    };
                }

            } while (retry);

            // True only when this instance created and owns the mutex, which is then held until
            // Dispose.
            return isFirst;
        }

        /// <summary>
        /// Releases the lock
        /// </summary>
        protected virtual void Dispose(bool disposeAll)
        {
            // First do our cleanup
            if (disposeAll && m_ExclusiveMutex != null)
            {
                // Closing releases the handle, so another instance can obtain the lock once this
                // one is disposed.
                m_ExclusiveMutex.Close();
                m_ExclusiveMutex = null;
            }
        }

        /// <summary>
        /// Disposes the lock
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
