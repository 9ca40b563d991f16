using ZalriLio.Shared.Controls.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    /// <summary>
    /// Opens web pages (help, documentation, links in the add-in's windows) in the user's browser,
    /// through the shared controls' UriUtils.
    /// </summary>
    public static class WebPageUtils
    {
        public static void ShowWebPage(string webAddress)
        {
            UriUtils.ShowWebPage(webAddress);
        }
    }
}
