/*
 * Declares the handler signature for events carrying GeneratorDetailEventArgs data.
 */
namespace ZalriLio.SQLDataGenerator.UI.Controls
{
    public delegate void GeneratorDetailEvent(object sender, GeneratorDetailEventArgs eventArgs);
}
