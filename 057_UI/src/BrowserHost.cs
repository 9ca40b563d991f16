/*
 * Wraps an Internet Explorer automation object. The constructor creates and shows the browser
 * window, and callers can navigate it or bring its window to the top. Quit and Closed are relayed
 * to subscribers of this wrapper with the original sender and arguments.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using SHDocVw;

internal sealed partial class BrowserHost
{
    private SHDocVw.InternetExplorer m_IE = null;
    private static bool s_EventsWarningShown;
    private bool m_Missing;
    private bool m_Quit;
    public event EventHandler Quit;
    public event EventHandler Closed;

    [DllImport("user32.dll")]
    private static extern bool BringWindowToTop(int hWnd);

    public BrowserHost()
    {
        m_IE = new SHDocVw.InternetExplorerClass();
        CapturingIEEvents();
        m_IE.Visible = true;
    }

    public void BringToFront()
    {
        BringWindowToTop(m_IE.HWND);
    }

    public void Navigate2(string URL)
    {
        // The interop Navigate takes its optional arguments as ref object, so Missing.Value fills
        // each unused one.
        object missing = Missing.Value;
        m_IE.Navigate(URL, ref missing, ref missing, ref missing, ref missing);
    }

    private void OnQuit()
    {
        if (Quit != null)
            Quit(this, System.EventArgs.Empty);
    }

    private void IE_Quit(object sender, System.EventArgs e)
    {
        if (Quit != null)
            Quit(sender, e);
    }

    private void IE_IEClosed(object sender, System.EventArgs e)
    {
        if (Closed != null)
            Closed(sender, e);
    }

    /// <summary>
    /// Opens a second browser through a new BrowserHost and subscribes this instance's relay
    /// handlers to its events. It then raises Closed with the new host as sender and hands the new
    /// host's automation object back through browser.
    /// </summary>
    private void CanCapturingIEEvents(ref object browser, ref bool capturingAvailable)
    {
        BrowserHost ieManager = new BrowserHost();

        try
        {
            ieManager.Quit += new System.EventHandler(this.IE_Quit);
            ieManager.Closed += new System.EventHandler(this.IE_IEClosed);
        }
        catch (System.Runtime.InteropServices.COMException)
        {
            // The static flag limits the warning to one message box per process, however many
            // hosts fail to subscribe.
            if (!s_EventsWarningShown)
            {
                MessageBox.Show("ANTS Profiler is unable to capture Internet Explorer events correctly. ANTS Profiler will still profile your applications correctly. However, when profiling ASP.NET, you will need to use the 'Stop' or 'Snapshot' buttons to get results rather than closing down Internet Explorer. Upgrading to the latest version of Internet Explorer should fix the problem.", "ANTS Profiler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            s_EventsWarningShown = true;
        }

        if (Closed != null)
            Closed(ieManager, System.EventArgs.Empty);
        browser = ieManager.m_IE;
    }
}
