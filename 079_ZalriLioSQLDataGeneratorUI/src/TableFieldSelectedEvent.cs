/*
 * Declares the handler signature for events raised with TableFieldSelectedEventArgs data.
 */
namespace ZalriLio.SQLDataGenerator.UI
{
    public delegate void TableFieldSelectedEvent(object sender, TableFieldSelectedEventArgs eventArgs);
}
