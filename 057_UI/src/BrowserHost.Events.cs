/// <summary>
/// Follows the browser's events: when the browser quits, the host notes it and raises Quit.
/// </summary>
internal sealed partial class BrowserHost
{
    private void CapturingIEEvents()
    {
        m_IE.OnQuit += new SHDocVw.DWebBrowserEvents2_OnQuitEventHandler(this.OnBrowserQuit);
    }

    private void OnBrowserQuit()
    {
        m_Quit = true;
        OnQuit();
    }
}
