/*
 * Declares the handler signature for events that pass PropertySpecEventArgs to subscribers.
 */
namespace ZalriLio.SQLDataGenerator.UI.Common
{
    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);
}
