/*
 * Delegate type for handlers of an HTML browser's navigated event.
 */
namespace Reflector.Application.Html
{
    delegate void HtmlBrowserNavigatedEventHandler(object sender, HtmlBrowserNavigatedEventArgs e);
}
