/*
 * Opens the product's help web page, with a path built from the product name and major version and
 * with spaces removed. Unless the context is None, it adds the context's integer value as the
 * topic.
 */
using ZalriLio.SQLPrompt.CommonUI.Utils;
using ZalriLio.SqlPrompt.Core.Utils;
using ZalriLio.SqlPrompt.Metadata;

namespace ZalriLio.SQLPrompt.CommonUI.Help
{
    public static class HelpUtils
    {
        public static void ShowMainHelp()
        {
            ShowHelpTopicByContextId(HelpContextId.None);
        }

        public static void ShowHelpTopicByContextId(HelpContextId helpContextId)
        {
            // Spaces are stripped because the name becomes part of the URL path.
            var productName = ProductInfo.ProductNameAndMajorVersion.Replace(" ", "");
            const string baseUrl = "http://help.docs.example/help/";
            var uri = baseUrl + productName + "/help.aspx?lang=en";
            if (helpContextId != HelpContextId.None)
            {
                uri += string.Format("&topic={0}", (int) helpContextId);
            }
            WebPageUtils.ShowWebPage(uri);
        }
    }
}
