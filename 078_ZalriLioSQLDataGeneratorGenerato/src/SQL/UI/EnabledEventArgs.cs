/*
 * Declares the handler signature for events that carry an EnabledEventArgs payload.
 */
namespace ZalriLio.SQLDataGenerator.Generators.SQL.UI
{
    public delegate void EnabledEventHandler(object sender, EnabledEventArgs e);
}
