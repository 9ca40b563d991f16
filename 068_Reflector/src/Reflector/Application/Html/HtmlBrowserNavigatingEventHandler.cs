/*
 * Delegate type for handlers of an HTML browser's navigating event.
 */
namespace Reflector.Application.Html
{
    delegate void HtmlBrowserNavigatingEventHandler(object sender, HtmlBrowserNavigatingEventArgs e);
}
