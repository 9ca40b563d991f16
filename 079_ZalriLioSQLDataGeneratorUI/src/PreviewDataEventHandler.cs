/*
 * Declares the handler signature for events that deliver PreviewDataEventArgs to subscribers.
 */
namespace ZalriLio.SQLDataGenerator.UI
{
    public delegate void PreviewDataEventHandler(object sender, PreviewDataEventArgs e);
}
