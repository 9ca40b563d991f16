/// <summary>
/// This class stores all the relevant profiling information about
/// a single ASPNET URL - such as the metabase path and the
/// default page.
/// </summary>
internal class WebAppEntry
{
    #region fields used for running headless complus applications

    /// <summary>
    /// The IP of the server - useful for starting an http req on the correct path
    /// </summary>
    public string HostName;

    /// <summary>
    /// The port of the server - useful for figuring out how to start an http req on the correct port
    /// </summary>
    public int Port;

    /// <summary>
    /// The host header that the web site is configured with
    /// </summary>
    public string HostHeader;

    /// <summary>
    /// An identifying key for the Web Site that this virtual directory resides within
    /// </summary>
    public int SiteId;

    /// <summary>
    /// An id for the AppPool in IIS that the application is running within
    /// </summary>
    public string AppPoolId;

    #endregion

    // the metabase path (i.e /LM/W3SVC/1/Root/aspstress)
    private string _metaBasePath;

    // The default page (i.e. Default.aspx)
    private string _defaultPage;

    public WebAppEntry(string path, string doc)
    {
        _metaBasePath = path;
        _defaultPage = doc;
    }

    public WebAppEntry(string path)
    {
        _metaBasePath = path;
        _defaultPage = string.Empty;
    }

    public string GetFullPath()
    {
        // Without a default page the URL ends at the directory.
        if (_defaultPage.Length == 0)
        {
            return _metaBasePath;
        }
        return _metaBasePath + "/" + _defaultPage;
    }

    public string GetPath()
    {
        return _metaBasePath;
    }
}
