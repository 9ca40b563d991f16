/*
 * Opens web pages through UriUtils.ShowWebPage; two helpers pass fixed addresses from
 * VersionedUrls, and ShowWebPage takes any address.
 */
using ZalriLio.Shared.Controls.Utils;
using ZalriLio.SQLSourceControl.Resources.CommonUI.Urls;

namespace ZalriLio.SQLSourceControl.CommonUI
{
    static class WebPageLoader
    {
        internal static void ShowZalrilioHub()
        {
            ShowWebPage(VersionedUrls.ZalrilioHub);
        }

        internal static void ShowSupportForum()
        {
            ShowWebPage(VersionedUrls.SupportForum);
        }

        internal static void ShowWebPage(string webAddress)
        {
            UriUtils.ShowWebPage(webAddress);
        }
    }
}
